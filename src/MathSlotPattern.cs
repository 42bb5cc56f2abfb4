/// <summary>
/// One payout pattern of the math config: how many spins it lasts, the share of the stake returned
/// as ordinary wins (Conversion, in percent), the cap of one ordinary win per line bet (Variance)
/// and the events placed on its spins.
/// </summary>
public class MathSlotPattern
{
    public int SpinAmount;
    public float Conversion;
    public float Variance;
    public float RiskChance;
    public MathSlotEvent[] Events;
}
