/*
 * Game state contract: current spin, balance changes, game count, and a change-notification event.
 */
using System;

public interface IGame {

    int CurrentSpin { get; set; }

    int GetBalance();
    void AddBalance(int count);
    void AddGameCount(int count);

    event Action eChangeCount;
}
