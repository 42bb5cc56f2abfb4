/*
 * Extends the base risk view for a pirate game with barrels, bone items, a cannon and two canvases
 * hidden at Awake. PlayBarrels walks the barrels in a ring, one PlayStep at a time, and each
 * step's completion starts the next. It reports whether the final barrel is closed.
 * CurrentBarrelNumber is shared with ShowBarrelPrize, which reveals the prize in the barrel where
 * the walk stopped.
 */
using System;
using System.Collections.Generic;
using SlotCore;
using TMPro;
using UnityEngine;

public class PirateBarrelsRiskView : ThimblesBaseRiskView {

	[SerializeField] List<PirateBarrel> _barrels;

	[SerializeField] List<TextMeshPro> _prizeValues;
	[SerializeField] List<TextMeshPro> _prizeCurrentMulties;
	[SerializeField] GameObject _statsCanvas;

	[SerializeField] PirateCannon _cannon;

	[SerializeField] GameObject _canvas;

	private Action<bool> _onCompletePlayBarrels;

	private int _playBarrelsStepSize;

	public int CurrentBarrelNumber { get; set; }

	public int BarrelsCount => _barrels.Count;

	public override void Awake() {
		HideStatsCanvas();
		HideCanvas();
	}

	public void HideCanvas() {
		_canvas.gameObject.SetActive(false);
	}

	public void ShowCanvas() {
		_canvas.gameObject.SetActive(true);
	}

	public void ShowStatsCanvas() {
		_statsCanvas.gameObject.SetActive(true);
	}

	public void HideStatsCanvas() {
		_statsCanvas.gameObject.SetActive(false);
	}

	public void PlayBones() {
		_thimbleItemsList.ForEach(item => {
			((PirateBoneItem)item).Rotate();
		});
	}

	public void ShowBarrelPrize(int prizeId, Action onComplete) {
		_barrels[CurrentBarrelNumber].ShowPrize(prizeId, onComplete);
	}

	public void HideOtherBone(PirateBoneItem boneItem, int otherStep) {
		_thimbleItemsList.ForEach(item => {
			var pirateBone = (PirateBoneItem)item;
			if (pirateBone != boneItem) {
				pirateBone.ShowBone(otherStep);
				pirateBone.ShowGrid();
			}
		});
	}

	public void PlayArrows() {
		((PirateBoneItem)_thimbleItemsList[0]).SetArrowState(false);
		((PirateBoneItem)_thimbleItemsList[1]).SetArrowState(true);
		_thimbleItemsList.ForEach(item => {
			((PirateBoneItem)item).PlayArrow();
		});
	}

	public void HideArrows() {
		_thimbleItemsList.ForEach(item => {
			((PirateBoneItem)item).HideArrow();
		});
	}

	public void ShowCurrentPrizes(List<int> currentPrizes) {
		for (var i = 0; i < _prizeCurrentMulties.Count; i++) {
			_prizeCurrentMulties[i].text = currentPrizes[i].ToString();
		}
	}

	public void ShowPrizeValues(List<int> currentPrizes) {
		// The loop runs to the count of _prizeCurrentMulties, so _prizeValues and the input list
		// need at least that many entries.
		for (var i = 0; i < _prizeCurrentMulties.Count; i++) {
			_prizeValues[i].text = currentPrizes[i].ToString();
		}
	}

	public void EnableAllItems() {
		_thimbleItemsList.ForEach(item => {
			item.SetState(true);
		});
	}

	public void PlayBarrels(int stepSize, Action<bool> onComplete) {
		_playBarrelsStepSize = stepSize;
		_onCompletePlayBarrels = onComplete;
		PlayCurrentBarrel();
	}

	private void PlayCurrentBarrel() {
		// Advances before playing, so the walk starts on the barrel after the current one. For
		// example, with 4 barrels, current 3 and stepSize 2, it plays barrel 0 and then barrel 1,
		// which ends the walk.
		CurrentBarrelNumber++;
		if (CurrentBarrelNumber >= _barrels.Count) {
			CurrentBarrelNumber = 0;
		}
		_playBarrelsStepSize--;
		var currentBarrel = _barrels[CurrentBarrelNumber];
		if (_playBarrelsStepSize <= 0) {
			if (_onCompletePlayBarrels != null) {
				// The handler fires before the final barrel's step starts, and it receives true
				// when that barrel is not open.
				_onCompletePlayBarrels(!currentBarrel.IsOpen);
			}
			currentBarrel.PlayStep(null);
			return;
		}
		// Passing this method as the callback chains the steps; the last step gets null, so the
		// chain ends there.
		currentBarrel.PlayStep(PlayCurrentBarrel);
	}

	public void ResetBarrels() {
		CurrentBarrelNumber = 0;
		_barrels.ForEach(item => {
			item.ResetBarrel();
		});
	}

	public void CannonShoot() {
		_cannon.Shoot();
	}
}
