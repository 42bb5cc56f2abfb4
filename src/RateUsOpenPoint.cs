/// <summary>
/// Places in the game where a rate-us prompt can be opened; None is the default.
/// </summary>
public enum RateUsOpenPoint
{
    None,
    Lobby,
    BigWin,
    OpenSlotOnLvlvUp,
    BonusGameComplete,
    SafeGameJackpot,
}
