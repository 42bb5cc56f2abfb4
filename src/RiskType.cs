public enum RiskType
{
    /// <summary>
    /// WIN is 0, so a default RiskType reads as WIN.
    /// </summary>
    WIN,
    LOSE,
    STANDOFF,
    /// <summary>
    /// The picked card beats the dealer's card.
    /// </summary>
    HIGH,
    LOW
}
