/// <summary>
/// One level of the level config: the reward for reaching it, the bets allowed (the last is the
/// highest) and the game it unlocks (Scenes.None for none).
/// </summary>
public class LevelInfo
{
    public int Level;
    public int Coins;
    public int[] BetList;
    public Scenes GameName;
}
