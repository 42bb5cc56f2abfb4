/// <summary>
/// Prize types a safe can hold: coins, a multiplier, or a jackpot.
/// </summary>
public enum SafePrize
{
    COINS,
    MULTIPLIER,
    JACKPOT
}
