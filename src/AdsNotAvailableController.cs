/*
 * Opens the ads-not-available window and closes it again when its OK button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;

public class AdsNotAvailableController : BaseWindowController
{
    private AdsNotAvailableWindow _view;

    public override void Show()
    {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<AdsNotAvailableWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
    }

    private void OnButtonOkClick()
    {
        // Closes by this controller's own window type and passes no close callback.
        logicView.CloseWindowByType(_type, null, true);
    }
}
