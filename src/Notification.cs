/// <summary>
/// Kinds of scheduled notifications, such as hourly bonuses, bonus games and timed offers.
/// </summary>
public enum Notification
{
    HourBonus,
    BonusSlotGame,
    BonusSafeGame,
    Offer48,
    Offer24,
    Offer1,
    ShakeAndWin,
}
