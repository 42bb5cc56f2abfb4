/*
 * Shows the free-spin win window with a coin count and, on close, may offer the rate-us popup.
 */
using UnityEngine;
using UnityEngine.Events;

public class FreeSpinController : BaseWindowController {
    private FreeSpinWindow view;

    private int _coins;
    private bool _showRateUsOnClose;

    public override void Show(params object[] list)
    {
        // With no arguments, nothing is shown and only an error is logged.
        if (list.Length == 0)
        {
            Debug.LogError("FreeSpinController without parametr");
            return;
        }
        _coins = (int)list[0];
        _showRateUsOnClose = false;
        // Any second argument, whatever its value, turns on the rate-us check at close.
        if(list.Length > 1)
        {
            _showRateUsOnClose = true;
        }

        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<FreeSpinWindow>(_type);
        view.buttonClose.onClick.AddListener(Close);
        view.textWin.text = _coins.ToString();
    }

    private void Close()
    {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
        if (_showRateUsOnClose && RateUsController.AllowToSHowPopupOnEvent())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.RateUs).Show(RateUsOpenPoint.BonusGameComplete);
        }
    }

    private void ClearListener() {
        view.buttonClose.onClick.RemoveListener(Close);
    }
}
