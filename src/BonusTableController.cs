/*
 * Opens the bonus table window and closes it from its close button, removing the listener it added
 * so that reopening doesn't stack handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class BonusTableController : BaseWindowController {
    private BonusTableWindow view;

    public override void Show()
    {
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<BonusTableWindow>(_type);
        view.buttonClose.onClick.AddListener(Close);
    }

    private void Close()
    {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
    }

    private void ClearListener()
    {
        view.buttonClose.onClick.RemoveListener(Close);
    }
}
