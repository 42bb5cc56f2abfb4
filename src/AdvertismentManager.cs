/*
 * Wraps the Appodeal ad SDK in one persistent instance that shows rewarded videos, interstitials
 * and bottom banners at named showpoints, and turns rewarded-video callbacks into game rewards.
 * Start initializes the SDK once, registers this object for all three callback sets, and listens
 * for the free-coins event that the rewarded-video handlers dispatch. PlayRewardedVideo starts a
 * 3-second watchdog that the shown, failed and cancel paths clear. Rewards are chosen from
 * RewardVideoPurposeController.CurrentShowpoint, so that value must name the showpoint before the
 * video plays. Interstitials are throttled by a per-showpoint minimum interval checked against
 * last-show times kept in StorageManager.
 */
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AdvertismentManager : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener,
    IBannerAdListener
{
    public enum Showpoint
    {
        None,
        MainGameCoinsOver,
        BonusGame4h,
        BonusGame24h,
        HourlyBonus,
        BigWinExtraBonus,
        RiskGameAttempt,
        LobbyFreeCoins,
        EnterLobby,
        BackToLobby,
        BankCloseNoPay,
        SpinN,

        LoaderIntroBanner,
        LoaderOutroBanner
    }

    /// <summary>
    /// Minimum seconds between two interstitials at one showpoint: 24 * 60 * 60 = 86400, one day,
    /// and 0 means no wait. AlowInterwal lets any showpoint not listed here through every time.
    /// </summary>
    private static Dictionary<Showpoint, int> showpointInterval = new Dictionary<Showpoint, int>()
    {
        {Showpoint.EnterLobby, 0},
        {Showpoint.BackToLobby, 0},
        {Showpoint.HourlyBonus, 24 * 60 * 60},
        {Showpoint.MainGameCoinsOver, 24 * 60 * 60},
        {Showpoint.BigWinExtraBonus, 24 * 60 * 60},
        {Showpoint.RiskGameAttempt, 24 * 60 * 60},
        {Showpoint.BankCloseNoPay, 0},
    };

    /// <summary>
    /// Static, so a second copy of this component, for example one in a reloaded scene, returns
    /// from Start before any SDK setup or listener registration.
    /// </summary>
    public static bool isInited = false;
    public static AdvertismentManager Instance;

    private void Start()
    {
        if (isInited)
        {
            return;
        }
        DontDestroyOnLoad(this);
        // The first instance to start keeps the slot. The static ad methods reach the instance
        // callbacks through it.
        if (Instance == null)
        {
            Instance = this;
        }
        
        string appKey = "YOUR_APPODEAL_APP_KEY";
        // Network exclusions, permission-check switches, callbacks and caching mode are all set
        // before initialize below, so the SDK starts with them in place.
        Appodeal.disableNetwork("inmobi");
        Appodeal.disableNetwork("adcolony");
        Appodeal.disableNetwork("startapp");
        Appodeal.disableNetwork("ogury");
        Appodeal.disableNetwork("yandex");
        
        Appodeal.disableLocationPermissionCheck ();
		Appodeal.disableWriteExternalStoragePermissionCheck ();

        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setBannerCallbacks(this);
        // Interstitial auto-caching is off, so PlayInterstitial finds nothing loaded until
        // CasheInterstitial has requested one.
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, false);
        Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.BANNER);
        AppodealRuler.SetRulles();

        // onRewardedVideoFinished dispatches this event for the coin showpoints, so coins reach
        // the balance only through this listener.
        GameEvents.addListener(GameEvents.ON_FREE_COINS_REWARD, onFreeCoinsReward);

        isInited = true;
    }

    /// <summary>
    /// The event payload must be a boxed int. Any other payload, null included, throws on the cast
    /// before the balance changes.
    /// </summary>
    void onFreeCoinsReward(object data)
    {
        var coins = (int) data;
        GameCore.Instance.User.AddBalance(coins);
        GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoBonus).Show(coins);
    }

    private static void RemoveLoadTimer()
    {
        UTimer.RemoveTimer(_loadTimeout);
    }

    /// <summary>
    /// Holds the single pending rewarded-video watchdog. RemoveLoadTimer clears it from every path
    /// that settles a video.
    /// </summary>
    private static UTimer _loadTimeout;

    /// <summary>
    /// With a video loaded, it shows the video under the showpoint name as placement and arms the
    /// watchdog. Otherwise it shows the unavailable popup and runs the cancel path at once, so a
    /// risk-game attempt still gets its reject event.
    /// </summary>
    public static void PlayRewardedVideo(Showpoint showpoint)
    {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO, showpoint.ToString());

            // Any earlier watchdog is removed first, so only one is live. If onRewardedVideoShown
            // has not cleared it within 3 seconds, the failure handler runs and the request is
            // cancelled.
            RemoveLoadTimer();
            _loadTimeout = UTimer.SetTimeout(() => { Instance.onRewardedVideoFailedToLoad(); }, 3f);
        }
        else
        {
            ShowUnavailablePopup();
            Instance.CancelRewardVideo();
        }
        
    }

    /// <summary>
    /// Needed before any interstitial can show, because auto-caching is turned off in Start.
    /// </summary>
    public static void CasheInterstitial()
    {
        Appodeal.cache(Appodeal.INTERSTITIAL);
    }

    public static void PlayInterstitial(Showpoint showpoint)
    {
        Debug.Log("PlayInterstitial: " + showpoint);
        // The last-show time is written only after a show, so a call that is throttled or finds
        // nothing loaded does not restart the interval.
        if (AlowInterwal(showpoint) && Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL, showpoint.ToString());

            StorageManager.UpdateLastShowpointTime(showpoint);
        }
    }

    public static void ShowBanner(Showpoint showpoint)
    {
        Debug.Log("ShowBanner: available: " + Appodeal.isLoaded(Appodeal.BANNER));
        if (Appodeal.isLoaded(Appodeal.BANNER))
        {
            // Always the bottom position, whatever showpoint is passed.
            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }
    }

    public static void HideBanner()
    {
        Appodeal.hide(Appodeal.BANNER);
    }

    /// <summary>
    /// Allowed when elapsed time since the stored last show is at least the interval. With an
    /// interval of 86400, a last show at 1000 and current time 50000, the elapsed 49000 blocks it;
    /// at current time 87400 the elapsed 86400 allows it.
    /// </summary>
    static bool AlowInterwal(Showpoint showpoint)
    {
        if (showpointInterval.ContainsKey(showpoint))
        {
            Debug.Log(StorageManager.GetLastShowpointTime(showpoint));
            Debug.Log(StorageManager.GetLastShowpointTime(showpoint));
            return showpointInterval[showpoint] <= GameCore.Instance.currentUnixTime - StorageManager.GetLastShowpointTime(showpoint);
        }

        return true;
    }

    static void ShowUnavailablePopup()
    {
        GameCore.Instance.windowControlManager.GetControl(Windows.AdsNotAvailable).Show();
    }

    public void onRewardedVideoLoaded()
    {
        Debug.Log("onRewardedVideoLoaded");
    }

    /// <summary>
    /// Also reached from the watchdog when no shown callback arrives in time, so both real load
    /// failures and silent timeouts end in CancelRewardVideo.
    /// </summary>
    public void onRewardedVideoFailedToLoad()
    {
        RemoveLoadTimer();
        Debug.Log("onRewardedVideoFailedToLoad");
        CancelRewardVideo();
    }

    /// <summary>
    /// Clears the watchdog first so a video that did start is not treated as failed. HourlyBonus
    /// and RiskGameAttempt grant their reward here, on show; the other showpoints wait for
    /// onRewardedVideoFinished.
    /// </summary>
    public void onRewardedVideoShown()
    {
        Debug.Log("onRewardedVideoShown");
        RemoveLoadTimer();

        switch (RewardVideoPurposeController.CurrentShowpoint)
        {
            case Showpoint.LobbyFreeCoins: break;
            case Showpoint.MainGameCoinsOver: break;
            case Showpoint.BonusGame4h: break;
            case Showpoint.BonusGame24h: break;
            case Showpoint.HourlyBonus:
                // The video ends the running cooldown, also for the next start, before any
                // listener hears of it.
                UTimer.RemoveTimer(EventsManager.BonusTimer);
                EventsManager.BonusTimer = null;
                GameCore.Instance.User.TimeClickBonus = Globals.GetUnixTime() - EventsManager.HOURLY_BONUS_TIMER_DELAY;
                GameEvents.Dispatch(GameEvents.RESPAWN_BONUS, null, true);
                StorageManager.UpdateLastHourlyBonusRewardVideoPurposeTime();
                break;
            case Showpoint.BigWinExtraBonus: break;
            case Showpoint.RiskGameAttempt:
                // The attempt is granted as soon as the video appears and is not taken back if the
                // viewer closes it early.
                GameEvents.Dispatch(GameEvents.ON_ADD_RISK_GAME_ATTEMPT, null, true);
                StorageManager.UpdateLastRiskGameRewardVideoPurposeTime();
                break;
        }
    }

    /// <summary>
    /// Grants the reward for the current showpoint once the video completes. The SDK amount is used
    /// only by the two coin showpoints, and each grant is followed by a StorageManager update of
    /// that purpose's last time.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("onRewardedVideoFinished. Reward: " + amount + " Showpoint: " +
                  RewardVideoPurposeController.CurrentShowpoint);
        switch (RewardVideoPurposeController.CurrentShowpoint)
        {
            case Showpoint.LobbyFreeCoins:
                GameEvents.Dispatch(GameEvents.ON_FREE_COINS_REWARD, amount);
                break;
            case Showpoint.MainGameCoinsOver:
                GameEvents.Dispatch(GameEvents.ON_FREE_COINS_REWARD, amount);
                StorageManager.UpdateMainGameCoinsOverRewardVideoPurposeTime();
                break;
            case Showpoint.BonusGame4h:
                GameCore.Instance.User.DailyGame.AddGameCount(1);
                StorageManager.UpdateLast4hBonusGameRewardVideoPurposeTime();
                break;
            case Showpoint.BonusGame24h:
                GameCore.Instance.User.StrongBoxGame.AddGameCount(1);
                StorageManager.UpdateLast24hBonusGameRewardVideoPurposeTime();
                break;
            case Showpoint.HourlyBonus: break;
            case Showpoint.BigWinExtraBonus:
                GameEvents.Dispatch(GameEvents.ON_EXTRA_BIG_WIN_REWARD, null);
                StorageManager.UpdateLastBigWinExtraRewardVideoPurposeTime();
                break;
            case Showpoint.RiskGameAttempt: break;
        }
    }

    /// <summary>
    /// Shared by the unavailable path and the failure handler. Only RiskGameAttempt sends a reject
    /// event, so the risk game can restore its state; every other showpoint just drops the request.
    /// </summary>
    public void CancelRewardVideo()
    {
        RemoveLoadTimer();

        switch (RewardVideoPurposeController.CurrentShowpoint)
        {
            case Showpoint.MainGameCoinsOver: break;
            case Showpoint.BonusGame4h: break;
            case Showpoint.BonusGame24h: break;
            case Showpoint.BigWinExtraBonus: break;
            case Showpoint.RiskGameAttempt:
                GameEvents.Dispatch(GameEvents.ON_ADD_RISK_GAME_ATTEMPT_REJECT, null, true);
                break;
            case Showpoint.HourlyBonus: break;
        }
    }

    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("Appodeal reward video closed");
    }

    /// <summary>
    /// The interstitial and banner callbacks below only log, so no game state depends on them.
    /// </summary>
    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("Appodeal onInterstitialLoaded");
        
    }

    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Appodeal onInterstitialFailedToLoad");
    }

    public void onInterstitialShown()
    {
        Debug.Log("Appodeal onInterstitialShown");
    }

    public void onInterstitialClosed()
    {
        Debug.Log("Appodeal onInterstitialClosed");
    }

    public void onInterstitialClicked()
    {
        Debug.Log("Appodeal onInterstitialClicked");
    }
    
    public void onBannerLoaded(bool isPrecache)
    {
        Debug.Log("Appodeal onBannerLoaded");
    }

    public void onBannerFailedToLoad()
    {
        Debug.Log("Appodeal onBannerFailedToLoad");
    }

    public void onBannerShown()
    {
        Debug.Log("Appodeal onBannerShown");
    }

    public void onBannerClicked()
    {
        Debug.Log("Appodeal onBannerClicked");
    }
}
