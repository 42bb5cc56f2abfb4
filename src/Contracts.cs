/*
 * Analytics payload types. Every contract derives from BaseAnalyticsContract, which stamps the
 * creation time and session id in its constructor and serializes all public fields of the runtime
 * type through JsonUtility. That JSON is then turned into a Dictionary for reporting, a Hashtable,
 * or a log string. Subclasses only add public fields, and each field name becomes a report key as
 * written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Base Contracts

/// <summary>
/// The constructor reads GameCore.Instance, so no contract can be created before the game core
/// exists.
/// </summary>
public class BaseAnalyticsContract
{
    /// <summary>
    /// Unix seconds at construction, not at send time.
    /// </summary>
    public int time;
    public int sessionID;

    public BaseAnalyticsContract()
    {
        time = GameCore.Instance.currentUnixTime;
        sessionID = GameCore.Instance.SessionId;
    }

    /// <summary>
    /// Serializes to JSON, parses it with JSONObject and copies each pair into a new dictionary. A
    /// ButtonClickContract, for example, yields the three keys time, sessionID and buttonName.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        string jsonString = JsonUtility.ToJson(this);
        var jsonObject = new JSONObject(jsonString);
        var result = new Dictionary<string, object>();

        foreach (var keyPair in jsonObject.ToDictionary())
        {
            result.Add(keyPair.Key, keyPair.Value);
        }

        return result;
    }

    /// <summary>
    /// Used by AppMetricaSubscriber's log line, so logged text matches the serialized field set.
    /// </summary>
    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Unlike ToDictionary, each value is whatever the JSONObject indexer returns for that key, not
    /// the entry from JSONObject.ToDictionary.
    /// </summary>
    public Hashtable ToHashTable()
    {
        string jsonString = JsonUtility.ToJson(this);
        var jsonObject = new JSONObject(jsonString);
        var result = new Hashtable();

        jsonObject.keys.ForEach(new Action<string>((string key) =>
        {
            result.Add(key, jsonObject[key]);
        }));

        return result;
    }
}

/// <summary>
/// Renaming a field in any contract below changes its reported key, because JsonUtility serializes
/// by field name.
/// </summary>
public class BatteryContract : BaseAnalyticsContract
{
    public float level;
    public string status;
}

public class BonusGameCompleteContract : BaseAnalyticsContract
{
    public string slotName;
    public int userLevel;
    public int userExp;
    public int spinId;
    public int winCoins;
}

public class BonusGamePlayContract : BaseAnalyticsContract
{
    public string slotName;
    public int userLevel;
    public int userExp;
    public int spinId;
}

public class ButtonClickContract : BaseAnalyticsContract
{
    public string buttonName;
}

public class EnterSceneContract : BaseAnalyticsContract
{
    public string sceneName;
    public int userLevel;
    public int userExp;
}

public class FreeSpinContract : BaseAnalyticsContract
{
    public int matches;
    public int freeSpins;
}

public class LevelUpContract : BaseAnalyticsContract
{
    public int userLevel;
    public string slotName;
    public int prize;
}

/// <summary>
/// Twelve fields of its own besides the inherited two, each sent as a separate key.
/// </summary>
public class SpinContract : BaseAnalyticsContract
{
    public string slotName;
    public int lines;
    public int userCoins;
    public int userLvl;
    public int userExp;
    public int totalBet;
    public bool maxBet;
    public bool autospin;
    public int spinId;
    public int patternSpinId;
    public int patternId;
    public string rails;
}

public class WinContract : BaseAnalyticsContract
{
    public string slotName;
    public int spinId;
    public int winCoins;
    public int userLvl;
    public int userExp;
}

public class StartingGyroContract : BaseAnalyticsContract {

    public int eventsCount;
}

public class StartingTouchesContract : BaseAnalyticsContract
{
    public int touchesCount;
}

#endregion

#region IAP contracts

public class IAPAttemptContract : BaseAnalyticsContract
{
    public string productID;
    public string productType;
    public string price;
    public string transactionId;
    public string isoCurrencyCode;
}

public class IAPFailContract : BaseAnalyticsContract
{
    public string productID;
    public string productType;
    public string price;
    public string transactionId;
    public string isoCurrencyCode;
    public string reason;
}

public class IAPSuccesContract : BaseAnalyticsContract
{
    public string productID;
    public string productType;
    public string price;
    public string transactionId;
    public string isoCurrencyCode;
}

#endregion

#region Math contracts

/// <summary>
/// The snake_case names are the exact report keys for the convergence and generation values.
/// </summary>
public class MathPatternCalcContract : BaseAnalyticsContract
{
    public string slotName;
    public float convergence_line1;
    public float convergence_line3;
    public float convergence_line5;
    public float convergence_line7;
    public float convergence_line9;
    public int bigWinAmount;
    public int bonusGameAmount;
    public int freeSpinAmount;
    public float calcDuration;
    public int generation_line1;
    public int generation_line3;
    public int generation_line5;
    public int generation_line7;
    public int generation_line9;
}

#endregion

#region Profile contracts

/// <summary>
/// Its own sessionId and the inherited sessionID differ in case, so both are serialized and added
/// as separate keys.
/// </summary>
public class ProfileContract : BaseAnalyticsContract
{
    public int userLevel;
    public int sessionId;
    public int userCoins;
    public bool isPayer;
    public string location;
    public string androidId;
    public string adsID;
}

#endregion

#region RateUs contracts
public class RateUsContract : BaseAnalyticsContract
{
    public string url;
    public string openPoint;
}

public class RateUsPopupCloseContract : BaseAnalyticsContract
{
    public string openPoint;
}

public class RateUsPopupOpenContract : BaseAnalyticsContract
{
    public string openPoint;
}
public class BonusSafeCompleteContract : BaseAnalyticsContract
{
    public int lastEventTime;
    public int availableGames;
    public int reward;
}
#endregion

#region Bonus games contracts

public class BonusSafeStartContract : BaseAnalyticsContract
{
    public int lastEventTime;
    public int availableGames;
}

public class BonusSlotCompleteContract : BaseAnalyticsContract
{
    public int lastEventTime;
    public int reward;
    public int availableGames;
}

public class BonusSlotStartContract : BaseAnalyticsContract
{
    public int lastEventTime;
    public int availableGames;
}

#endregion

#region Reward Video contracts

/// <summary>
/// Reward video contracts carry the showpoint as a string field rather than the enum.
/// </summary>
public class Reward1HourlyContract : BaseAnalyticsContract
{
    public string slotName;
    public int rewardAmount;
    public int lastEventTime;
}

public class RewardVideoPopupAgreeContract : BaseAnalyticsContract
{
    public string showpoint;
}

public class RewardVideoPopupDenyContract : BaseAnalyticsContract
{
    public string showpoint;
}

public class RewardVideoPopupShowContract : BaseAnalyticsContract
{
    public string showpoint;
}

#endregion

#region RiskGame contracts
/// <summary>
/// addedAttempt is serialized as an int like the other counters.
/// </summary>
public class RiskGameContract : BaseAnalyticsContract
{
    public string slotName;
    public int winCoins;
    public int userLevel;
    public int userExp;
    public int spinId;
    public int riskCoins;
    public int steps;
    public int addedAttempt;
}

#endregion

public class TransfuseContract : BaseAnalyticsContract
{
    public string url;
}
