/*
 * Extends the base risk view with a flipping arrow marker and a counting win animation.
 * StartSuperGame turns the marker on. Update then flips it each time the delay passes, and
 * StopArrowMarker halts it pointing toward the chosen item. The win animation moves the prize into
 * the total step by step, then clears the prize text.
 */
using System;
using System.Collections;
using SlotCore;
using TMPro;
using UnityEngine;

public class HaunterRiskView : ThimblesBaseRiskView {

	[SerializeField] SpriteRenderer _arrowMarker;
	[SerializeField] TextMeshPro _prizeWin;
	[SerializeField] float _markerAnimationDelay;

	private int _currentWinTextBuffer;
	private int _winTextStep;
	private int _totalWinTextBuffer;
	private int _currentWinPrize;
	private bool _playMarker;
	private float _lastMarkerAnimTime;

	public void Update() {
		if (_playMarker && Time.time > _lastMarkerAnimTime + _markerAnimationDelay) {
			_lastMarkerAnimTime = Time.time;
			_arrowMarker.flipX = !_arrowMarker.flipX;
		}
	}

	public void SetCurrentPrizeWin(string text) {
		if (NullUtil.IsNotNull(_prizeWin)) {
			_prizeWin.text = text;
		}
	}

	public void StopArrowMarker(SecondRoundRiskItem item) {
		_playMarker = false;
		// The marker stays unflipped only for the first second-round item; any other item flips
		// it.
		if (item != _secondRoundItemsList[0]) {
			_arrowMarker.flipX = true;
		} else {
			_arrowMarker.flipX = false;
		}
	}

	public void PlayWinTextAnimation(int winPrize, int totalWinPrize, Action callback) {
		_currentWinTextBuffer = winPrize;
		_totalWinTextBuffer = totalWinPrize;
		_currentWinPrize = _currentWinTextBuffer + _totalWinTextBuffer;
		// The step is a twentieth of the win, and at least 1. For example, a win of 10 gives 10 /
		// 20 = 0, which is raised to 1 per tick.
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
		// Replaces any overshoot from the final step with the exact sum.
		_textWin.text = _currentWinPrize.ToString();
		_prizeWin.text = string.Empty;
		callBack();
	}

	public override void StartSuperGame() {
		base.StartSuperGame();
		_playMarker = true;
	}
}
