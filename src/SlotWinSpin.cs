/// <summary>
/// A spin's total winnings together with an adjusted total.
/// </summary>
public struct SlotWinSpin {
    public int totalWon;
    public int totalWonAdjusted;
}
