/*
 * Shows a window with a single close button. Show adds the listener and Close removes it before
 * closing, so each Show should be matched by one Close.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoInternetController : BaseWindowController {

    NoInternetWindow view;

    public NoInternetController () {
    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<NoInternetWindow>(_type);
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
