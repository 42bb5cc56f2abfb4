using System;
using UnityEngine;

/// <summary>
/// Ad segment rules: a saved counter per ad-relevant event and the forced active-players segment
/// flag, both kept in PlayerPrefs.
/// </summary>
public static class AppodealRuler
{
    public enum Rule
    {
        EnterLobby,
        BackToLobby,
        AfterIAP,
        BankClose,
        BigWin,
        BuyShowReset,
        CloseBankPopup
    }

    public const string FORCE_SEGMETT_KEY = "FORCE_ACTIVE_PLAYERS_SEGMENT";
    const string RULE_COUNTER_KEY = "APPODEAL_RULE_";

    /// <summary>
    /// Called once when ads start: creates the missing counters and logs the current rules.
    /// </summary>
    public static void SetRulles()
    {
        string rules = "";
        foreach (Rule rule in Enum.GetValues(typeof(Rule)))
        {
            if (!PlayerPrefs.HasKey(RULE_COUNTER_KEY + rule))
                PlayerPrefs.SetInt(RULE_COUNTER_KEY + rule, 0);
            rules += rule + "=" + PlayerPrefs.GetInt(RULE_COUNTER_KEY + rule) + " ";
        }
        Debug.Log("AppodealRuler::SetRulles: " + rules + "forcedActive=" + PlayerPrefs.HasKey(FORCE_SEGMETT_KEY));
    }

    public static void UpdateRuleCounter(Rule rule)
    {
        PlayerPrefs.SetInt(RULE_COUNTER_KEY + rule, PlayerPrefs.GetInt(RULE_COUNTER_KEY + rule) + 1);
    }

    /// <summary>
    /// Puts the player in the active-players segment for good.
    /// </summary>
    public static void ForceActivePlayersSegmet()
    {
        PlayerPrefs.SetInt(FORCE_SEGMETT_KEY, 1);
    }
}
