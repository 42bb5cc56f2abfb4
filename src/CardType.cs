/// <summary>
/// Card suits for card-based games, with NONE as the first and default member.
/// </summary>
public enum CardType
{
    NONE,
    Clubs,
    Diamonds,
    Hearts,
    Peaks,
}
