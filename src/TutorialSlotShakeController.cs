/*
 * Shows the slot shake tutorial window; OK and close both only close it through the window
 * manager.
 */
using UnityEngine.Events;
using UnityEngine;

public class TutorialSlotShakeController : BaseWindowController {

    TutorialSlotShakeWindow _view;


    public TutorialSlotShakeController () {
    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<TutorialSlotShakeWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonCloseClick);
        _view.buttonClose.onClick.AddListener(OnButtonCloseClick);
    }

    void OnButtonCloseClick () {
        logicView.CloseWindowByType(_type, null, true);
    }
}
