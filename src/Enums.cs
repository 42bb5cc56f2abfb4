/// <summary>
/// Three game-wide enums: win type, the screen state the game is in, and sound identifiers. Each
/// numbers its members implicitly from zero, so a default or uninitialized value is the first
/// member.
/// </summary>
public enum TypeWin
{
    BASE,
    BonusSpin,
    BonusGame
}

/// <summary>
/// An unset StateGame reads as NoInternet, because it is member 0.
/// </summary>
public enum StateGame
{
    NoInternet,
    Lobby,
    Slots
}

/// <summary>
/// NONE is 0 and the default. Since numbering is implicit, inserting a member anywhere but the end
/// shifts every later value, so any stored integer would then name a different sound.
/// </summary>
public enum SoundEnums
{
    NONE,
    WIN,
    GET_MONEY,
    MAXBET,
    SHOP,
    BET,
    LINE1,
    LINE3,
    LINE5,
    LINE7,
    LINE9,
    AUTOSPIN,
    BARABAN,
    SPIN,
    STOPREEL,
    MAIN_SOUND,
    LOBBY_ARROW,
    LOBBY_ICON,
    LOBBY_DB,
    LOBBY_SAFE,
    LOBBY_BONUS,
    BTN_BUY,
    BTN_SETTINGS,
    BTN_CLOSE,
    BTN_LOBBY,
    BTN_INFO,
    BTN_SOUND,
    BTN_TAKEMONEY,
    PICK_CARD,
    RISK_WIN,
    UP_LEVEL,
    BTN_MAIN_BUY,
    BIG_WIN,
    FIVE_IN_ROW,
    WIN_LINE_1,
    WIN_LINE_2,
    WIN_LINE_3,
    WIN_LINE_4,
    BONUSGAME_CHUKCHA,
    BONUSGAME_MONKEY,
    BONUSGAME_MONKEY2,
    BONUSGAME_FAIRYLAND,
    BONUSGAME_FRUIT,
    BONUSGAME_GARAGE,
    BONUSGAME_GNOME,
    BONUSGAME_ISLAND,
    BONUSGAME_KEKS,
    BONUSGAME_DRINK,
    BONUSGAME_HAUNTER,
    BONUSGAME_PIRATE,
    BONUSGAME_RESIDENT,
    BONUSGAME_ROCKCLIMBER,
    BONUSGAME_SWEETLIFE,
    WIN_CREDIT,
    CARD_FORWARD,
    BONUS_SAFE_LOCK,
    BONUS_SAFE_DOOR,
    BONUS_SAFE_ROUND_START,
    BONUS_SAFE_INTRO,
    BONUS_AUTOMATE_SPIN,
    BONUS_AUTOMATE_ROTATE,
    BONUS_AUTOMATE_THUD,
    BONUSGAME_ITEM_WIN,
    BONUSGAME_ITEM_LOOSE,
    BONUSGAME_ITEM_SECOND_ROUND,
    BONUS_SAFE_DOOR_OPEN,
    BONUS_SAFE_DOOR_OPEN_2,
}
