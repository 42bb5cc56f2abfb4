/*
 * Shows the reward video bonus window, where both OK and close only close it.
 */
using UnityEngine.Events;
using UnityEngine;

public class RewardVideoBonusController : BaseWindowController {

    private RewardVideoBonusWindow _view;


    public RewardVideoBonusController() {}

    public override void Show() {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<RewardVideoBonusWindow>(_type);
        _view.buttonOK.onClick.AddListener(OnButtonOkClick);
        _view.buttonClose.onClick.AddListener(OnButtonCloseClick);
    }

    /// <summary>
    /// list[0] must be the bonus as an int; the plain Show runs first so the view exists before
    /// SetBonus.
    /// </summary>
    public override void Show(params object[] list) {
        Show();
        _view.SetBonus((int)list[0]);
    }

    void OnButtonCloseClick() {
        logicView.CloseWindowByType(_type, null, true);
    }

    void OnButtonOkClick() {
        logicView.CloseWindowByType(_type, null, true);
    }
}
