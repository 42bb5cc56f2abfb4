using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene view of the safe game: buttons, spin counter and timer, round banner, win counter, the
/// safes and the prize art for each round.
/// </summary>
public class SafeGameView : MonoBehaviour
{
	public Button buttonBank;
	public Button buttonLobby;
	public Button buttonTable;
	public Button buttonSpin;
	public Button buttonPickup;

	public Text textCountSpin;

	[SerializeField] private GameObject _timer;
	[SerializeField] private Text _textTimer;

	[SerializeField] private TextMeshPro _textRound;
	[SerializeField] private GameObject _win;
	[SerializeField] private FluentText _textWin;
	[SerializeField] private GameObject _adsTip;
	[SerializeField] private GameObject _superGameRay;

	[SerializeField] private List<SafeBonusItem> _safeItems;

	/// <summary>
	/// Prize art by index of the prize list: coins, multipliers, jackpot (0 win, 1 loss).
	/// </summary>
	[SerializeField] private List<Sprite> _coinsSprites;
	[SerializeField] private List<Sprite> _multiplierSprites;
	[SerializeField] private List<Sprite> _jackpotSprites;

	[SerializeField] private float _introDuration = 1f;

	public event Action OnIntroComplete = delegate { };
	public event Action OnViewDestroy = delegate { };

	public List<SafeBonusItem> SafeItemsList => _safeItems;

	private UTimer _bonusTimer;
	private UTimer _introTimer;

	private void Start()
	{
		_introTimer = UTimer.SetTimeout(() => OnIntroComplete(), _introDuration);
	}

	private void OnDestroy()
	{
		UTimer.RemoveTimer(_introTimer);
		OnViewDestroy();
	}

	private void Update()
	{
		if (_bonusTimer != null)
			_textTimer.text = _bonusTimer.GetTimeString("HH:MM:SS");
	}

	/// <summary>
	/// Shows the time left until the next free game; null hides the timer.
	/// </summary>
	public void SetTimer(UTimer timer)
	{
		_bonusTimer = timer;
		_timer.SetActive(timer != null);
		Update();
	}

	public void ShowWin(int value)
	{
		_win.SetActive(true);
		_textWin.PlayFluent(value);
	}

	public void HideWin()
	{
		_textWin.SetTextValue(0);
		_win.SetActive(false);
	}

	public void ShowAdsTip()
	{
		_adsTip.SetActive(true);
	}

	public void HideAdsTip()
	{
		_adsTip.SetActive(false);
	}

	public void ShowRound(string text)
	{
		_textRound.text = text;
	}

	/// <summary>
	/// The pickable safes point at themselves until one is picked.
	/// </summary>
	public void PlayWaitAnimation()
	{
		_safeItems.ForEach(item => item.ShowPlayerUnactivity());
	}

	public void StopWaitAnimation()
	{
		_safeItems.ForEach(item => item.HidePlayerUnactivity());
	}

	/// <summary>
	/// The light ray over the safes marks round 3.
	/// </summary>
	public void StartSuperGame(bool value)
	{
		_superGameRay.SetActive(value);
	}

	public Sprite GetSprite(SafePrize type, int index)
	{
		switch (type)
		{
			case SafePrize.MULTIPLIER:
				return _multiplierSprites[index];
			case SafePrize.JACKPOT:
				return _jackpotSprites[index];
			default:
				return _coinsSprites[index];
		}
	}

	/// <summary>
	/// The round-3 safe that was not picked.
	/// </summary>
	public SafeBonusItem GetOtherThirdRoundItem(SafeBonusItem item)
	{
		return _safeItems.Find(other => other != item && other.InThirdRound);
	}
}
