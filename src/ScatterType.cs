/// <summary>
/// Scatter symbol outcomes with explicit values: none is 0, bonus game 1, free spin 2.
/// </summary>
public enum ScatterType
{
    None = 0,
    BonusGame = 1,
    FreeSpin = 2
}
