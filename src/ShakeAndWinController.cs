/*
 * Runs a shake game in which gyro activity fills a meter during a countdown. The filled fraction
 * sets a coin prize of up to 250 that the player collects. Show resets the round, subscribes to
 * gyro events, blocks landscape autorotation and stores the show time. Whichever comes first, a
 * full meter or the end of the countdown, brings up the collect button. Destroying the view
 * restores autorotation and drops the gyro subscription.
 */
using UnityEngine.Events;
using UnityEngine;

public class ShakeAndWinController : BaseWindowController {

    private ShakeAndWinWindow _view;
    private int _currentProgressPower;
    /// <summary>
    /// Total power that fills the meter; each event adds at most 8, so at least 7 events are
    /// needed.
    /// </summary>
    private int _currentProgressPowerLimit = 50;
    private const int PRIZE_AMOUNT = 250;
    private const int COUNTDOWN_DURATION = 30;
    /// <summary>
    /// TransfuseController compares this with the seconds since the stored last show time before
    /// opening the game again.
    /// </summary>
    public const int SHOW_INTERVAL = 86400; //24*60*60, размер периода повторного показа
    bool _winGained;
    int _currentWinValue;

    public ShakeAndWinController () {

    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        _view = logicView.GetClass<ShakeAndWinWindow>(_type);
        _view.buttonClose.onClick.AddListener(CloseView);
        _view.OnProgressComplete += OnProgressComplete;
        _view.OnCountdownComplete += OnProgressComplete;

        _currentProgressPower = 0;
        _view.SetProgress(0);
        _view.SetWin(0);
        GameCore.Instance.gyroService.OnActivityChange += OnGyroActivity;
        _view.ShowCountdown();
        _view.StartCountdown(COUNTDOWN_DURATION + 1);
        _view.ShowArrows();
        _view.OnDestroyView += OnDestroyView;
        _winGained = false;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        // The show time is stored on open, so the interval counts from when the game was shown,
        // whether or not anything was won.
        StorageManager.UpdateLastShakeAndWinShotTime();
        GameCore.Instance.User.shakeAnWinTimer = StorageManager.GetShakeAndWinTimer();
        _currentWinValue = 0;
    }

    void OnDestroyView () {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        GameCore.Instance.gyroService.OnActivityChange -= OnGyroActivity;
    }

    void OnProgressComplete () {
        // Both the full meter and the end of the countdown end the round; only the first counts.
        if (_winGained) {
            return;
        }
        _winGained = true;
        _view.ShowCollectButton();
        _view.HideArrows();
        _view.buttonCollect.onClick.AddListener(OnButtonCollectClick);
    }

    void OnButtonCollectClick () {
        // The window slides out before it goes; a second tap meanwhile pays nothing.
        _view.buttonCollect.onClick.RemoveListener(OnButtonCollectClick);
        GameCore.Instance.User.AddBalance(_currentWinValue);
        CloseView();
    }

    void OnGyroActivity (int power) {
        // Readings below 4 are ignored, as is any reading after the round ended, so the prize is
        // fixed once collect appears.
        if (power < 4 || _winGained) {
            return;
        }
        // Example: readings 5, 10 and 12 add 5 + 8 + 8 = 21, so progress is 21 / 50 = 0.42 and the
        // prize is (int)(250 * 0.42) = 105.
        power = power <= 8 ? power : 8;

        _currentProgressPower += power;

        // The clamp holds the prize at 250 once total power passes 50.
        var progress = Mathf.Clamp01((float)_currentProgressPower / (float)_currentProgressPowerLimit);
        _view.SetProgress(progress);
        _currentWinValue = (int)(PRIZE_AMOUNT * progress);
        _view.SetWin(_currentWinValue);
    }

    void CloseView () {
        GameCore.Instance.gyroService.OnActivityChange -= OnGyroActivity;
        logicView.CloseWindowByType(_type, null, true);
    }

}
