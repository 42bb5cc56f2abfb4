using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings and state: the clock, the main config, the lobby page and scenes, the
/// experience table and the shop's product amounts.
/// </summary>
public static class Globals
{
    /// <summary>
    /// Experience needed to finish each level, from level 1; later levels reuse the last value.
    /// </summary>
    public static int[] LevelExp = { 100, 250, 500, 800, 1200, 1700, 2300, 3000, 4000, 5000 };

    public static Config config;

    /// <summary>
    /// Lobby page of the last chosen game, from 1.
    /// </summary>
    public static int CurrentGame = 1;
    public static Scenes CurrentLobby = Scenes.lobby;
    /// <summary>
    /// The bonus scene whose shop sells spins rather than games.
    /// </summary>
    public static Scenes CurrentBonusAutomate = Scenes.BonusGame;

    static Dictionary<string, int> _bankInfo;
    static Dictionary<string, int> _bankOfferInfo;
    static Dictionary<string, int> _gameInfo;
    static Dictionary<string, int> _spinInfo;

    /// <summary>
    /// Product id -> coins of the coin shop.
    /// </summary>
    public static Dictionary<string, int> bankInfo
    {
        get { LoadBankConfig(); return _bankInfo; }
    }

    /// <summary>
    /// Product id -> coins of the time-limited offers.
    /// </summary>
    public static Dictionary<string, int> bankOfferInfo
    {
        get { LoadBankConfig(); return _bankOfferInfo; }
    }

    /// <summary>
    /// Product id -> safe games bought.
    /// </summary>
    public static Dictionary<string, int> gameInfo
    {
        get { LoadBankConfig(); return _gameInfo; }
    }

    /// <summary>
    /// Product id -> bonus slot spins bought.
    /// </summary>
    public static Dictionary<string, int> spinInfo
    {
        get { LoadBankConfig(); return _spinInfo; }
    }

    public static int GetUnixTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static void SetConfig(Config value)
    {
        config = value;
    }

    /// <summary>
    /// Reads the four product tables once; their order is the order of the shop items.
    /// </summary>
    static void LoadBankConfig()
    {
        if (_bankInfo != null)
            return;

        TextAsset resource = (TextAsset)Resources.Load(Paths.CONFIG_BANK);
        JSONObject json = JSONObject.Create(resource.ToString(), -2, false, false);
        _bankOfferInfo = ReadProducts(json["bankOfferInfo"]);
        _gameInfo = ReadProducts(json["gameInfo"]);
        _spinInfo = ReadProducts(json["spinInfo"]);
        _bankInfo = ReadProducts(json["bankInfo"]);
    }

    static Dictionary<string, int> ReadProducts(JSONObject json)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (string key in json.keys)
        {
            result.Add(key, (int)json[key].f);
        }
        return result;
    }
}
