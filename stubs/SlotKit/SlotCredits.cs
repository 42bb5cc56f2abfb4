// Stand-in for the bought slot-machine kit's credits: the player's credits and the bet per line.
public class SlotCredits
{
    public int credits;
    public int betPerLine = 1;

    public void depositCredits(int amount)
    {
        credits += amount;
    }
}
