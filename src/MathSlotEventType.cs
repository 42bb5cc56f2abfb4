/// <summary>
/// Slot math events: big win, bonus game, or free spin.
/// </summary>
public enum MathSlotEventType
{
    BIGWIN,
    BONUSGAME,
    FREESPIN
}
