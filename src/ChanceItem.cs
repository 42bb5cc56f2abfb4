/// <summary>
/// A prize with its weight in a weighted random pick.
/// </summary>
public class ChanceItem<T>
{
    public int Chance;
    public T Prize;

    public ChanceItem(int chance, T prize)
    {
        Chance = chance;
        Prize = prize;
    }
}
