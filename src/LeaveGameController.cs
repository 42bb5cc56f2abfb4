/*
 * Asks whether to leave the game. OK quits the application, while No and Close share one handler
 * that only closes the window.
 */
using UnityEngine;
using UnityEngine.Events;

public class LeaveGameController : BaseWindowController
{
    LeaveGameWindow _view;

    public override void Show()
    {
        logicView.ShowWindow(_type, true);

        _view = logicView.GetClass<LeaveGameWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
        _view.buttonClose.onClick.AddListener(OnButtonCloseClick);
        _view.buttonNo.onClick.AddListener(OnButtonCloseClick);
    }

    private void OnButtonCloseClick()
    {
        logicView.CloseWindowByType(_type, null, true);
    }

    private void OnButtonOkClick()
    {
        Application.Quit();
    }
}
