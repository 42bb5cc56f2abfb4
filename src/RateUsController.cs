/*
 * Shows the Rate Us window for an open point given by the caller. Opening, closing and rating are
 * each reported with that point. Rating opens the store page for this app and stores that the
 * player was redirected.
 */
using UnityEngine;
using UnityEngine.Events;

public class RateUsController : BaseWindowController {

    RateUsWindow view;
    RateUsOpenPoint openPoint;

    /// <summary>
    /// Static, so it lasts for the whole app session across controller instances.
    /// </summary>
    static bool ShowedOnThisSession = false;

    /// <summary>
    /// Calling this uses up the session's chance: the flag is set even when false is returned. The
    /// result is true only if the player was never redirected and there was no earlier call this
    /// session.
    /// </summary>
    public static bool AllowToSHowPopupOnEvent () {
        bool result = !StorageManager.WasRateUsRedirected() && !ShowedOnThisSession;
        ShowedOnThisSession = true;
        return result;
    }

    public override void Show (params object[] list) {
        // list[0] must be a RateUsOpenPoint, or the cast throws.
        openPoint = (RateUsOpenPoint)list[0];
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<RateUsWindow>(_type);
        view.buttonClose.onClick.AddListener(Close);
        view.buttonRate.onClick.AddListener(RateUsClick);

        GameEvents.Dispatch(PacketName.RateUsPopupOpen, new RateUsPopupOpenContract {
            openPoint = openPoint.ToString(),
        });
    }

    void Close () {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);

        GameEvents.Dispatch(PacketName.RateUsPopupClose, new RateUsPopupCloseContract {
            openPoint = openPoint.ToString(),
        });
    }

    void RateUsClick () {
        string url = "https://play.google.com/store/apps/details?id=" + Application.identifier;
        Application.OpenURL(url);

        GameEvents.Dispatch(PacketName.RateUs, new RateUsContract {
            url = url,
            openPoint = openPoint.ToString(),
        });

        // Stored before closing, so AllowToSHowPopupOnEvent refuses from then on, including in
        // later sessions.
        StorageManager.SetRateUsRedirected();
        Close();
    }

    void ClearListener () {
        view.buttonClose.onClick.RemoveListener(Close);
        view.buttonRate.onClick.RemoveListener(RateUsClick);
    }
}
