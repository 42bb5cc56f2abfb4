/*
 * Jackpot link that reports the current total bet, spends amounts, and fetches the total bet
 * through a callback.
 */
using System;

public interface JackpotCommunication {
    int CurrentTotalBet { get; }
    void Spend(int count);
    void GetTotalBetAsync(Action<int> totalBetCallback);
}
