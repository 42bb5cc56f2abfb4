/// <summary>
/// A scheduled big win, bonus game or free spin of a pattern. A class, so the pattern's Events array
/// finds each event by reference.
/// </summary>
public class MathSlotEvent
{
    public MathSlotEventType Type;
    public int Amount;
}
