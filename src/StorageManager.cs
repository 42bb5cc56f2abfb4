/*
 * Persists player state in Unity PlayerPrefs under fixed string keys. The UserInfo profile is
 * stored as one JSON string, slot pattern progress as comma-joined integer lists, purchased offers
 * as key:time pairs, and the rest as single timestamps and flags. Timestamps are written from
 * GameCore.Instance.currentUnixTime and read back with a default, while flags count as set once
 * their key exists, whatever value is stored. LoadUserInfo also rebuilds the offer and Shake & Win
 * timers from the install time and drops offers bought before the current offer cycle. Only some
 * writers call PlayerPrefs.Save, so the others stay unsaved until a later Save or Unity's own
 * flush.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class StorageManager
{
    /// <summary>
    /// Slot pattern progress: the pattern and spin the player is on, the config type, and two int
    /// lists that SavePatternData stores as comma-joined strings.
    /// </summary>
    public class PatternData
    {
        public int patternIndex;
        public int spinIndex;
        public ConfigType configType;
        public List<int> recievedEvents = new List<int>();
        public List<int> eventsPositions = new List<int>();
    }

    /// <summary>
    /// PlayerPrefs key names; renaming one leaves values already saved under the old name
    /// unreachable.
    /// </summary>
    private static string SAVE_USER_FIELD = "user_info";
    private static string CURRENT_USER_PATTERN_INDEX = "CURRENT_USER_PATTERN_INDEX";
    private static string CURRENT_USER_SPIN_INDEX = "CURRENT_USER_SPIN_INDEX";
    private static string CURRENT_USER_CONFIG_TYPE = "CURRENT_USER_CONFIG_TYPE";
    private static string CURRENT_PATTERN_RECIEVED_EVENTS = "CURRENT_PATTERN_RECIEVED_EVENTS";
    private static string CURRENT_PATTERN_EVENTS_POSITIONS = "CURRENT_PATTERN_EVENTS_POSITIONS";
    private static string BONUS_GAME_SAFE_INFO_DISPLAYED = "BONUS_GAME_SAFE_INFO_DISPLAYED";
    private static string LAST_LOADED_MATH_CONFIG = "LAST_LOADED_MATH_CONFIG";
    private static string PURCHASED_OFFERS = "PURCHASED_OFFERS";
    private static string SESSION_ID = "SESSION_ID";
    private static string LAST_BONUS_SLOT_TIME = "LAST_BONUS_SLOT_TIME";
    private static string LAST_BONUS_SAFE_TIME = "LAST_BONUS_SAFE_TIME";
    private static string IS_USER_PAYER = "IS_USER_PAYER";
    private static string RATE_US_REDIRECTED = "RATE_US_REDIRECTED";
    private static string LAST_PLAYED_SLOT = "LAST_PLAYED_SLOT";
    private static string LAST_SHAKE_AND_WIN_SHOW = "LAST_SHAKE_AND_WIN_SHOW";
    private static string MAIN_GAME_COINS_OVER_REWARD_VIDEO_PURPOSE = "MAIN_GAME_COINS_OVER_REWARD_VIDEO_PURPOSE";
    private static string LAST_4H_BONUS_GAME_REWARD_VIDEO_PURPOSE = "LAST_4H_BONUS_GAME_REWARD_VIDEO_PURPOSE";
    private static string LAST_24H_BONUS_GAME_REWARD_VIDEO_PURPOSE = "LAST_24H_BONUS_GAME_REWARD_VIDEO_PURPOSE";
    private static string LAST_BIG_WIN_EXTRA_REWARD_VIDEO_PURPOSE = "LAST_BIG_WIN_EXTRA_REWARD_VIDEO_PURPOSE";
    private static string LAST_RISK_EXTRA_ATTEMPT_REWARD_VIDEO_PURPOSE = "LAST_RISK_EXTRA_ATTEMPT_REWARD_VIDEO_PURPOSE";
    private static string LAST_HOURLY_BONUS_REWARD_VIDEO_PURPOSE = "LAST_HOURLY_BONUS_REWARD_VIDEO_PURPOSE";
    private static string IS_FIRST_GAME_INTRO = "IS_FIRST_GAME_INTRO";
    private static string LAST_TRANSFUSE_POPUP_SHOW = "LAST_TRANSFUSE_POPUP_SHOW";
    /// <summary>
    /// Joined with a Showpoint's enum name, so each showpoint gets its own key.
    /// </summary>
    private static string LAST_SHOWPOINT_TIME_PREFIX = "LAST_SHOWPOINT_TIME_";
    private static string OFFER_START_POINT = "OFFER_START_POINT";

    public static void SetRateUsRedirected()
    {
        PlayerPrefs.SetInt(RATE_US_REDIRECTED, 1);
    }

    public static bool WasRateUsRedirected()
    {
        // Only the key's existence is checked, so the stored 1 itself is never read; the same
        // holds for IS_USER_PAYER.
        return PlayerPrefs.HasKey(RATE_US_REDIRECTED);
    }

    public static void SaveUserInfo(UserInfo info)
    {
        // Field names here must match the ones LoadUserInfo reads; the strong-box game's count and
        // time get a Safe suffix so they don't overwrite the daily game's.
        JSONObject data = JSONObject.Create();
        data.AddField("InstallDate", info.InstallDate);
        data.AddField("Coins", info.Coins);
        data.AddField("CurrentSpin", info.CurrentSpin);
        data.AddField("CountLoginDemo", info.CountLoginDemo);
        data.AddField("TimeClickBonus", info.TimeClickBonus);
        data.AddField("CountLoginCasino", info.CountLoginCasino);
        data.AddField("CountLoginThisDay", info.CountLoginThisDay);
        data.AddField("CurrentDayOfYear", info.CurrentDayOfYear);
        data.AddField("CurrentExp", info.CurrentExp);
        data.AddField("Level", info.Level);
        data.AddField("CountBonusSpin", info.DailyGame.CountBonusSpin);
        data.AddField("LastTimeBonusSpin", info.DailyGame.LastTimeBonusSpin);
        data.AddField("CountBonusSpinSafe", info.StrongBoxGame.CountBonusSpin);
        data.AddField("LastTimeBonusSpinSafe", info.StrongBoxGame.LastTimeBonusSpin);

        data.AddField("SoundState", info.Settings.Sound);
        data.AddField("MusicState", info.Settings.Music);
        data.AddField("Notification", info.Settings.Notification);

        data.AddField("RegisterURL", info.RegisterURL);

        // An empty list is not written; LoadUserInfo then keeps the empty list the new UserInfo
        // starts with.
        if (info.OpenGamesIds.Count > 0)
        {
            JSONObject openGamesInfo = JSONObject.Create();
            info.OpenGamesIds.ForEach(delegate (int item) { openGamesInfo.Add(item); });
            data.AddField("OpenGamesIds", openGamesInfo);
        }

        PlayerPrefs.SetString(SAVE_USER_FIELD, data.ToString());
        // Written to disk at once, unlike most of the single-key setters below.
        PlayerPrefs.Save();
    }

    public static UserInfo LoadUserInfo()
    {
        // Fields missing from the saved JSON keep this object's constructor defaults, e.g. Coins
        // stays 1000 when nothing was saved. Constructing it also subscribes the new UserInfo to
        // game events.
        UserInfo result = new UserInfo();

        if (PlayerPrefs.HasKey(SAVE_USER_FIELD))
        {
            string saveData = PlayerPrefs.GetString(SAVE_USER_FIELD);
            JSONObject data = JSONObject.Create(saveData);
            if (data.HasField("InstallDate"))
            {
                result.InstallDate = data["InstallDate"].str;
            }

            if (data.HasField("Coins"))
            {
                // Read as a double, so coin counts above 2^24 come back exact.
                result.Coins = (int)data["Coins"].n;
            }
            if (data.HasField("CurrentSpin"))
            {
                result.CurrentSpin = (int)data["CurrentSpin"].f;
            }
            if (data.HasField("Level"))
            {
                result.Level = (int)data["Level"].f;
            }
            if (data.HasField("CurrentExp"))
            {
                result.CurrentExp = (int)data["CurrentExp"].f;
            }
            if (data.HasField("CountLoginDemo"))
            {
                result.CountLoginDemo = (int)data["CountLoginDemo"].f;
            }
            if (data.HasField("CountLoginCasino"))
            {
                result.CountLoginCasino = (int)data["CountLoginCasino"].f;
            }
            if (data.HasField("TimeClickBonus"))
            {
                result.TimeClickBonus = (int)data["TimeClickBonus"].n;
            }
            if (data.HasField("CountBonusSpin"))
            {
                result.DailyGame.CountBonusSpin = (int)data["CountBonusSpin"].f;
            }
            if (data.HasField("LastTimeBonusSpin"))
            {
                result.DailyGame.LastTimeBonusSpin = (int)data["LastTimeBonusSpin"].n;
            }
            if (data.HasField("CountBonusSpinSafe"))
            {
                result.StrongBoxGame.CountBonusSpin = (int)data["CountBonusSpinSafe"].f;
            }
            if (data.HasField("LastTimeBonusSpinSafe"))
            {
                result.StrongBoxGame.LastTimeBonusSpin = (int)data["LastTimeBonusSpinSafe"].n;
            }
            if (data.HasField("CountLoginThisDay"))
            {
                result.CountLoginThisDay = (int)data["CountLoginThisDay"].f;
            }
            if (data.HasField("CurrentDayOfYear"))
            {
                result.CurrentDayOfYear = (int)data["CurrentDayOfYear"].f;
            }
            if (data.HasField("SoundState"))
            {
                result.Settings.Sound = data["SoundState"].b;
            }
            if (data.HasField("MusicState"))
            {
                result.Settings.Music = data["MusicState"].b;
            }
            if (data.HasField("Notification"))
            {
                result.Settings.Notification = data["Notification"].b;
            }
            if (data.HasField("RegisterURL"))
            {
                result.RegisterURL = data["RegisterURL"].str;
            }
            if (data.HasField("OpenGamesIds"))
            {
                List<int> ids = new List<int>();
                // Each id is cast from the element's float, so a fractional value is truncated
                // toward zero.
                data["OpenGamesIds"].list.ForEach(delegate (JSONObject item) { ids.Add((int)item.f); });
                result.OpenGamesIds = ids;
            }
        }

        // With no saved install date the cycle origin is now, so evenCycleMark below is 0 and the
        // player starts at the beginning of an offer cycle.
        int installTime = Globals.GetUnixTime();
        if (result.InstallDate != String.Empty)
        {
            int.TryParse(result.InstallDate, out installTime);
        }

        // The three timers fire 48 h, 24 h and 1 h before the offer window closes. Example: with
        // 200000 s left in the window they fire in 27200, 113600 and 196400 s; any that would land
        // before now is null.
        result.offer48Timer = GetOfferTimer(installTime, 172800);
        result.offer24Timer = GetOfferTimer(installTime, 86400);
        result.offer1Timer = GetOfferTimer(installTime, 3600);
        result.shakeAnWinTimer = GetShakeAndWinTimer();

        //offer ends
        Dictionary<string, int> offers = StorageManager.GetPurchasedOffers();
        // evenCycleMark is the seconds already spent in the current 6-day cycle.
        int currentTime = Globals.GetUnixTime();
        int evenCycleMark = (currentTime - installTime) % OfferController.OFFER_CYCLE_DURATION;

        if (offers != null)
        {
            // Keys are collected first and removed in a second loop because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            List<string> expiredOffers = new List<string>();
            foreach (KeyValuePair<string, int> entry in offers)
            {
                // currentTime - evenCycleMark is the moment the current cycle began. Example: with
                // a cycle start of 1000, an offer stamped 900 is dropped and one stamped 1200
                // stays.
                if (entry.Value < currentTime - evenCycleMark)
                {
                    expiredOffers.Add(entry.Key);
                }
            }

            foreach (string key in expiredOffers)
            {
                offers.Remove(key);
            }
            // Written back even when nothing expired; a dictionary emptied here is stored as an
            // empty string, which GetPurchasedOffers later reads as null.
            StorageManager.SetPurchasedOffers(offers);
        }

        // The end-of-window timer exists only while fewer offers are bought than
        // Globals.bankOfferInfo lists; timeshift 0 makes it fire exactly when the window closes.
        if (offers == null || offers.Count < Globals.bankOfferInfo.Count)
        {
            result.offerEndsTimer = GetOfferTimer(installTime, 0);
        }
        return result;
    }

    /// <summary>
    /// Returns a one-shot timer due timeshift seconds before the current cycle's offer window
    /// closes, or null when that moment has already passed in this cycle.
    /// </summary>
    private static UTimer GetOfferTimer(int installTime, int timeshift)
    {
        int currentTime = Globals.GetUnixTime();
        int evenCycleMark = (currentTime - installTime) % OfferController.OFFER_CYCLE_DURATION;
        int cycleCount = (currentTime - installTime) / OfferController.OFFER_CYCLE_DURATION;
        // The offer lasts 259200 s, 3 days. Example: 100000 s into a cycle with timeshift 3600
        // gives 259200 - 100000 - 3600 = 155600 s remaining.
        int nextOfferTime = OfferController.OFFER_DURATION - evenCycleMark - timeshift;

        UTimer result = null;

        // Zero or less means the moment is past. Example: 3000 s left in the window with timeshift
        // 3600 gives -600, so no timer is made.
        if (nextOfferTime > 0)
        {
            // The delegate reads the variable result when it runs rather than when it is created,
            // so it can hand the timer SetTimeout returned to RemoveTimer.
            result = UTimer.SetTimeout(delegate () { UTimer.RemoveTimer(result); }, nextOfferTime);
        }
        return result;
    }

    /// <summary>
    /// Returns a timer that fires when Shake & Win may show again, a day after its last show, or
    /// null once it may.
    /// </summary>
    public static UTimer GetShakeAndWinTimer()
    {
        // The time since the last show is taken off the interval. When no show was ever recorded
        // the last time is 0, the elapsed time is the whole Unix time, and no timer is made.
        int leftTime = ShakeAndWinController.SHOW_INTERVAL - (Globals.GetUnixTime() - GetLastShakeAndWinTime());
        UTimer result = null;
        if (leftTime > 0)
        {
            result = UTimer.SetTimeout(delegate () { UTimer.RemoveTimer(result); }, leftTime);
        }
        return result;
    }

    public static bool IsUserPayer()
    {
        return PlayerPrefs.HasKey(IS_USER_PAYER);
    }

    public static void SetUserAsPayer()
    {
        PlayerPrefs.SetInt(IS_USER_PAYER, 1);
    }

    /// <summary>
    /// These stamps use GameCore.Instance.currentUnixTime, while LoadUserInfo and the timer
    /// builders use Globals.GetUnixTime.
    /// </summary>
    public static void UpdateLastBonusSlotTime()
    {
        PlayerPrefs.SetInt(LAST_BONUS_SLOT_TIME, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastBonusSlotTime()
    {
        // With no stored time, the current time is returned, so a bonus that was never taken reads
        // as taken zero seconds ago; GetLastBonusSafeTime behaves the same.
        return PlayerPrefs.GetInt(LAST_BONUS_SLOT_TIME, GameCore.Instance.currentUnixTime);
    }

    public static void UpdateLastBonusSafeTime()
    {
        PlayerPrefs.SetInt(LAST_BONUS_SAFE_TIME, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastBonusSafeTime()
    {
        return PlayerPrefs.GetInt(LAST_BONUS_SAFE_TIME, GameCore.Instance.currentUnixTime);
    }

    public static void UpSessionID()
    {
        // GetInt defaults to 0, so the first call stores 1, and each call is written to disk at
        // once.
        PlayerPrefs.SetInt(SESSION_ID, PlayerPrefs.GetInt(SESSION_ID) + 1);
        PlayerPrefs.Save();
    }

    public static int GetSessionID()
    {
        return PlayerPrefs.GetInt(SESSION_ID, 0);
    }

    public static bool BonusGameSafeInfoDisplayed
    {
        get
        {
            return PlayerPrefs.HasKey(BONUS_GAME_SAFE_INFO_DISPLAYED);
        }
        set
        {
            // The assigned value is not used: any assignment stores the key, and the getter only
            // tests that it exists, so once set this reads true for good.
            PlayerPrefs.SetInt(BONUS_GAME_SAFE_INFO_DISPLAYED, 1);
            PlayerPrefs.Save();
        }
    }

    public static PatternData LoadPatternData()
    {
        // Missing keys give 0, so a player with no saved progress starts at pattern 0, spin 0 and
        // config type 0.
        int patternIndex = PlayerPrefs.GetInt(CURRENT_USER_PATTERN_INDEX, 0);
        int spinIndex = PlayerPrefs.GetInt(CURRENT_USER_SPIN_INDEX, 0);
        int configType = PlayerPrefs.GetInt(CURRENT_USER_CONFIG_TYPE, 0);

        string eventsIds = PlayerPrefs.GetString(CURRENT_PATTERN_RECIEVED_EVENTS, string.Empty);
        List<int> recievedEvents = new List<int>();
        // An empty string means an empty list; otherwise every comma-separated piece goes through
        // int.Parse, which throws on any non-numeric or empty piece such as the middle of "1,,2".
        if (eventsIds != string.Empty)
        {
            List<string> eventsNumbers = eventsIds.Split(',').ToList();
            eventsNumbers.ForEach(delegate (string ev) { recievedEvents.Add(int.Parse(ev)); });
        }

        eventsIds = PlayerPrefs.GetString(CURRENT_PATTERN_EVENTS_POSITIONS, string.Empty);
        List<int> eventsPosition = new List<int>();
        if (eventsIds != string.Empty)
        {
            List<string> eventsNumbers = eventsIds.Split(',').ToList();
            eventsNumbers.ForEach(delegate (string ev) { eventsPosition.Add(int.Parse(ev)); });
        }

        PatternData result = new PatternData();
        result.patternIndex = patternIndex;
        result.spinIndex = spinIndex;
        result.configType = (ConfigType)configType;
        result.recievedEvents = recievedEvents;
        result.eventsPositions = eventsPosition;

        return result;
    }

    public static void SavePatternData(PatternData value)
    {
        PlayerPrefs.SetInt(CURRENT_USER_PATTERN_INDEX, value.patternIndex);
        PlayerPrefs.SetInt(CURRENT_USER_SPIN_INDEX, value.spinIndex);
        PlayerPrefs.SetInt(CURRENT_USER_CONFIG_TYPE, (int)value.configType);

        // Example: [3, 7] is stored as "3,7"; an empty list becomes an empty string, which
        // LoadPatternData reads back as an empty list.
        string[] message = new string[value.recievedEvents.Count];
        for (int i = 0; i < message.Length; i++)
        {
            message[i] = value.recievedEvents[i].ToString();
        }
        PlayerPrefs.SetString(CURRENT_PATTERN_RECIEVED_EVENTS, string.Join(",", message));

        message = new string[value.eventsPositions.Count];
        for (int i = 0; i < message.Length; i++)
        {
            message[i] = value.eventsPositions[i].ToString();
        }
        PlayerPrefs.SetString(CURRENT_PATTERN_EVENTS_POSITIONS, string.Join(",", message));

        PlayerPrefs.Save();
    }

    public static string GetLastLoadedMathConfig()
    {
        // Returns null, not an empty string, when nothing was saved, so callers can tell a missing
        // config from an empty one.
        if (!PlayerPrefs.HasKey(LAST_LOADED_MATH_CONFIG))
        {
            return null;
        }
        return PlayerPrefs.GetString(LAST_LOADED_MATH_CONFIG);
    }

    public static void SaveLastLoadedMathConfig(string value)
    {
        PlayerPrefs.SetString(LAST_LOADED_MATH_CONFIG, value);
    }

    public static Dictionary<string, int> GetPurchasedOffers()
    {
        // The stored format is key:time pairs joined by commas, e.g. "a:100,b:200" gives {a:100,
        // b:200}; nothing stored gives null.
        string offers = PlayerPrefs.GetString(PURCHASED_OFFERS, String.Empty);

        if (offers != String.Empty)
        {
            List<string> purchasedOffers = offers.Split(',').ToList();
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (string offer in purchasedOffers)
            {
                string[] element = offer.Split(':');
                // A single pair without a colon makes the whole result null, dropping every other
                // pair too.
                if (element.Length < 2) { return null; }
                // A repeated key makes Add throw, and a non-numeric time makes int.Parse throw.
                result.Add(element[0], int.Parse(element[1]));
            }

            return result;
        }
        return null;
    }

    public static void SetPurchasedOffers(Dictionary<string, int> value)
    {
        List<string> output = new List<string>();
        foreach (KeyValuePair<string, int> entry in value)
        {
            // string + char + int concatenates as text, e.g. key "a" with 100 gives "a:100".
            output.Add(entry.Key + ':' + entry.Value); // key + ':' + value
        }

        PlayerPrefs.SetString(PURCHASED_OFFERS, string.Join(",", output.ToArray()));
    }

    public static void CleanPurchasedOffers()
    {
        // An empty string reads back from GetPurchasedOffers as null, the same as never set.
        PlayerPrefs.SetString(PURCHASED_OFFERS, string.Empty);
    }

    public static string GetLastPlayedSlot()
    {
        return PlayerPrefs.GetString(LAST_PLAYED_SLOT, string.Empty);
    }

    public static void SetLastPlayedSlot(string value)
    {
        PlayerPrefs.SetString(LAST_PLAYED_SLOT, value);
    }

    public static int GetLastShakeAndWinTime()
    {
        // 0 means never shown; GetShakeAndWinTimer relies on this default.
        return PlayerPrefs.GetInt(LAST_SHAKE_AND_WIN_SHOW, 0);
    }

    public static void UpdateLastShakeAndWinShotTime()
    {
        PlayerPrefs.SetInt(LAST_SHAKE_AND_WIN_SHOW, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastMainGameCoinsOverRewardVideoPurposeTime()
    {
        // This and the reward-video getters below return 0 when no time was recorded, unlike the
        // bonus getters, which default to now.
        return PlayerPrefs.GetInt(MAIN_GAME_COINS_OVER_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateMainGameCoinsOverRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(MAIN_GAME_COINS_OVER_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static int GetLast4hBonusGameRewardVideoPurposeTime()
    {
        return PlayerPrefs.GetInt(LAST_4H_BONUS_GAME_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateLast4hBonusGameRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(LAST_4H_BONUS_GAME_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static int GetLast24hBonusGameRewardVideoPurposeTime()
    {
        return PlayerPrefs.GetInt(LAST_24H_BONUS_GAME_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateLast24hBonusGameRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(LAST_24H_BONUS_GAME_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastBigWinExtraRewardVideoPurposeTime()
    {
        return PlayerPrefs.GetInt(LAST_BIG_WIN_EXTRA_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateLastBigWinExtraRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(LAST_BIG_WIN_EXTRA_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastRiskGameRewardVideoPurposeTime()
    {
        return PlayerPrefs.GetInt(LAST_RISK_EXTRA_ATTEMPT_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateLastRiskGameRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(LAST_RISK_EXTRA_ATTEMPT_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static int GetLastHourlyBonusRewardVideoPurposeTime()
    {
        return PlayerPrefs.GetInt(LAST_HOURLY_BONUS_REWARD_VIDEO_PURPOSE, 0);
    }

    public static void UpdateLastHourlyBonusRewardVideoPurposeTime()
    {
        PlayerPrefs.SetInt(LAST_HOURLY_BONUS_REWARD_VIDEO_PURPOSE, GameCore.Instance.currentUnixTime);
    }

    public static bool CheckFirstGameIntro()
    {
        // True only on the first call ever: the key is saved at once, so every later call, in this
        // run or a later one, returns false.
        bool result = !PlayerPrefs.HasKey(IS_FIRST_GAME_INTRO);
        if (result)
        {
            PlayerPrefs.SetInt(IS_FIRST_GAME_INTRO, 1);
            PlayerPrefs.Save();
        }
        return result;
    }

    public static int GetLastShowpointTime(AdvertismentManager.Showpoint showpoint)
    {
        return PlayerPrefs.GetInt(LAST_SHOWPOINT_TIME_PREFIX + showpoint.ToString(), 0);
    }

    public static int GetLastTransfusePopupShowTime()
    {
        return PlayerPrefs.GetInt(LAST_TRANSFUSE_POPUP_SHOW, 0);
    }

    public static void UpdateLastTransfusePopupShowTime()
    {
        PlayerPrefs.SetInt(LAST_TRANSFUSE_POPUP_SHOW, GameCore.Instance.currentUnixTime);
    }

    public static void UpdateLastShowpointTime(AdvertismentManager.Showpoint showpoint)
    {
        PlayerPrefs.SetInt(LAST_SHOWPOINT_TIME_PREFIX + showpoint.ToString(), GameCore.Instance.currentUnixTime);
    }
    public static int GetOfferStartTime()
    {
        // 0 when no start time was ever set.
        return PlayerPrefs.GetInt(OFFER_START_POINT, 0);
    }
    public static void SetOfferStartTime(int offerStartTime)
    {
        PlayerPrefs.SetInt(OFFER_START_POINT, offerStartTime);
    }
}
