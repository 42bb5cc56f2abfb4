/*
 * Runs a climbing gamble over five ropes and five zones. Show resets the rope list and puts the
 * climber in zone 0. Each click reads the next prize from _gameChances, adds it to _currentMulti
 * and removes the clicked rope from the available list. A zero plays the fall and closes after two
 * seconds. A win moves the climber up one zone and labels the zone below with the pick times the
 * coin. On reaching zone five, the win zone shows _secondRoundWinValue times the coin and then
 * closes.
 */
using System.Collections.Generic;
using SlotCore;

public class RiskClimberController : RiskThimblesBaseController
{
    /// <summary>
    /// Reaching this zone index ends the climb; zones count from 0, so it takes five winning picks.
    /// </summary>
    private const int ZONES_AMOUNT = 5;
    
    private ClimberRiskView _riskView;

    private int _lastMulti;
    private List<int> _availableRopes;
    private int _currentZone;

    public RiskClimberController() : base()
    {
    }

    public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
    {
        Initialization<ClimberRiskView>(type, NameBaseGame, list);
        _riskView = (ClimberRiskView) _baseRiskView;
    }

    public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
    {
        base.Show(data, closeView);
        _stateBonus = false;
        _riskView.ClearPrizeTexts();

        _availableRopes = new List<int>() { 0, 1, 2, 3, 4 };
        _currentZone = 0;
        _riskView.ShowRopes(_availableRopes, -1);
        _riskView.ShowPersonage(_currentZone);
        _riskView.WinZone.Reset();
        _riskView.BlinkArrows(_currentZone);
        _riskView.ActivateTouches(_currentZone);
    }

    protected override void ClickThimble(ThimbleItem item)
    {
        UnityEngine.Debug.Log("WinValue " + WinValue);
        LogicMultiplier(item);

        _availableRopes.Remove(((ClimberRopeItem) item).Index);
        _riskView.ShowRopes(_availableRopes, _currentZone);
        _riskView.HidePersonage(_currentZone);
        _riskView.HideArrows(_currentZone);

        // Touches stay off until a win animation switches them on for the next zone.
        _riskView.DeactivateTouches();
    }

    protected override void LogicMultiplier(ThimbleItem item)
    {
        var ropeItem = (ClimberRopeItem) item;
        // _currentItem advances after each pick, so the picks read the chances in order.
        int tempMulty = _gameChances[_currentItem].Prize;

        _currentItem++;
        _lastMulti = tempMulty;
        _currentMulti += tempMulty;
        _baseRiskView.DisableAllItems();

        if (tempMulty == 0)
        {
            ropeItem.ShowLooseAnimation(OnCompliteLooseAnimation);
            _riskView.MoveLooseZoneUp(ropeItem);
        }
        else
        {
            ropeItem.ShowWinAnimation(OnCompliteWinAnimation);
            _riskView.ShowEvilCaves(_currentZone, ropeItem.Index);
            _riskView.MoveWinZoneUp(ropeItem);
        }
    }

    private void OnCompliteLooseAnimation(ClimberRopeItem item)
    {
        DelayedClose();
    }

    private void OnCompliteWinAnimation(ClimberRopeItem item)
    {
        _currentZone++;

        _riskView.FitPositionToZone(_currentZone, 0.5f);
        _riskView.ShowPersonage(_currentZone);
        _riskView.SetZonePrize(_currentZone - 1, _lastMulti * _currentCoin);
        _riskView.BlinkArrows(_currentZone);
        _riskView.ActivateTouches(_currentZone);

        // After the fifth win _currentZone is 5, and the win zone's callback starts the delayed
        // close.
        if (_currentZone == ZONES_AMOUNT)
            _riskView.WinZone.ShowWin(item.Index, _secondRoundWinValue * _currentCoin, OnCompleteRewarding);
    }
    
    private void OnCompleteRewarding()
    {
        DelayedClose();
    }

    private void DelayedClose()
    {
        _transitionTimer = UTimer.SetTimeout(Close, 2f);
    }
}
