/// <summary>
/// Список ID окон
/// </summary>
public enum Windows
{
    BANK,
    DailyBonus,
    NoInternet,
    BonusTable,
    BonusBank,
    SafeTable,
    SafeInfo,
    Settings,
    RateUs,
    FreeSpin,
    Offer,
    GoToLobby,
    LeaveGame,
    BigWin,
    PurchaseSuccess,
    PurchaseFail,
    AdsNotAvailable,
    ShakeAndWin,
    RewardVideoPurpose,
    TutorialSlotShake,
    RewardVideoBonus,
    LevelUp,

    /// <summary>
    /// The explicit 128 pins Transfuse while members above it run 0 to 21; new ones continue at 22.
    /// </summary>
    Transfuse = 128
}
