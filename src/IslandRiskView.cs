/*
 * Extends the base risk view for an island game. The island sprite is tweened between a smallest
 * and a largest state, marker items play arrow and flipper animations, and prize displays count
 * down. Win animations move an amount into the total text step by step. The second-round animation
 * waits two seconds through UTimer before starting. The first-round animation drains each listed
 * prize into its display in turn and marks it PAID. Both end by writing the exact sum computed at
 * the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using SlotCore;
using TMPro;
using UnityEngine;

public class IslandRiskView : ThimblesBaseRiskView {

	[Header("Text Displays")]
	[SerializeField] List<TextMeshPro> _textDisplays;
	[SerializeField] List<SpriteRenderer> _textDisplayMarkers;

	[Header("Island")]
	[SerializeField] SpriteRenderer _island;
	[SerializeField] IslandState _smallestState;
	[SerializeField] IslandState _largestState;
	[SerializeField] int _statesAmount = 5;
	[SerializeField] float _animDuration = 1.5f;

	private int _currentWinTextBuffer;
	private int _winTextStep;
	private int _totalWinTextBuffer;
	private int _currentWinPrize;
	private int _currentWinPrizeIndex;

	public void SetIslandState (int index) {
		// The index is shifted by one, so index 0 already sits one step above the smallest state.
		// With 5 states, index 0 gives t = 0.2 and index 4 gives t = 1.
		index++;

		var t = (float)index / (float)_statesAmount;

		var scale = Mathf.Lerp(_smallestState.scale, _largestState.scale, t);
		var position = Vector2.Lerp(_smallestState.position, _largestState.position, t);

		var scaleSize = new Vector3(scale, scale, _island.gameObject.transform.localScale.z);
		var positionSize = new Vector3(position.x, position.y, _island.gameObject.transform.localPosition.z);

		// HOTween animates scale and position together over _animDuration with an exponential
		// ease-out. z keeps its current value.
		HOTween.To(_island.gameObject.transform,
				   	_animDuration,
					new TweenParms()
						.Prop("localScale", scaleSize)
						.Prop("localPosition", positionSize)
						.Ease(EaseType.EaseOutExpo));
		Debug.LogFormat("SetIslandState sc= {0} pos = {1} {2}", scale, position.x, position.y);
	}

	public void HideBetTextField() {
		_textBet.gameObject.SetActive(false);
	}

	public void ResetIsland() {
		// Snaps to the smallest state at once, without a tween, and keeps z unchanged.
		_island.gameObject.transform.localPosition = new Vector3(_smallestState.position.x, _smallestState.position.y, _island.gameObject.transform.localPosition.z);
		_island.gameObject.transform.localScale = new Vector3(_smallestState.scale, _smallestState.scale, _island.gameObject.transform.localScale.z);
	}

	public void SetPrize(int prize, int index) {
		// A prize of zero or less leaves the display and its marker untouched.
		if (prize <= 0) {
			return;
		}
		_textDisplays[index].text = prize.ToString();
		_textDisplayMarkers[index].gameObject.SetActive(true);
	}

	public void PlayArrows() {
		_thimbleItemsList.ForEach(item => {
			var markerItem = (IslandMarkerItem)item;
			markerItem.PlayArrowsAnimation();
		});
	}

	public void StopArrows() {
		_thimbleItemsList.ForEach(item => {
			var markerItem = (IslandMarkerItem)item;
			markerItem.StopArrowAnimation();
		});
	}

	public void PlayFlippers() {
		for (var i = 0; i < _thimbleItemsList.Count; i++) {
			var item = (IslandMarkerItem)_thimbleItemsList[i];
			// Even-index items get one flipper side and odd-index items the other, so neighbouring
			// items mirror each other.
			if (i % 2 == 0) {
				item.SetFlipperSide(true);
			} else {
				item.SetFlipperSide(false);
			}
		}

		_thimbleItemsList.ForEach(item => {
			var markerItem = (IslandMarkerItem)item;
			markerItem.PlayFlipperAnimation();
		});
	}

	public void PlayWinSecondRoundAnimation(IslandHamItem item, int winPrize, int totalWinPrize, Action callback) {
		_currentWinTextBuffer = winPrize;
		_totalWinTextBuffer = totalWinPrize;
		_currentWinPrize = _currentWinTextBuffer + _totalWinTextBuffer;
		_winTextStep = _currentWinTextBuffer / 20;
		_winTextStep = _winTextStep > 0 ? _winTextStep : 1;

		// The coroutine starts only after a two-second UTimer delay. The step values computed
		// above are read when it runs.
		_animationTimer = UTimer.SetTimeout(() => {
			StartCoroutine(SecondRoundWinTextAnimation(item, callback));
		}, 2);
	}

	private IEnumerator SecondRoundWinTextAnimation(IslandHamItem item, Action callBack) {
		while (_currentWinTextBuffer > 0) {
			item.PrizeText = _currentWinTextBuffer.ToString();
			_textWin.text = _totalWinTextBuffer.ToString();
			yield return new WaitForSeconds(0.1f);

			_currentWinTextBuffer -= _winTextStep;
			_totalWinTextBuffer += _winTextStep;
		}

		_textWin.text = _currentWinPrize.ToString();
		item.PrizeText = string.Empty;
		callBack();
	}

	public void StopFlippers() {
		_thimbleItemsList.ForEach(item => {
			var markerItem = (IslandMarkerItem)item;
			markerItem.StopFlipperAnimation();
		});
	}

	/// <summary>
	/// Turns the bet text back on after HideBetTextField and sets the personage state to true.
	/// </summary>
	public override void StartSuperGame() {
		base.StartSuperGame();
		gamePersonage.SetState(true);
		_textBet.gameObject.SetActive(true);
	}

	public void CleanTextDisplays() {
		_textDisplays.ForEach(display => {
			display.text = string.Empty;
		});

		_textDisplayMarkers.ForEach(marker => {
			marker.gameObject.SetActive(false);
		});
	}

	public void PlayWinTextAnimation(int winPrize, int totalWinPrize, List<int> prizes, Action callback) {
		_currentWinTextBuffer = winPrize;
		_totalWinTextBuffer = totalWinPrize;
		_currentWinPrize = _currentWinTextBuffer + _totalWinTextBuffer;
		_winTextStep = _currentWinTextBuffer / 20;
		_winTextStep = _winTextStep > 0 ? _winTextStep : 1;
		// Starts at the first display; WinTextAnimation moves the index forward as each prize
		// empties.
		_currentWinPrizeIndex = 0;

		StartCoroutine(WinTextAnimation(prizes, callback));
	}

	private IEnumerator WinTextAnimation(List<int> prizes, Action callBack) {
		while (_currentWinTextBuffer > 0) {
			var textPrize = _textDisplays[_currentWinPrizeIndex];
			textPrize.text = prizes[_currentWinPrizeIndex].ToString();
			_textWin.text = _totalWinTextBuffer.ToString();
			yield return new WaitForSeconds(0.2f);

			// The caller's list is changed in place. A prize counts as paid only once it goes
			// below zero. For example, prize 40 with step 20 shows 40, 20 and 0, then -20 is
			// clamped to 0 and shown as PAID.
			prizes[_currentWinPrizeIndex] = prizes[_currentWinPrizeIndex] - _winTextStep;
			if (prizes[_currentWinPrizeIndex] < 0) {
				prizes[_currentWinPrizeIndex] = 0;
				_textDisplays[_currentWinPrizeIndex].text = "PAID";
				_currentWinPrizeIndex++;
			}
			// The loop ends when the overall buffer runs out, whichever display is current at that
			// moment.
			_currentWinTextBuffer -= _winTextStep;
			_totalWinTextBuffer += _winTextStep;
		}
		_textWin.text = _currentWinPrize.ToString();

		// Clears every display and hides the markers before the callback, so PAID labels do not
		// remain.
		CleanTextDisplays();
		callBack();
	}
}
