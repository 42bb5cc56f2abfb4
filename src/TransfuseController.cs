/*
 * Shows a window promoting another app, whose button opens that app's store page and then closes.
 * Closing offers Shake and Win when the device has a gyroscope and at least
 * ShakeAndWinController.SHOW_INTERVAL seconds have passed since its last show.
 */
using UnityEngine.Events;
using UnityEngine;

public class TransfuseController : BaseWindowController {

    TransfuseWindow view;

    public const int SHOW_INTERVAL = 60 * 60 * 24;
    static bool ShowedOnThisSession = false;

    public override void Show () {
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<TransfuseWindow>(_type);
        view.buttonClose.onClick.AddListener(Close);
        view.buttonTransfuse.onClick.AddListener(TransfuseClick);
    }

    void Close () {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
        bool hasGyro = Input.isGyroAvailable;
        // Example: with the last show 90000 seconds ago, 86400 <= 90000 and the game opens; at
        // 80000 seconds it does not.
        if (hasGyro && ShakeAndWinController.SHOW_INTERVAL <= GameCore.Instance.currentUnixTime - StorageManager.GetLastShakeAndWinTime()) {
            GameCore.Instance.windowControlManager.GetControl(Windows.ShakeAndWin).Show();
        }
    }

    void TransfuseClick () {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.otherapp");
        Close();
    }

    void ClearListener () {
        view.buttonClose.onClick.RemoveListener(Close);
        view.buttonTransfuse.onClick.RemoveListener(TransfuseClick);
    }
}
