/*
 * Runs a hole-picking gamble whose outcome is fixed in advance. Show splits WinValue into a
 * shuffled list of multipliers taken from 2, 5, 10 and 15, then copies that list into
 * _gameChances. Each pick in LogicMultiplier reveals the entry at _currentItem, adds it to
 * _currentMulti and shows it on the hole. A zero, which is what lies past the end of the list,
 * closes the game after a delay. ClickSecondRoundThimble sets the round-two payout to what the
 * first round left of WinValue, and the final win shows that payout times the coin.
 */
using System.Collections.Generic;
using SlotCore;
using UnityEngine;


public class RiskChukchaController : RiskThimblesBaseController
{
    private ChukchaRiskView _riskView;

    /// <summary>
    /// Every prize has weight 20. Show sends these values to the view in list order, and
    /// LogicMultiplier looks a revealed value up here to find which prize to highlight.
    /// </summary>
    protected List<ChanceItem<int>> multiPrizeList = new List<ChanceItem<int>>
    {
        new ChanceItem<int>(20,2),
        new ChanceItem<int>(20,5),
        new ChanceItem<int>(20,10),
        new ChanceItem<int>(20,15)
    };
    private List<int> prizeValues = new List<int> { 2, 5, 10, 15 };
    /// <summary>
    /// The planned sequence of hole values, rebuilt on each Show; LogicMultiplier indexes it with
    /// _currentItem.
    /// </summary>
    private List<int> _prizeRecieved;

    public RiskChukchaController() : base()
    {
    }

    public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
    {
        Initialization<ChukchaRiskView>(type, NameBaseGame, list);
        _riskView = (ChukchaRiskView) _baseRiskView;
    }

    public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
    {
        _riskView.ShowCanvas();
        base.Show(data, closeView);

        _riskView.gamePersonage.SetState(true);

        int[] prizes = new int[4];
        for (int i = 0; i < multiPrizeList.Count; i++)
        {
            var prizeChance = multiPrizeList[i];
            prizes[i] = prizeChance.Prize;
        }
        _riskView.SetPrizes(prizes);

        _stateBonus = false;

        
        _prizeRecieved = new List<int>();
        // Greedy split: each pass takes the largest value that still leaves a positive remainder,
        // and 2 when none does. For WinValue 22 it takes 15 (7 left), then 5 (2 left), then 2,
        // giving 15, 5, 2. An exact fit is never taken, so WinValue 5 gives 2, 2, 2, which sums to
        // 6. WinValue 0 or less gives an empty list.
        for (int i = 0; i < WinValue;)
        {
            int remainder = WinValue - i;
            int index = 0;
            for (int j = 0; j < prizeValues.Count; j++)
            {
                int nextRemainder = remainder - prizeValues[j];
                if (nextRemainder > 0 && (nextRemainder <  remainder - prizeValues[index]))
                {
                    index = j;
                }
            }
            i += prizeValues[index];
            _prizeRecieved.Add(prizeValues[index]);
        }

        // Randomize
        for (int i = 0; i < _prizeRecieved.Count; i++)
        {
            var prize = _prizeRecieved[i];
            // Random.Range with ints excludes its upper bound, so each slot swaps with itself or a
            // later entry, which is a Fisher–Yates shuffle.
            var rand = UnityEngine.Random.Range(i, _prizeRecieved.Count);
            _prizeRecieved[i] = _prizeRecieved[rand];
            _prizeRecieved[rand] = prize;
        }
        LogList(_prizeRecieved, "Calculate prize");
        // The holes go on and pay as they show: the plan is the split, and round 2 comes from the picks.
        for (int i = 0; i < _gameChances.Count; i++)
            _gameChances[i] = new ChanceItem<int>(0, i < _prizeRecieved.Count ? _prizeRecieved[i] : 0);
        _secondRoundWinValue = 0;
    }

    protected override void ClickThimble(ThimbleItem item)
    {
        // Touches are switched off before the base call, so a second tap during the reveal is
        // ignored.
        if (!ItemsTouchesEnabled) return;
        ItemsTouchesEnabled = false;
        base.ClickThimble(item);

        var chukchaItem = (ChukchaHoleItem)item;
        chukchaItem.SecondChance = _stateBonus;
        
        LogicMultiplier(chukchaItem);
    }

    protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
    {
        if (!ItemsTouchesEnabled) return;
        
        // The second round pays what the first round left of WinValue (nothing when the split overshot it).
        _secondRoundWinValue = Mathf.Max(0, WinValue - _currentMulti);

        ItemsTouchesEnabled = false;
        base.ClickSecondRoundThimble(item);
        _riskView.ShowColumnEyes();
    }

    protected override void LogicMultiplier(ThimbleItem item)
    {
        // Past the end of the plan the value is 0, which ShowWinOrLoose treats as a loss.
        int tempMulty = _currentItem >= _prizeRecieved.Count ? 0 : _prizeRecieved[_currentItem];

        // Stays -1 when the value is not in multiPrizeList, as happens for 0.
        var index = -1;
        for (int i = 0; i < multiPrizeList.Count; i++)
        {
            var chance = multiPrizeList[i];
            if (tempMulty == chance.Prize)
            {
                index = i;
                break;
            }
        }

        if (tempMulty > 0)
        {
            _riskView.HighlightPrizeItem(index);
        }
        _currentMulti += tempMulty;
        ShowWinOrLoose(item, tempMulty, index);
   }

    /// <summary>
    /// Chains through the items: while scale is not positive, each finished animation plays the
    /// next one with this method as its callback, until the last index ends the round.
    /// </summary>
    protected override void ShowAnimation(int scale)
    {
        if (scale > 0)
        {
            _currentMoney += _currentCoin;
        }
        else if (_boxRisk == (_riskView.ThimbleItemsCount - 1))
        {
            OnLastItemCompleteAnimation();
        }
        else
        {
            _boxRisk++;
            _riskView.PlayItemAnimation(_boxRisk, ShowAnimation);
        }
    }

    /// <summary>
    /// The shown win is the coin times the total multiplier, for example 10 × 22 = 220.
    /// </summary>
    protected override void OnLastItemCompleteAnimation()
    {
        // After an empty hole the delayed close ends the game; only a full round goes on to round 2.
        _riskView.SetWinPrize(_currentCoin * _currentMulti, _superGame ? base.OnLastItemCompleteAnimation : (System.Action)null);
    }

    protected void ShowWinOrLoose(ThimbleItem item, int tempMulty, int prizeIndex)
    {
        ChukchaHoleItem chukchaItem = item as ChukchaHoleItem;
        chukchaItem.ShowPrize(tempMulty, prizeIndex);

        if (chukchaItem == null) { return; }

        chukchaItem.SecondChance = _stateBonus;

        // A zero ends the game after the delay; OnCompleteLogicMultiplier still runs for both
        // outcomes.
        if (tempMulty == 0)
        {
            chukchaItem.ShowLoose();
            DelayedClose();
        }
        else
        {
            chukchaItem.ShowWin();
        }

        OnCompleteLogicMultiplier(item);
    }

    protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
    {
        item.ShowPrize(false, 0);
        DelayedClose();
    }
    
    protected override void OnFinalLogicWin(SecondRoundRiskItem item)
    {

        GetFinalPrize();
        item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
        DelayedClose();
    }
    
    private void DelayedClose()
    {
        UTimer.SetTimeout(Close, 4f);
    }

    /// <summary>
    /// Hands the fixed prize list to the base controller.
    /// </summary>
    protected override List<ChanceItem<int>> MultiPrizeList => multiPrizeList;

    public override void Close()
    {
        base.Close();
        _riskView.HideRounds();
        _riskView.HideCanvas();
    }
}
