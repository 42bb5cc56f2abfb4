/*
 * Shows the safe info window; its close button removes its own listener and then closes the window
 * through the manager.
 */
using UnityEngine;
using UnityEngine.Events;

public class SafeInfoController : BaseWindowController {

	SafeInfoWindow view;

	public SafeInfoController () {
	}

	public override void Show () {
		logicView.ShowWindow(_type, true);
		view = logicView.GetClass<SafeInfoWindow>(_type);
		view.buttonClose.onClick.AddListener(Close);
	}

	void Close () {
		ClearListener();
		logicView.CloseWindowByType(_type, null, true);
	}

	void ClearListener () {
		view.buttonClose.onClick.RemoveListener(Close);
	}
}
