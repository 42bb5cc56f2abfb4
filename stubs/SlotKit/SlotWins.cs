// Stand-in for the bought slot-machine kit's wins: what one field pays (Slot.refs.wins holds the last spin's).
public class SlotWins
{
    public int totalWon;
    /// <summary>Winning lines, plus one when scatters pay.</summary>
    public int winCount;
    public int lineWon;
    public int scatterWon;
    public int freeSpinScatters;
    public int bonusScatters;
}
