/*
 * Shows the settings window for an ISettins object passed by the caller. The music, sound and
 * notification toggles flip their setting and swap the button sprite between the on and off
 * images. Each click is reported as a button-click event. A notification change also re-runs the
 * notification scheduler's initialization with the settings, and the Rate Us button opens the Rate
 * Us window with the lobby open point.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SettingsController : BaseWindowController {

    SettingsWindow view;

    ISettins settings;

    public SettingsController () {
    }

    public override void Show (params object[] list) {
        // A missing or wrong-type argument gives null; the error is logged, but Show carries on.
        settings = list[0] as ISettins;

        if (settings == null) {
            Debug.LogError("Settings not found");
        }

        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<SettingsWindow>(_type);
        view.buttonClose.onClick.AddListener(CloseWindow);
        view.buttonMusic.onClick.AddListener(ClickMusic);
        view.buttonNotification.onClick.AddListener(ClickNotification);
        view.buttonSound.onClick.AddListener(ClickSound);
        view.buttonRateUs.onClick.AddListener(ClickRateUs);
        UpdateViewState();
    }

    /// <summary>
    /// Sets all three sprites from the current values once on open; after that each click handler
    /// updates only its own button.
    /// </summary>
    void UpdateViewState () {
        view.buttonMusic.image.sprite = settings.Music ? view.ToggleOnSprite : view.ToggleOffSprite;
        view.buttonSound.image.sprite = settings.Sound ? view.ToggleOnSprite : view.ToggleOffSprite;
        view.buttonNotification.image.sprite = settings.Notification ? view.ToggleOnSprite : view.ToggleOffSprite;
    }

    void ClickNotification () {
        settings.Notification = !settings.Notification;
        // The scheduler reads the settings, so the flag must be flipped before this call.
        GameCore.Instance.notificacionSheduller.Initizalization(settings);
        view.buttonNotification.image.sprite = settings.Notification ? view.ToggleOnSprite : view.ToggleOffSprite;
        TrackButtonClick(LobbyButtons.Notiffications_toggle);
    }

    void ClickSound () {
        settings.Sound = !settings.Sound;
        view.buttonSound.image.sprite = settings.Sound ? view.ToggleOnSprite : view.ToggleOffSprite;
        TrackButtonClick(LobbyButtons.Sound_toggle);
    }

    void ClickMusic () {
        settings.Music = !settings.Music;
        view.buttonMusic.image.sprite = settings.Music ? view.ToggleOnSprite : view.ToggleOffSprite;
        TrackButtonClick(LobbyButtons.Music_toggle);
    }

    void CloseWindow () {
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
    }

    void ClickRateUs () {
        GameCore.Instance.windowControlManager.GetControl(Windows.RateUs).Show(RateUsOpenPoint.Lobby);
        TrackButtonClick(LobbyButtons.RateUs);
    }

    /// <summary>
    /// Removes every listener added in Show, so reopening the window does not add them twice.
    /// </summary>
    void ClearListener () {
        view.buttonClose.onClick.RemoveListener(CloseWindow);
        view.buttonMusic.onClick.RemoveListener(ClickMusic);
        view.buttonNotification.onClick.RemoveListener(ClickNotification);
        view.buttonSound.onClick.RemoveListener(ClickSound);
        view.buttonRateUs.onClick.RemoveListener(ClickRateUs);
    }

    /// <summary>
    /// The button name sent is the enum member's name.
    /// </summary>
    void TrackButtonClick (LobbyButtons buttonType) {

        GameEvents.Dispatch(PacketName.ButtonClick, new ButtonClickContract {
            buttonName = buttonType.ToString(),
        });
    }
}
