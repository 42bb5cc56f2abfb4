using System;
using UnityEngine;

/// <summary>
/// Safe of the bonus safe game: its lock blinks while it waits for a pick, and its door opens
/// over a short time before the round goes on. Only safes marked for round 3 stay in that round.
/// </summary>
public class SafeBonusItem : SafeItem
{
	[SerializeField] private Blink _lockBlink;
	[SerializeField] private float _openDuration = 1f;
	[SerializeField] private bool _inThirdRound;
	[SerializeField] private SpriteRenderer _thirdRoundFront;

	public bool InThirdRound => _inThirdRound;

	public override void ResetItem()
	{
		UTimer.RemoveTimer(_animationTimer);
		gameObject.SetActive(true);
		base.ResetItem();
		if (_thirdRoundFront != null)
			_thirdRoundFront.enabled = false;
	}

	public void RestartBlink()
	{
		if (_lockBlink == null)
			return;
		_lockBlink.StopBlink(true);
		_lockBlink.PlayBlink();
	}

	/// <summary>
	/// Round 3 keeps only the marked safes, shown with their jackpot front; the others are hidden.
	/// </summary>
	public void ThirdRoundMode()
	{
		if (!_inThirdRound)
		{
			SetState(false);
			gameObject.SetActive(false);
			return;
		}
		if (_thirdRoundFront != null)
			_thirdRoundFront.enabled = true;
	}

	/// <summary>
	/// Opens the safe on the prize and calls onShown once the door has opened.
	/// </summary>
	public void ShowPrize(SafePrize type, Sprite ico, Action onShown)
	{
		if (_lockBlink != null)
			_lockBlink.StopBlink(false);
		if (_thirdRoundFront != null)
			_thirdRoundFront.enabled = false;
		ShowPrize(type, ico);

		UTimer.RemoveTimer(_animationTimer);
		_animationTimer = UTimer.SetTimeout(onShown, _openDuration);
	}
}
