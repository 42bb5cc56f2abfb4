/*
 * Central table of resource locations: const prefab and JSON paths for Resources.Load, Android
 * streaming-asset paths built at startup from Application.dataPath, art file name lists for the
 * risk games, and the map from Scenes to asset bundle names.
 */
using UnityEngine;

public class Paths
{
    public const string TOP_VIEW_IPHONE = "Prefabs/TopViewiPhone";
    public const string TOP_VIEW_IPAD = "Prefabs/TopViewiPad";
    public const string BOT_VIEW_IPHONE = "Prefabs/BotViewiPhone";
    public const string BOT_VIEW_IPAD = "Prefabs/BotViewiPad";

    public const string FIVE_IN_ROW_PREFAB = "Prefabs/FiveInRow";
    public const string BIG_WIN_PREFAB = "Prefabs/BigWinView";
    public const string RISK_GAME_CARD = "Prefabs/RiskGame/RiskPanel";
    public const string RISK_GAME_CARD2 = "Prefabs/RiskGame/RiskCardViewPanel";
    public const string RISK_GAME_SAFE = "Prefabs/RiskGame/SafeRiskGame";

    public const string PathPrefabs = "Prefabs/";

    public const string WEB_VIEW_PREFAB = "WebViewPref";
    public const string UNI_WEB_PREFAB = "UniWebViewObject";

    public const string GAME_COST_PREFAB = "Prefabs/GameMoney";
    public const string GAME_LEVEL_PREFAB = "Prefabs/GameLevel";

    public const string CONFIG_LEVEL = "Json/levelConfig";
    public const string CONFIG_BANK = "Json/bankConfig";
    public const string CONFIG_MATH = "Json/mathConfig";
    /// <summary>
    /// This is only a prefix; JsonLoader appends the language code to form the full resource path.
    /// </summary>
    public const string CONFIG_LOCALIZATION = "Localization/lang_";

    public static string StreamPath = "jar:file://" + Application.dataPath + "!/assets/";
    public static string BASE_ART = "BaseArt/";
    /// <summary>
    /// Static initializers run in text order, so StreamPath and BASE_ART must stay above this line.
    /// If they were moved below, both would still be null here and the result would be just
    /// "back.png".
    /// </summary>
    public static string RISK_BACK_BACK = StreamPath + BASE_ART + "back.png";

    public static string RISK_ART = "RiskGames/";

    public static string CLUBS_CARD = "Clubs";
    public static string DIAMONDS_CARD = "Diamonds";
    public static string HEARTS_CARD = "Hearts";
    public static string PEAKS = "Peaks";

    public static string[] RISK_GAME_ART = new string[] { "back.png", "backCard.png", "btnDealer.png", "btnPick.png" };

    public static string[] RISK_CARD_BASE = new string[] { "2.png", "3.png", "4.png", "5.png", "6.png", "7.png", "8.png", "9.png", "10.png", "A.png" };

    public static string[] RISK_CARD_BONUS = new string[] { "K.png", "Q.png", "joker.png", "J.png" };

    public const string BUNDLE_URL = "http://bundles.example/";
    /// <summary>
    /// Only these four Scenes have bundle names, so indexing with any other key throws
    /// KeyNotFoundException.
    /// </summary>
    public static System.Collections.Generic.Dictionary<Scenes, string> BUNDLE_SCENES = new System.Collections.Generic.Dictionary<Scenes, string>()
    {
        { Scenes.Resident, "residentscenes" },
        { Scenes.CrazyMonkey, "crazymonkey" },
        { Scenes.SafeGame, "safegame" },
        { Scenes.BonusGame, "bonusgame" }
    };

    public const string MATH_CONFIG_URL = "http://203.0.113.10/ss/mc/mc2.json";
}
