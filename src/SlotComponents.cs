/// <summary>
/// Groups the slot's credits, wins, computation and lines components into a single value.
/// </summary>
public struct SlotComponents {
    public SlotCredits credits;
    public SlotWins wins;
    public SlotCompute compute;
    public SlotLines lines;
}
