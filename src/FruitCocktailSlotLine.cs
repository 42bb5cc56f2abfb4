/*
 * Animates one reel strip by moving it down a fixed amount on each physics step and wrapping to
 * zero after the last cell. It stops once the target that ShowItem sets after a delay lines up.
 * Call ResetLine before Rotate to clear the old target. When the strip stops, it fires
 * OnStopComplete and snaps to a cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FruitCocktailSlotLine : MonoBehaviour {

	public Action OnStopComplete { get; set; }
	public List<int> ItemsIDs { get; set; }
	public float RotationPerFrame { get; set; }
	public float Accuracy { get; set; }
	public float CellDistance { get; set; }

	private float _currentRotationPerFrame;
	private bool _rotation;

	private Transform _transform;
	private UTimer _animationTimer;
	private int _showItemID = -1;

	private void Awake() {
		_transform = gameObject.transform;
	}

	private void OnDestroy() {
		UTimer.RemoveTimer(_animationTimer);
	}

	public void Rotate() {
		_rotation = true;
		_currentRotationPerFrame = RotationPerFrame;
	}

	private void FixedUpdate() {
		if (_rotation) {
			var yPosition = _transform.localPosition.y - _currentRotationPerFrame;
			// The strip spans Count-1 cells below zero. For example, 5 items at 1.8 wrap once y
			// drops below -7.2.
			if (yPosition < - (CellDistance * (ItemsIDs.Count-1))) {
				yPosition = 0;
			}
			_transform.localPosition = new Vector3(_transform.localPosition.x, yPosition, _transform.localPosition.z);

			if (_showItemID != -1 && CurrentElementID == _showItemID) {
				_rotation = false;

				if (OnStopComplete != null) {
					OnStopComplete();
				}

				// Truncating toward zero snaps upward. For example, y = -3.65 with cell 1.8 gives
				// (int)(-2.03) = -2, so y becomes -3.6.
				yPosition = ((int)(_transform.localPosition.y / CellDistance)) * CellDistance;
				_transform.localPosition = new Vector3(_transform.localPosition.x, yPosition, _transform.localPosition.z);
			}

		}
	}

	public void ShowItem(int id, float stopDelay) {
		_animationTimer = UTimer.SetTimeout(() => {
			_showItemID = id;
		}, stopDelay);
	}

	/// <summary>
	/// Returns -1 unless the strip is near a cell. For example, y = -3.65 gives index 2 and
	/// remainder 0.03, which is below 0.09 * 1.1, so it returns ItemsIDs[2].
	/// </summary>
	private int CurrentElementID {
		get {
			var id = -1;
			var input = _transform.localPosition.y / CellDistance;
			var index = - ((int)(input));
			var remainder = Mathf.Abs(input) - Mathf.Abs(index);
			if (Mathf.Abs(remainder) < RotationPerFrame * 1.1f && index < ItemsIDs.Count && index >= 0) {
				id = ItemsIDs[index];
			}

			return id;
		}
	}

	public void ResetLine() {
		_transform.localPosition = new Vector3(_transform.localPosition.x, 0, _transform.localPosition.z);
		_rotation = false;
		_showItemID = -1;
	}
}
