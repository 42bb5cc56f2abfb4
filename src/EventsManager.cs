/*
 * Tracks session entry, the hourly bonus and the registration URL for the current user, driven by
 * global game events. Initialization subscribes EnterGame, ChangeURL and ClickBonus to the
 * config-loaded, URL-change and bonus-click events, then restores any bonus cooldown still
 * running; DisableManager unsubscribes them. EnterGame and ClickBonus write counters, coins and
 * timestamps onto GameCore.Instance.User. The cooldown lives in the shared static BonusTimer:
 * ClickBonus and UpdateBonus start it, Respawn clears it, and each change is announced with
 * BONUS_SET_TIMER or RESPAWN_BONUS so other code can follow it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class EventsManager
{
    /// <summary>
    /// Cooldown between bonus claims, used both as the UTimer delay and as the bound on GetUnixTime
    /// differences, so both must share one unit.
    /// </summary>
    public const int HOURLY_BONUS_TIMER_DELAY = 3600;
    public const int HOURLY_BONUS_AMOUNT = 150;
    
    /// <summary>
    /// The running cooldown timer, or null when none is set; each new claim replaces it and Respawn
    /// clears it.
    /// </summary>
    public static UTimer BonusTimer;

    /// <summary>
    /// Each EventData wrapper is built on first use and cached in its field, so later calls pass
    /// the same object for that event.
    /// </summary>
    private static GameEvents.EventData _enterGameAddListener;
    private static GameEvents.EventData _changeUrlAddListener;
    private static GameEvents.EventData _clickBonusAddListener;
    private static GameEvents.EventData _enterGameRemoveListener;
    private static GameEvents.EventData _changeUrlRemoveListener;
    private static GameEvents.EventData _clickBonusRemoveListener;
    /// <summary>
    /// Cached Respawn delegates handed to UTimer by ClickBonus and UpdateBonus.
    /// </summary>
    private static Action _clickBonusRespawn;
    private static Action _updateBonusRespawn;

    
    public static void EnterGame(object data = null)
    {
        // The event delivers data as object; anything that is not a Config is logged and ignored.
        var config = data as Config;
        if (config == null)
        {
            Debug.LogWarning("[EventsManager] EnterGame config is null");
            return;
        }
        
        // In both branches the per-mode login count is incremented before StartGame receives it,
        // so the first entry reports 1.
        if (!config.isDemo)
        {
            GameCore.Instance.User.CountLoginCasino += 1;
            // Non-demo sessions take the redirect from Globals.config, not from the config passed
            // in.
            StartGame(START_CASINO, Globals.config.redirect, GameCore.Instance.User.CountLoginCasino);
            UnicStart(UNIC_START_CASINO, Globals.config.redirect);
        }
        else
        {
            GameCore.Instance.User.CountLoginDemo += 1;
            StartGame(START_LOBBY, "demo", GameCore.Instance.User.CountLoginDemo);
            UnicStart(UNIC_START_LOBBY, "demo");
        }

        // Only the day-of-year number is compared: a different day resets the daily count to 1,
        // and the same day adds one.
        if (GameCore.Instance.User.CurrentDayOfYear != System.DateTime.Now.DayOfYear)
        {
            GameCore.Instance.User.CurrentDayOfYear = System.DateTime.Now.DayOfYear;
            GameCore.Instance.User.CountLoginThisDay = 1;
        }
        else
            GameCore.Instance.User.CountLoginThisDay += 1;
    }

    public static void Initialization()
    {
        string eventType = GameEvents.LOAD_MAIN_CONFIG;
        if (_enterGameAddListener == null)
        {
            _enterGameAddListener = new GameEvents.EventData(EnterGame);
        }

        GameEvents.addListener(eventType, _enterGameAddListener);

        string eventTypeChangeURL = GameEvents.CHANGE_URL;
        if (_changeUrlAddListener == null)
        {
            _changeUrlAddListener = new GameEvents.EventData(ChangeURL);
        }

        GameEvents.addListener(eventTypeChangeURL, _changeUrlAddListener);

        string eventTypeClick = GameEvents.CLICK_BONUS;
        if (_clickBonusAddListener == null)
        {
            _clickBonusAddListener = new GameEvents.EventData(ClickBonus);
        }

        GameEvents.addListener(eventTypeClick, _clickBonusAddListener);
        // Restores a cooldown that was still running from an earlier claim.
        UpdateBonus();
    }

    public static void DisableManager()
    {
        string eventType = GameEvents.LOAD_MAIN_CONFIG;
        if (_enterGameRemoveListener == null)
        {
            _enterGameRemoveListener = new GameEvents.EventData(EnterGame);
        }

        GameEvents.removeListener(eventType, _enterGameRemoveListener);

        string eventTypeChangeURL = GameEvents.CHANGE_URL;
        if (_changeUrlRemoveListener == null)
        {
            _changeUrlRemoveListener = new GameEvents.EventData(ChangeURL);
        }

        GameEvents.removeListener(eventTypeChangeURL, _changeUrlRemoveListener);

        string eventTypeClick = GameEvents.CLICK_BONUS;
        if (_clickBonusRemoveListener == null)
        {
            _clickBonusRemoveListener = new GameEvents.EventData(ClickBonus);
        }

        GameEvents.removeListener(eventTypeClick, _clickBonusRemoveListener);
    }

    private static void ClickBonus(object data)
    {
        // The tracking event carries the previous claim time, read before it is overwritten below.
        string eventName = "TrackEvent:Reward1Hourly";
        Reward1HourlyContract contract = new Reward1HourlyContract();
        contract.slotName = SceneManager.GetActiveScene().name;
        contract.rewardAmount = HOURLY_BONUS_AMOUNT;
        contract.lastEventTime = GameCore.Instance.User.TimeClickBonus;

        GameEvents.Dispatch(eventName, contract, true);

        GameCore.Instance.User.Coins += HOURLY_BONUS_AMOUNT;
        GameCore.Instance.User.TimeClickBonus = Globals.GetUnixTime();

        if (_clickBonusRespawn == null)
            _clickBonusRespawn = Respawn;
        
        // A new claim always starts a full cooldown and replaces BonusTimer.
        BonusTimer = UTimer.SetTimeout(_clickBonusRespawn, HOURLY_BONUS_TIMER_DELAY);
        GameEvents.Dispatch(GameEvents.BONUS_SET_TIMER, BonusTimer, true);
    }
    
    private static void UpdateBonus()
    {
        // -1 means no claim has been stored, so there is no cooldown to restore.
        if (GameCore.Instance.User.TimeClickBonus == -1)
            return;
        
        // The remaining time is the delay minus the time since the last claim. For example, a
        // claim 1000 seconds ago gives a timer of 3600 - 1000 = 2600; a claim 3600 or more seconds
        // ago sets no timer and dispatches nothing.
        if (Globals.GetUnixTime() - GameCore.Instance.User.TimeClickBonus < HOURLY_BONUS_TIMER_DELAY)
        {
            if (_updateBonusRespawn == null)
                _updateBonusRespawn = Respawn;
            
            BonusTimer = UTimer.SetTimeout(_updateBonusRespawn,
                HOURLY_BONUS_TIMER_DELAY - (Globals.GetUnixTime() - GameCore.Instance.User.TimeClickBonus));
            
            GameEvents.Dispatch(GameEvents.BONUS_SET_TIMER, BonusTimer, true);
        }
    }

    private static void Respawn()
    {
        // Clears the shared timer before announcing that the bonus is available again.
        BonusTimer = null;
        GameEvents.Dispatch(GameEvents.RESPAWN_BONUS, null, true);
    }

    private static string ENTER_LOBBY = "lobbi_main";
    private static string ENTER_CASINO = "lobbi_game";
    private static string ENTER_THIS_DAY = "enter_game_this_day";
    private static string CREATE_ICO = "create_ico";
    private static string VALIDATION_STATE = "validation_state";
    private static string LOGIN_SOCIAL = "loginSocial";

    private static string UNIC_START_LOBBY = "UNIC_START_LOBBY";
    private static string UNIC_START_CASINO = "Unic_START_GAME";
    private static string START_LOBBY = "START_LOBBY";
    private static string START_CASINO = "START_GAME";

    public static void Install(object data = null)
    {
        // The "install" PlayerPrefs flag makes InstallDate be written only on the first call on
        // this device.
        if (PlayerPrefs.GetInt("install", 0) == 0)
        {
            PlayerPrefs.SetInt("install", 1);
            GameCore.Instance.User.InstallDate = Globals.GetUnixTime().ToString();
        }
    }

    public static void UnicStart(string type, string social)
    {
        // The type string itself is the PlayerPrefs key, so each type passes this check at most
        // once per install.
        if (PlayerPrefs.HasKey(type))
            return;

        PlayerPrefs.SetInt(type, 1);
        Dictionary<string, object> socialContract = new Dictionary<string, object>();
        socialContract.Add("social", social);
        string install = Globals.GetUnixTime().ToString();
        socialContract.Add("install", install);
    }

    public static void StartGame(string type, string social, int count)
    {
        Dictionary<string, object> socialContract = new Dictionary<string, object>();
        socialContract.Add("social", social);
        socialContract.Add("count", count.ToString());
        string install = Globals.GetUnixTime().ToString();
        socialContract.Add("install", install);
    }

    public static void ValidationState(int typeUser)
    {
        Dictionary<string, object> socialContract = new Dictionary<string, object>();
        socialContract.Add("state", typeUser.ToString());
        socialContract.Add("install", Globals.GetUnixTime().ToString());
    }

    public static void LoginSocial(string typeUser, string socialType)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("id", typeUser);
        dict.Add("socialType", socialType);
    }

    /// <summary>
    /// On the first autologin URL, the third "/" segment is replaced with "{0}" and the pieces are
    /// joined again with "/". A URL containing "logout" clears the stored value.
    /// </summary>
    public static void ChangeURL(object data)
    {
        string str = data.ToString();
        // Storing requires RegisterURL to equal string.Empty; a null RegisterURL matches only the
        // logout check below.
        if (str.Contains("autologin") && GameCore.Instance.User.RegisterURL == string.Empty)
        {
            string result = string.Empty;
            string[] items = str.Split('/');
            items[2] = "{0}";
            result = string.Join("/", items);

            GameCore.Instance.User.RegisterURL = result;
        }

        // The checks run in order, so a URL containing both words is stored and then cleared at
        // once.
        if (str.Contains("logout") && GameCore.Instance.User.RegisterURL != string.Empty)
            GameCore.Instance.User.RegisterURL = string.Empty;
    }
}
