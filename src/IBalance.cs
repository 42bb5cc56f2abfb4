/// <summary>
/// Minimal contract for reading a player's integer balance and adding to it.
/// </summary>
public interface IBalance {
    int GetBalance();
    void AddBalance(int count);
}
