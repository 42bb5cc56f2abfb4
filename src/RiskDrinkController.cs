/*
 * Runs a bottle-picking gamble with no second round. Each click reads the next prize from
 * _gameChances, adds it to _currentMulti and updates the shown win; the last bottle also takes
 * _secondRoundWinValue. OnCompleteLogicMultiplier runs after the item's show duration, and
 * PlayWinAnimation here only schedules Close three seconds later.
 */
using SlotCore;
using UnityEngine;

public class RiskDrinkController : RiskThimblesBaseController
{
    private DrinkRiskView _riskView;

    public RiskDrinkController() : base()
    {
    }

    public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
    {
        Initialization<DrinkRiskView>(type, NameBaseGame, list);
        _riskView = (DrinkRiskView) _baseRiskView;
    }

    public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
    {
        base.Show(data, closeView);
        _stateBonus = false;
    }

    protected override void ClickThimble(ThimbleItem item)
    {
        // Touches go off before the logic, so repeated taps during a reveal are ignored.
        if (!ItemsTouchesEnabled) return;
      
        ItemsTouchesEnabled = false;
        LogicMultiplier(item);
        // Called after LogicMultiplier, so the shown sum includes this pick.
        _riskView.SetWinPrize(_currentCoin * _currentMulti, null);
    }

    protected override void LogicMultiplier(ThimbleItem item)
    {
        int tempMulty = _gameChances[_currentItem].Prize;
        // There is no round 2, so the last bottle shows what would be left for it.
        if (_currentItem == _itemsCount - 1)
        {
            tempMulty += _secondRoundWinValue;
            _secondRoundWinValue = 0;
        }
        _currentMulti += tempMulty;
        ShowWinOrLoose(item, tempMulty);
   }

    protected override void PlayWinAnimation()
    {
        _transitionTimer = UTimer.SetTimeout(Close, 3f);
    }

    protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
    {
        base.ShowWinOrLoose(item, tempMulty);

        DrinkBoxItem drinkItem = (DrinkBoxItem)item;
        drinkItem.ShowPrize(tempMulty);

        if (drinkItem == null) { return; }

        drinkItem.SecondChance = _stateBonus;

        if (tempMulty == 0)
        {
            drinkItem.ShowLoose();
        }
        else
        {
            drinkItem.ShowWin();
        }

        // The next step waits for the bottle's own show duration before the base logic continues.
        _transitionTimer = UTimer.SetTimeout(() =>
        {
            OnCompleteLogicMultiplier(item);
        }, drinkItem.PersonageShowDuration);
    }
}
