/*
 * Runs several reel lines as one slot. Awake copies the shared item IDs and motion settings into
 * each line, Rotate restarts all lines, and Stop gives each line its prize ID after a staggered
 * delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FruitCocktailSlot : MonoBehaviour {

	[SerializeField] List<int> _slotItemsIDs;
	[SerializeField] List<FruitCocktailSlotLine> _lines;
	[SerializeField] float _cellsDistance;
	[SerializeField] float _stopLineDelay = 1.5f;

	[SerializeField] float _rotationPerFrame = 0.09f;
	[SerializeField] float _accuracy = 0.12f;
	[SerializeField] float _cellDistance = 1.8f;


	private void Awake() {
		_lines.ForEach(line=> {
			line.ItemsIDs = _slotItemsIDs;
			line.RotationPerFrame = _rotationPerFrame;
			line.Accuracy = _accuracy;
			line.CellDistance = _cellDistance;
		});
	}

	public void Rotate() {
		_lines.ForEach(line=> {
			line.ResetLine();
			line.Rotate();
		});
	}

	public void Stop(List<int> prizeIDs, Action completeHandler) {
		// If the handler is missing or the counts differ, Stop does nothing and the lines keep
		// spinning.
		if (completeHandler == null || prizeIDs.Count != _lines.Count) {
			return;
		}

		// Only the last line reports completion, because it gets the longest delay.
		_lines[_lines.Count-1].OnStopComplete  = () => {
			completeHandler();
		};

		for (var i = 0; i < _lines.Count; i++) {
			_lines[i].ShowItem(prizeIDs[i], (i + 1) * _stopLineDelay);
		}
	}
}
