/*
 * Opens the game's windows through their buttons or window controllers. It checks their effect on
 * the profile, sound, screen rotation, opened URLs and scheduled notifications. CloseWith waits up
 * to 2 s for a window to be destroyed and names the window when it doesn't close. Restart tests
 * run public phases in order on one data folder, and each phase boots afresh from what the
 * previous one saved.
 */
using SlotCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowsTests
{
    /// <summary>
    /// Gets the controller for a window kind from GameCore's window manager, so a window can be
    /// shown without its usual trigger.
    /// </summary>
    static BaseWindowController Control(Windows type)
    {
        return GameCore.Instance.windowControlManager.GetControl(type);
    }

    static T View<T>() where T : BaseWindow
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Presses the button and runs until the window's view is destroyed.</summary>
    static void CloseWith<T>(Button button) where T : BaseWindow
    {
        button.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => View<T>() == null, 2f), typeof(T).Name + " did not close");
    }

    [Fact]
    public void Settings_toggles_flip_the_settings_and_are_saved_with_the_profile()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(ToggleAllAndQuit));
        Isolated.Run(GetType(), nameof(TogglesKept));
    }

    public void ToggleAllAndQuit()
    {
        Isolated.Boot();
        int clicks = 0;
        // The lobby Sound button plus the three toggles make 4 ButtonClick packets; the Rate us
        // press comes after the count is checked.
        GameEvents.addListener(PacketName.ButtonClick, data => clicks++);
        UnityEngine.Object.FindObjectOfType<LobbyView>().buttonSound.onClick.Invoke();
        var view = View<SettingsWindow>();
        // Music starts on, with the on sprite; each toggle flips its setting and its sprite
        // together.
        Assert.Same(view.ToggleOnSprite, view.buttonMusic.image.sprite);
        view.buttonMusic.onClick.Invoke();
        view.buttonSound.onClick.Invoke();
        view.buttonNotification.onClick.Invoke();
        var settings = GameCore.Instance.User.Settings;
        Assert.False(settings.Music || settings.Sound || settings.Notification);
        Assert.Same(view.ToggleOffSprite, view.buttonMusic.image.sprite);
        Assert.Same(view.ToggleOffSprite, view.buttonSound.image.sprite);
        Assert.Same(view.ToggleOffSprite, view.buttonNotification.image.sprite);
        // With music and sound off, both audio sources are muted.
        Assert.True(GameCore.Instance.gSound.musicSource.mute && GameCore.Instance.gSound.soundSource.mute);
        Assert.Equal(4, clicks);
        view.buttonRateUs.onClick.Invoke();
        Assert.NotNull(View<RateUsWindow>());
        CloseWith<SettingsWindow>(view.buttonClose);
        Engine.Quit();
        Isolated.NoErrors();
    }

    public void TogglesKept()
    {
        Isolated.Boot();
        var settings = GameCore.Instance.User.Settings;
        // After the restart all three settings are still off, and the music source is muted again.
        Assert.False(settings.Music || settings.Sound || settings.Notification);
        Assert.True(GameCore.Instance.gSound.musicSource.mute);
    }

    [Fact]
    public void Rate_us_opens_once_a_session_and_never_after_rating()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(RateUsClosed));
        Isolated.Run(GetType(), nameof(RateUsRated));
        Isolated.Run(GetType(), nameof(RateUsNeverAgain));
    }

    /// <summary>Closes a free-spin result that asks for Rate us; true if Rate us opened.</summary>
    static bool FreeSpinOpensRateUs()
    {
        // This free-spin result is the trigger that asks for Rate us, which opens once the result
        // window closes.
        Control(Windows.FreeSpin).Show(300, true);
        CloseWith<FreeSpinWindow>(View<FreeSpinWindow>().buttonClose);
        return View<RateUsWindow>() != null;
    }

    public void RateUsClosed()
    {
        Isolated.Boot();
        // Rate us opens the first time in a session. After it is closed without rating, the same
        // trigger opens nothing for the rest of the session.
        Assert.True(FreeSpinOpensRateUs());
        CloseWith<RateUsWindow>(View<RateUsWindow>().buttonClose);
        Assert.False(FreeSpinOpensRateUs());
        Isolated.NoErrors();
    }

    public void RateUsRated()
    {
        Isolated.Boot();
        int rated = 0;
        GameEvents.addListener(PacketName.RateUs, data => rated++);
        Assert.True(FreeSpinOpensRateUs());
        // Rating opens the store page for this app's identifier, sends the RateUs packet once and
        // stores the redirect. Later sessions then never ask again, as RateUsNeverAgain checks.
        CloseWith<RateUsWindow>(View<RateUsWindow>().buttonRate);
        Assert.Contains("https://play.google.com/store/apps/details?id=" + Application.identifier, Application.OpenedURLs);
        Assert.Equal(1, rated);
        Assert.True(StorageManager.WasRateUsRedirected());
    }

    public void RateUsNeverAgain()
    {
        Isolated.Boot();
        Assert.False(FreeSpinOpensRateUs());
    }

    [Fact]
    public void Level_up_credits_the_reward_once_and_stay_offers_rate_us()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        var user = GameCore.Instance.User;
        int coins = user.Coins;
        // The first level's experience moves the player from level 1 to level 2; the window shows
        // a 750-coin reward, a max bet of 5 and the new level.
        GameEvents.Dispatch(GameEvents.INC_EXP, Globals.LevelExp[0]);
        Assert.Equal(2, user.Level);
        var view = View<LevelUpWindow>();
        Assert.Equal("750", view.textCoins.text);
        Assert.Equal("5", view.textMaxBet.text);
        Assert.Equal("2", view.textLevel.text);
        // The reward is credited when the window opens. The check after Stay and one more second
        // shows that closing doesn't credit it again.
        Assert.Equal(coins + 750, user.Coins);
        CloseWith<LevelUpWindow>(view.buttonStay);
        Assert.NotNull(View<RateUsWindow>());
        Engine.Run(1f);
        Assert.Equal(coins + 750, user.Coins);
        Isolated.NoErrors();
    }

    [Fact]
    public void Level_up_go_to_closes_the_slot_and_loads_the_unlocked_one()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.AztecTreasure);
        GameEvents.Dispatch(GameEvents.INC_EXP, Globals.LevelExp[0]);
        CloseWith<LevelUpWindow>(View<LevelUpWindow>().buttonGoTo);
        // Go to from AztecTreasure loads Resident, which is unlocked at level 2, within 60 s; no
        // Rate us follows on this path.
        Assert.True(Engine.RunUntil(() => Isolated.Loaded("Resident"), 60f), "the unlocked slot did not open");
        Assert.Null(View<RateUsWindow>());
        Isolated.NoErrors();
    }

    [Fact]
    public void Go_to_lobby_ok_leaves_the_slot_and_no_stays()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.AztecTreasure);
        Engine.Call(UnityEngine.Object.FindObjectOfType<TopView>().buttonLobby, "OnMouseUp");
        // No closes the question and the game stays in AztecTreasure.
        CloseWith<GoToLobbyWindow>(View<GoToLobbyWindow>().buttonNo);
        Assert.Equal("AztecTreasure", Engine.ActiveScene);
        Isolated.PressBack(); // the device's back key asks the same
        View<GoToLobbyWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "lobby", 10f));
        Isolated.NoErrors();
    }

    [Fact]
    public void Transfuse_then_shake_and_win_pays_250_times_progress_once()
    {
        if (Isolated.Redirect()) return;
        // The gyro is marked available before boot, and the test then expects the transfuse window
        // at start.
        Input.isGyroAvailable = true;
        Isolated.Boot();
        var transfuse = View<TransfuseWindow>();
        Assert.NotNull(transfuse);
        CloseWith<TransfuseWindow>(transfuse.buttonTransfuse);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.otherapp", Application.OpenedURLs);
        var view = View<ShakeAndWinWindow>();
        // While Shake and Win is open, autorotation to landscape left is off; it is on again once
        // the window closes.
        Assert.False(Screen.autorotateToLandscapeLeft);

        // The device shakes: the acceleration swings by 0.6 g every frame.
        bool up = false;
        // The toggle flips on every frame, so the shake never stops and the progress fills to 1,
        // giving a win of 250.
        Engine.OnFrame += () => Input.acceleration = (up = !up) ? new Vector3(0.6f, 0f, 0f) : Vector3.zero;
        Assert.True(Engine.RunUntil(() => view.buttonCollect.gameObject.activeSelf, 10f));
        Assert.Equal(1f, view.progressFill.fillAmount);
        Assert.Equal("250", view.textWin.text);
        // The countdown also ends while the window is open; Collect still pays once.
        Assert.True(Engine.RunUntil(() => view.textCountdown.text == "0", 40f));
        Engine.Run(1.5f);
        int coins = GameCore.Instance.User.Coins;
        // The first press credits the win and starts the close; the second press, through
        // CloseWith, must not credit again, so coins rise by exactly 250.
        view.buttonCollect.onClick.Invoke(); // a double tap
        CloseWith<ShakeAndWinWindow>(view.buttonCollect);
        Assert.Equal(coins + 250, GameCore.Instance.User.Coins);
        Assert.True(Screen.autorotateToLandscapeLeft);
        Isolated.NoErrors();
    }

    [Fact]
    public void Leave_game_ok_quits_and_the_next_start_has_the_profile_as_it_was_at_quit()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(SpinAndLeave));
        Isolated.Run(GetType(), nameof(StartAfterLeaving));
    }

    public void SpinAndLeave()
    {
        Isolated.Boot();
        Isolated.PressBack();
        // No on the back-key question keeps the game running.
        CloseWith<LeaveGameWindow>(View<LeaveGameWindow>().buttonNo);
        Assert.False(Engine.Quitting);
        GameCore.Instance.User.CurrentSpin = 42; // a change that waits for the save at quit
        Isolated.PressBack();
        View<LeaveGameWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.Quitting);
        // The quit schedules three notifications.
        Assert.Equal(3, Assets.SimpleAndroidNotifications.NotificationManager.Scheduled.Count); // the offer's reminders
        Isolated.NoErrors();
    }

    public void StartAfterLeaving()
    {
        Isolated.Boot();
        // 42 is read back only if the profile was saved when the game quit.
        Assert.Equal(42, GameCore.Instance.User.CurrentSpin);
    }
}
