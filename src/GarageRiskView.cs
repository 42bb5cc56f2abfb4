/*
 * Adds garage-box effects to the base risk view. While enabled, Update moves a highlight colour
 * from box to box. A coroutine counts a win from the prize text into the total text in 0.1 s
 * ticks, and fade blocks reveal prizes. StopPlayBoxNumbers returns every box to the common colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SlotCore;
using TMPro;
using UnityEngine;

public class GarageRiskView : ThimblesBaseRiskView {
	[SerializeField] private TextMeshPro _prizeWin;

	[Header("Box numbers")]
    [SerializeField] private Color _boxNumberShineColor;
    [SerializeField] private Color _boxNumberCommonColor;
    [SerializeField] private float _boxNumberShineDuration;
	[SerializeField] private float _prizeBlockFadeDuration = 0.7f;
    [SerializeField] List<Fade> _prizeBlocks;

    private bool _playNumbers;
	private float _lastBoxNumberAnimTime;
	private float _currentNumberBoxShine;
	private int _currentWinTextBuffer;
	private int _winTextStep;
	private int _totalWinTextBuffer;
	private int _currentWinPrize;

	public void Update() {
		// Each tick colours one box with the shine colour and the others with the common colour.
		// The index wraps to 0 after the last box.
		if (_playNumbers && Time.time > _lastBoxNumberAnimTime + _boxNumberShineDuration) {
			_lastBoxNumberAnimTime = Time.time;
			for (var i = 0; i < _thimbleItemsList.Count; i++) {
				var item = (GarageBoxItem)_thimbleItemsList[i];
				item.SetNumberColor(i != _currentNumberBoxShine ? _boxNumberCommonColor : _boxNumberShineColor);
			}

			_currentNumberBoxShine++;
			_currentNumberBoxShine = _currentNumberBoxShine >= _thimbleItemsList.Count ? 0 : _currentNumberBoxShine;
		}
	}

	public void StopPlayBoxNumbers() {
		_playNumbers = false;
		_thimbleItemsList.ForEach(item => {
			var boxItem = (GarageBoxItem)item;
			boxItem.SetNumberColor(_boxNumberCommonColor);
		});
	}

	public void PlayBoxNumbers() {
		_playNumbers = true;
	}

	public void PlayWinTextAnimation(int winPrize, int totalWinPrize, Action callback) {
		_currentWinTextBuffer = winPrize;
		_totalWinTextBuffer = totalWinPrize;
		_currentWinPrize = _currentWinTextBuffer + _totalWinTextBuffer;
		// The step is a twentieth of the win, and at least 1. A win of 45 gives a step of 2, which
		// takes about 23 ticks.
		_winTextStep = _currentWinTextBuffer / 20;
		_winTextStep = _winTextStep > 0 ? _winTextStep : 1;

		StartCoroutine(WinTextAnimation(callback));
	}

	private IEnumerator WinTextAnimation(Action callBack) {
		while (_currentWinTextBuffer > 0) {
			_prizeWin.text = _currentWinTextBuffer.ToString();
			_textWin.text = _totalWinTextBuffer.ToString();
			yield return new WaitForSeconds(0.1f);

			_currentWinTextBuffer -= _winTextStep;
			_totalWinTextBuffer += _winTextStep;
		}

		// The last step can overshoot, so the exact sum computed at the start replaces the running
		// total.
		_textWin.text = _currentWinPrize.ToString();
		_prizeWin.text = "0";
		callBack();
	}

	public void SetCurrentPrizeWin(string text) {
		if (NullUtil.IsNotNull(_prizeWin)) {
			_prizeWin.text = text;
		}
	}

	public void ClearPrizeBlocks() {
		_prizeBlocks.ForEach(fade => {
			fade.PlayFadeOut(0);
		});
	}

    /// <summary>
    /// The index must be within _prizeBlocks, otherwise the list indexer throws.
    /// </summary>
    public void PlayPrizeBlock(int index) {
	    _prizeBlocks[index].PlayFadeIn(_prizeBlockFadeDuration);
    }
}
