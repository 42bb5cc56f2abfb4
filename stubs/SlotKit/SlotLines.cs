// Stand-in for the bought slot-machine kit's pay lines: how many of the slot's lines are played.
public class SlotLines
{
    public int linesPlayed = 9;
}
