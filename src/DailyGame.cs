/*
 * Keeps a count of bonus games and a cooldown that gives one game back after a delay. When the
 * pick event arrives and the count is not above zero, the pick time is stored. UpdateTimer then
 * schedules RespawnBonus for the rest of the delay, or calls it at once if the delay has already
 * passed. RespawnBonus adds a game and clears the stored time. AddGameCount cancels any pending
 * respawn when the new count is positive.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class DailyGame : IGame, IDisposable
{
    private IBalance _balance;

    public event System.Action eChangeCount;

    /// <summary>
    /// -1 marks that no cooldown is running, and UpdateTimer then leaves no timer scheduled.
    /// </summary>
    private int _lastTimeBonusSpin = -1;
    private int _bonusSpin = 1;
    private UTimer _bonusTimer;

    public UTimer BonusTimer
    {
        get
        {
            return _bonusTimer;
        }
    }

    public int LastTimeBonusSpin
    {
        get
        {
            return _lastTimeBonusSpin;
        }
        set
        {
            _lastTimeBonusSpin = value;
            // Each set rebuilds the timer, so setting -1 cancels a pending respawn.
            UpdateTimer();
        }
    }

    public int CountBonusSpin
    {
        get
        {
            return _bonusSpin;
        }
        set
        {
            _bonusSpin = value;
            // Each set dispatches the count-change event with the new value.
            GameEvents.Dispatch(_eventChangeCount, value, true);
        }
    }

    private int _currentSpin;

    public int CurrentSpin
    {
        get
        {
            return _currentSpin;
        }
        set
        {
            _currentSpin = value;
        }
    }

    private int _respawnDelay;

    private string _eventPick;
    private string _eventResp;
    private string _eventStart;
    private string _eventChangeCount;

    public DailyGame(IBalance balance, int respawnDelay, string eventPick, string eventResp, string eventStart, string eventChangeCount)
    {
        _balance = balance;
        _respawnDelay = respawnDelay;
        _eventPick = eventPick;
        _eventResp = eventResp;
        _eventStart = eventStart;
        _eventChangeCount = eventChangeCount;

        // Only Dispose removes this listener, so the object keeps reacting to picks until Dispose
        // is called.
        GameEvents.addListener(_eventPick, PickBonusGame);
    }

    ~DailyGame()
    {
        Dispose(false);
    }

    private bool disposed = false;
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                GameEvents.removeListener(_eventPick, PickBonusGame);
            }
        }
        disposed = true;
    }

    public void AddBalance(int count)
    {
        _balance.AddBalance(count);
    }

    public void AddGameCount(int count)
    {
        int countNow = CountBonusSpin + count;

        // A positive count cancels the cooldown. The time is written to the field directly so that
        // UpdateTimer does not run again. Otherwise the timer is rebuilt from the stored pick
        // time.
        if (countNow > 0)
        {
            UTimer.RemoveTimer(_bonusTimer);
            _bonusTimer = null;
            _lastTimeBonusSpin = -1;
        }
        else
        {
            UpdateTimer();
        }

        CountBonusSpin = countNow;

        // This is raised after the GameEvents dispatch made by the CountBonusSpin setter.
        if (eChangeCount != null)
        {
            eChangeCount();
        }
    }

    public int GetBalance()
    {
        // This reports the bonus game count, not the _balance object.
        return CountBonusSpin;
    }

    private void PickBonusGame(object data)
    {
        // The cooldown starts when the last game is taken.
        if (CountBonusSpin > 0)
        {
            return;
        }
        // The setter has already scheduled _bonusTimer by the time it is sent with the start
        // event.
        LastTimeBonusSpin = Globals.GetUnixTime();
        GameEvents.Dispatch(_eventStart, _bonusTimer, true);
    }

    private void UpdateTimer()
    {
        UTimer.RemoveTimer(_bonusTimer);
        if(_lastTimeBonusSpin == -1)
        {
            _bonusTimer = null;
            return;
        }

        if(Globals.GetUnixTime() - _lastTimeBonusSpin < _respawnDelay)
        {
            // Wait only for the rest of the cooldown: with _respawnDelay 3600 and a spin taken 600
            // seconds ago, the spin returns in 3000 seconds.
            _bonusTimer = UTimer.SetTimeout(RespawnBonus, _respawnDelay - (Globals.GetUnixTime() - _lastTimeBonusSpin));
        }
        else
        {
            _bonusTimer = null;
            // The delay has fully passed, so the game is returned immediately.
            RespawnBonus();
        }
    }

    private void RespawnBonus()
    {
        CountBonusSpin++;
        // Through UpdateTimer, this removes the timer that has just fired.
        LastTimeBonusSpin = -1;

        _bonusTimer = null;

        GameEvents.Dispatch(_eventResp, null, true);
    }
}
