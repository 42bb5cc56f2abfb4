/*
 * Drive the booted game through its ad showpoints and check the outcome on the coins, the open
 * windows, the Appodeal class's Shown list, the analytics events and the PlayerPrefs counters.
 * Each [Fact] that starts with Isolated.Redirect returns at once when that call gives true.
 * Otherwise it boots the lobby or enters a slot, then presses buttons through onClick or
 * Engine.Call, with Engine.Run advancing game time so windows can open and close and videos can
 * finish. The cooldown test splits its work over two plain methods that Isolated.Run calls in turn
 * on one data folder, so the second sees what the first stored.
 */
using System.Linq;
using System.Threading;
using AppodealAds.Unity.Api;
using SlotCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Reward videos at their showpoints, their refusals, interstitials and the loader's banner.</summary>
public class AdsTests
{
    /// <summary>
    /// Gives a window of the type found in the scene; asserting null on it is how these tests check
    /// that a window has gone.
    /// </summary>
    static T View<T>() where T : BaseWindow { return Object.FindObjectOfType<T>(); }
    static UserInfo User { get { return GameCore.Instance.User; } }
    static Button FreeCoins { get { return GameObject.Find("LobbyView/buttonFreeCoins").GetComponent<Button>(); } }
    /// <summary>
    /// Counts every event of that name, so a second refusal raises the count from 1 to 2.
    /// </summary>
    static int Reported(string name) { return AppMetrica.Instance.Events.Count(e => e.Name == name); }

    /// <summary>Presses OK on the video offer and runs until the video has played.</summary>
    static void Watch()
    {
        View<RewardVideoPurposeWindow>().buttonOK.onClick.Invoke();
        // Half a second of game time is what the tests give the video to play and pay out.
        Engine.Run(0.5f);
    }

    [Fact]
    public void Lobby_free_coins_play_the_video_and_pay_the_networks_reward()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        FreeCoins.onClick.Invoke();
        Assert.Equal("Посмотри видео и получи БЕСПЛАТНЫЕ МОНЕТЫ!", View<RewardVideoPurposeWindow>().textDescryption.text);
        Watch();
        Assert.Contains("LobbyFreeCoins", Appodeal.Shown);
        // The expected coins are the 1000 the user boots with plus the reward amount the Appodeal
        // class reports.
        Assert.Equal(1000 + Appodeal.RewardAmount, User.Coins);
        Assert.Equal(Appodeal.RewardAmount.ToString(), View<RewardVideoBonusWindow>().textBonus.text);
        Assert.Null(View<RewardVideoPurposeWindow>());
        Assert.Equal(1, Reported("RewardVideoPopupAgree"));
        Assert.Equal(0, Reported("RewardVideoPopupDeny"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Coins_over_in_a_slot_offer_the_video_for_coins_once_a_day()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Resident);
        var spin = Object.FindObjectOfType<BotView>().buttonSpin;
        // Five coins are too few for a spin, so pressing spin opens the bank with the video offer
        // over it.
        User.Coins = 5;
        Engine.Call(spin, "OnMouseUp");
        Assert.NotNull(View<BankWindow>());
        Assert.StartsWith("Закончились монеты?", View<RewardVideoPurposeWindow>().textDescryption.text);
        Watch();
        Assert.Equal(5 + Appodeal.RewardAmount, User.Coins);
        View<RewardVideoBonusWindow>().buttonOK.onClick.Invoke();
        View<BankWindow>().buttonClose.onClick.Invoke();
        Engine.Run(0.5f);

        // A second run-out on the same day opens the bank without the offer.
        User.Coins = 5;
        Engine.Call(spin, "OnMouseUp");
        Assert.Null(View<RewardVideoPurposeWindow>());
        View<BankWindow>().buttonClose.onClick.Invoke();
        Engine.Run(0.5f);

        // Moving the stored time back 86400 seconds makes the last offer a day old, so the next
        // run-out offers the video again.
        PlayerPrefs.SetInt("MAIN_GAME_COINS_OVER_REWARD_VIDEO_PURPOSE", Globals.GetUnixTime() - 86400); // a day later
        Engine.Call(spin, "OnMouseUp");
        Assert.NotNull(View<RewardVideoPurposeWindow>());
        Isolated.NoErrors();
    }

    [Fact]
    public void The_banks_tip_video_ends_the_hourly_cooldown_also_for_the_next_start_and_is_offered_once_a_day()
    {
        Isolated.DataFolder();
        // The two methods run one after the other on the same data folder, and the second asserts
        // that the cleared cooldown and the bonus button survived into a new start.
        Isolated.Run(GetType(), nameof(WatchInTheLobbysShopAndQuit));
        Isolated.Run(GetType(), nameof(ClaimAfterTheRestart));
    }

    public void WatchInTheLobbysShopAndQuit()
    {
        Isolated.Boot();
        GameObject.Find("LobbyView").GetComponent<LobbyView>().buttonShop.onClick.Invoke();
        var bank = View<BankWindow>();
        // The first press claims the hourly bonus and starts the hour's cooldown, which is what
        // brings up the ad tip.
        bank.buttonCollect.onClick.Invoke();
        Assert.True(bank.adRewardTip.activeSelf);
        Engine.Run(600f);
        bank.buttonCollect.onClick.Invoke();
        Assert.Equal("Посмотри видео и забирай ЧАСОВОЙ БОНУС прямо сейчас!", View<RewardVideoPurposeWindow>().textDescryption.text);
        Watch();
        Assert.Null(EventsManager.BonusTimer);
        Assert.False(bank.adRewardTip.activeSelf);
        Assert.True(GameObject.Find("LobbyView/_bonusButton").activeSelf);
        Engine.Quit();
        Isolated.NoErrors();
    }

    public void ClaimAfterTheRestart()
    {
        Isolated.Boot();
        Assert.Null(EventsManager.BonusTimer);
        Assert.True(GameObject.Find("LobbyView/_bonusButton").activeSelf);
        GameObject.Find("LobbyView").GetComponent<LobbyView>().buttonShop.onClick.Invoke();
        var bank = View<BankWindow>();
        bank.buttonCollect.onClick.Invoke();
        Assert.Equal(1300, User.Coins);
        Engine.Run(600f);
        bank.buttonCollect.onClick.Invoke();
        // Ten minutes into this cooldown no video is offered, because the day's tip video was
        // already watched before the restart, and the coins stay at 1300.
        Assert.Null(View<RewardVideoPurposeWindow>());
        Assert.False(bank.adRewardTip.activeSelf);
        Assert.Equal(1300, User.Coins);
        Isolated.NoErrors();
    }

    [Fact]
    public void In_a_slots_shop_the_tip_video_ends_the_cooldowns_timer()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Resident);
        Engine.Call(Object.FindObjectOfType<TopView>().buttonShop, "OnMouseUp");
        var bank = View<BankWindow>();
        bank.buttonCollect.onClick.Invoke();
        Engine.Run(600f);
        bank.buttonCollect.onClick.Invoke();
        Watch();
        bank.buttonCollect.onClick.Invoke();
        Engine.Run(3010f); // the first claim's hour ends while the second claim's cooldown runs
        // The second claim came at about 600.5 s and the run ends near 3610.5 s, so its 3600 s
        // cooldown has about 590 s left, inside 580 to 600.
        Assert.InRange(EventsManager.BonusTimer.leftTime, 580f, 600f);
        bank.buttonCollect.onClick.Invoke();
        Assert.Equal(1300, User.Coins);
        Isolated.NoErrors();
    }

    [Fact]
    public void Refusals_cancel_once_offline_shows_no_internet_and_no_fill_shows_ads_not_available()
    {
        if (Isolated.Redirect()) return;
        // With no fill every video fails, so the refusals are counted without any reward being
        // paid.
        Appodeal.NoFill = true;
        Isolated.Boot();
        FreeCoins.onClick.Invoke();
        View<RewardVideoPurposeWindow>().buttonNo.onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Null(View<RewardVideoPurposeWindow>());
        Assert.Equal(1, Reported("RewardVideoPopupDeny"));
        FreeCoins.onClick.Invoke();
        // Closing the offer counts as a refusal, just as No does.
        View<RewardVideoPurposeWindow>().buttonClose.onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(2, Reported("RewardVideoPopupDeny"));

        // While offline, OK leads to the no-internet window rather than a video.
        Application.internetReachability = NetworkReachability.NotReachable;
        FreeCoins.onClick.Invoke();
        Watch();
        Assert.NotNull(View<NoInternetWindow>());
        View<NoInternetWindow>().buttonClose.onClick.Invoke();

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Back online but still with no fill, OK leads to the ads-not-available window; neither
        // failure adds a refusal, and the coins stay at 1000.
        FreeCoins.onClick.Invoke();
        Watch();
        Assert.NotNull(View<AdsNotAvailableWindow>());
        Assert.DoesNotContain("LobbyFreeCoins", Appodeal.Shown);
        Assert.Equal(1000, User.Coins);
        Assert.Equal(2, Reported("RewardVideoPopupDeny"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Interstitials_show_only_when_one_is_cached_and_are_counted()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // The EnterLobby rule counter reads 1 even though no interstitial was shown.
        Assert.Equal(1, PlayerPrefs.GetInt("APPODEAL_RULE_EnterLobby"));
        Assert.DoesNotContain("EnterLobby", Appodeal.Shown); // nothing cached an interstitial before the lobby

        Appodeal.NoFill = true;
        var lobby = GameObject.Find("LobbyView").GetComponent<LobbyView>();
        lobby.buttonShop.onClick.Invoke();
        View<BankWindow>().buttonClose.onClick.Invoke();
        Engine.Run(0.5f);
        // With no fill, closing the bank shows nothing but still counts the BankClose rule.
        Assert.DoesNotContain("BankCloseNoPay", Appodeal.Shown);
        Assert.Equal(1, PlayerPrefs.GetInt("APPODEAL_RULE_BankClose"));

        // Fill is back before the sale offer, and closing that offer counts the CloseBankPopup
        // rule.
        Appodeal.NoFill = false;
        lobby.buttonSale.onClick.Invoke();
        View<OfferWindow>().buttonClose.onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("APPODEAL_RULE_CloseBankPopup"));
        Isolated.NoErrors();
    }

    [Fact]
    public void The_banner_shows_while_the_intro_loader_runs()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        Assert.False(Appodeal.BannerVisible);
        LoaderView.I.ShowIntroLoader(Scenes.Resident);
        Engine.Run(0.5f);
        Assert.True(Appodeal.BannerVisible);
        // Each check of the predicate also sleeps a real millisecond; once the loader goes
        // inactive, the banner is hidden again.
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return !LoaderView.I.gameObject.activeSelf; }, 60f));
        Assert.False(Appodeal.BannerVisible);
        Isolated.NoErrors();
    }
}
