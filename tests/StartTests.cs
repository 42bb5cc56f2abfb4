/*
 * Checks start-up: the preloader counting to full and loading the game data, then what a restart
 * keeps of the profile and of a running bonus cooldown. The restart checks run two public phases
 * in order on a shared data folder.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void Preloader_counts_to_100_percent_and_loads_the_lobby()
    {
        if (Isolated.Redirect()) return;
        Player.Start();
        // The first frame builds the preloader, so its text object can be found. The count is
        // awaited for up to 10 s, and the scene is still Preloader afterwards.
        Engine.Frame();
        var text = GameObject.Find("Preloader/text").GetComponent<Text>();
        Assert.True(Engine.RunUntil(() => text.text == "ЗАГРУЗКА 100%", 10f));
        Assert.Equal("Preloader", Engine.ActiveScene);
        Isolated.Boot();
        Assert.NotNull(MathLogicController.ConfigPatternsData);
        Isolated.NoErrors();
    }

    [Fact]
    public void A_new_player_starts_with_1000_coins_at_level_1_and_the_profile_is_kept()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(FirstStart));
        Isolated.Run(GetType(), nameof(SecondStart));
    }

    public void FirstStart()
    {
        Isolated.Boot();
        var user = GameCore.Instance.User;
        Assert.Equal(1000, user.Coins);
        Assert.Equal(1, user.Level);
        user.Coins = 4321;
        // Each change here is checked in SecondStart: 3 experience, 2 bonus-spin games with 3
        // expected there, music off, and a URL whose host comes back as a {0} placeholder.
        GameEvents.Dispatch(GameEvents.INC_EXP, 3);
        user.DailyGame.AddGameCount(2);
        user.Settings.Music = false;
        GameEvents.Dispatch(GameEvents.CHANGE_URL, "https://host/autologin/1");
        Engine.Frame();
    }

    public void SecondStart()
    {
        Isolated.Boot();
        var user = GameCore.Instance.User;
        Assert.Equal(4321, user.Coins);
        Assert.Equal(3, user.CurrentExp);
        Assert.Equal(3, user.DailyGame.CountBonusSpin);
        Assert.False(user.Settings.Music);
        Assert.Equal("https://{0}/autologin/1", user.RegisterURL);
        // The jackpot's week is counted from the first start.
        Assert.InRange(Globals.GetUnixTime() - PlayerPrefs.GetInt("UNIXTIME_DATE_WIN"), 0, 600);
    }

    [Fact]
    public void A_running_bonus_cooldown_is_restored_at_the_next_start()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(ClaimAndQuit));
        Isolated.Run(GetType(), nameof(CooldownRestored));
    }

    public void ClaimAndQuit()
    {
        Isolated.Boot();
        // Claiming at 1000 coins gives 1150 and starts the hourly cooldown, which has to survive
        // the quit.
        GameEvents.Dispatch(GameEvents.CLICK_BONUS);
        Engine.Quit();
    }

    public void CooldownRestored()
    {
        Isolated.Boot();
        Assert.Equal(1150, GameCore.Instance.User.Coins);
        Assert.NotNull(EventsManager.BonusTimer);
        // The 3000 to 3600 second range allows for the time spent on both boots.
        Assert.InRange(EventsManager.BonusTimer.leftTime, 3000f, 3600f);
    }
}
