using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spin button of the bonus slot: draws one symbol per reel by the symbols' chances, spins the
/// slot and reports the spin and then its prize.
/// </summary>
public class SimpleSlotController : MonoBehaviour
{
	[SerializeField] private SimpleSlot _slot;
	[SerializeField] private Button _buttonSpin;

	public event Action<int> OnWin;
	public event Action OnSpin;

	private bool _availableSpin;
	private bool _spinning;

	/// <summary>
	/// False blocks the spin button; a spin already running still ends and pays.
	/// </summary>
	public bool AvailableSpin
	{
		set
		{
			_availableSpin = value;
			UpdateButton();
		}
	}

	private void Awake()
	{
		_buttonSpin.onClick.AddListener(ClickSpin);
		_slot.OnReelStoped += OnReelStoped;
	}

	private void OnDestroy()
	{
		_buttonSpin.onClick.RemoveListener(ClickSpin);
		_slot.OnReelStoped -= OnReelStoped;
	}

	private void ClickSpin()
	{
		if (!_availableSpin || _spinning)
			return;

		var prizeIDs = new List<int>();
		for (int i = 0; i < _slot.ReelsAmount; i++)
			prizeIDs.Add(GetRandomSymbol());

		_spinning = true;
		UpdateButton();
		PlaySound(SoundEnums.BONUS_AUTOMATE_SPIN);

		if (OnSpin != null)
			OnSpin();

		_slot.Spin(prizeIDs, prize =>
		{
			_spinning = false;
			UpdateButton();
			if (OnWin != null)
				OnWin(prize);
		});
	}

	/// <summary>
	/// Index into the slot's symbols, drawn with probability chance / sum of chances.
	/// </summary>
	private int GetRandomSymbol()
	{
		var symbols = _slot.SymbolsConfig;
		float total = 0;
		symbols.ForEach(symbol => total += symbol.chance);

		float rand = UnityEngine.Random.Range(0f, total);
		for (int i = 0; i < symbols.Count; i++)
		{
			rand -= symbols[i].chance;
			if (rand < 0)
				return i;
		}
		return symbols.Count - 1;
	}

	private void OnReelStoped()
	{
		PlaySound(SoundEnums.BONUS_AUTOMATE_THUD);
	}

	private void UpdateButton()
	{
		_buttonSpin.interactable = _availableSpin && !_spinning;
	}

	private void PlaySound(SoundEnums sound)
	{
		if (GameCore.Instance.gSound != null)
			GameCore.Instance.gSound.PlaySound(sound);
	}
}
