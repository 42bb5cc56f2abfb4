/*
 * Runs a slot-and-roulette bonus game that repeats rounds until attempts run out. Each round draws
 * three different fruits for the slot lines by weight and one fruit for the roulette. Once the
 * running win passes WinValue times the bet, the roulette draw becomes BlackScreen. A roulette
 * fruit that matches a line pays that fruit's multiplier times the bet, and only a BlackScreen
 * round costs an attempt. Rounds chain through view callbacks and timers: PlayRound,
 * OnShowSlotPrize, OnRoundComplete, RoundWinAnimation and back to PlayRound. Close reports the
 * total won.
 */
using SlotCore;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a cocktail id with its multiplier; _itemsMulti uses it to price a matched fruit.
/// </summary>
[System.Serializable]
public struct ItemMultiplier 
{
    public int id;
    public int multi;

    public ItemMultiplier(int ID, int Multi)
    {
        id = ID;
        multi = Multi;
    }
}

public class RiskFruitCocktailController : RiskBaseController
{
    /// <summary>
    /// Multipliers are applied to the bet: a Gum match on a bet of 100 pays 1000.
    /// </summary>
    private List<ItemMultiplier> _itemsMulti = new List<ItemMultiplier>()
    {
        new ItemMultiplier((int) CocktailId.Apple, 2),
        new ItemMultiplier((int) CocktailId.Pineapple, 5),
        new ItemMultiplier((int) CocktailId.Gum, 10),
        new ItemMultiplier((int) CocktailId.Banana, 20),
        new ItemMultiplier((int) CocktailId.Lemon, 50),
        new ItemMultiplier((int) CocktailId.Watermelon, 70),
        new ItemMultiplier((int) CocktailId.Poker, 100),
    };

    private List<ChanceItem<int>> _slotPrizeList = new List<ChanceItem<int>>()
    {
        new ChanceItem<int>(23, (int) CocktailId.Apple),
        new ChanceItem<int>(23, (int) CocktailId.Pineapple),
        new ChanceItem<int>(22, (int) CocktailId.Gum),
        new ChanceItem<int>(22, (int) CocktailId.Banana),
        new ChanceItem<int>(5, (int) CocktailId.Lemon),
        new ChanceItem<int>(3, (int) CocktailId.Watermelon),
        new ChanceItem<int>(2, (int) CocktailId.Poker),
    };

    /// <summary>
    /// The first entry has weight 0 and prize 0; the rest repeat the slot weights.
    /// </summary>
    private List<ChanceItem<int>> _roulettePrizeList = new List<ChanceItem<int>>()
    {
        new ChanceItem<int>(0, 0),
        new ChanceItem<int>(23, (int) CocktailId.Apple),
        new ChanceItem<int>(23, (int) CocktailId.Pineapple),
        new ChanceItem<int>(22, (int) CocktailId.Gum),
        new ChanceItem<int>(22, (int) CocktailId.Banana),
        new ChanceItem<int>(5, (int) CocktailId.Lemon),
        new ChanceItem<int>(3, (int) CocktailId.Watermelon),
        new ChanceItem<int>(2, (int) CocktailId.Poker),
    };

    private FruitCocktailRiskView _riskView;
    private System.Action<RiskResponseData> _closeView;

    private List<int> _slotPrizes;
    private int _rouletPrize;
    private int _attemptsAmount;
    private int _currentWin;
    private int _currentCoin;
    private int _currentMulti;
    private int _currentMoney;

    private RiskData _data;

    // Current round result
    private RoundResult _currentRoundResult;
    private UTimer _transitionTimer;

    public RiskFruitCocktailController() : base()
    {
    }
    
    public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
    {
        _data = data;
        _currentWin = 0;
        _closeView = closeView;

        _riskView = GetView<FruitCocktailRiskView>();
        _riskView.StartGame();

        var credits = GameCore.Instance.User.Coins;
        _riskView.SetCredits(credits.ToString());
        _riskView.SetBet(data.TotalBet.ToString());
        _currentCoin = data.TotalBet;
        _riskView.SetWinPrize("0");

        _riskView.OnViewDestroy += OnViewDestroy;
        // Attempts are spent only on rounds that end on BlackScreen.
        _attemptsAmount = data.Matches - 2;

        PlayRound();
    }

    private void OnViewDestroy()
    {
        // Drops any pending round timer so its callback does not fire after the view is gone.
        UTimer.RemoveTimer(_transitionTimer);
    }

    private void PlayRound()
    {
        _riskView.RotateSlot();
        _riskView.PlayRoulette();

        _slotPrizes = new List<int>();
        // The list is rebuilt first so earlier rounds do not count, and each draw avoids the lines
        // already drawn, so the three lines hold different fruits.
        _slotPrizes.Add(GetFruitPrizeID(_slotPrizeList, true));
        _slotPrizes.Add(GetFruitPrizeID(_slotPrizeList, true));
        _slotPrizes.Add(GetFruitPrizeID(_slotPrizeList, true));           

        // Once the running win exceeds WinValue scaled by the bet, the roulette is forced to
        // BlackScreen; with WinValue 20 and a bet of 50 that is any total above 1000.
        if (_currentWin > WinValue * _currentCoin) {
            _rouletPrize = (int)CocktailId.BlackScreen;
        }
        else
        {
            _rouletPrize = GetFruitPrizeID(_roulettePrizeList);
        }
        Debug.LogFormat("PlayRound. Slot prizes: {0} {1} {2}. Roulette: {3}", _slotPrizes[0], _slotPrizes[1], _slotPrizes[2], _rouletPrize);
        _riskView.StopSlot(_slotPrizes, OnShowSlotPrize);
        _riskView.SetAttempts(_attemptsAmount.ToString());
    }

    private void OnShowSlotPrize()
    {
        _riskView.ShowRoulettePrize(_rouletPrize, OnRoundComplete);
    }

    private void OnRoundComplete()
    {
        _currentRoundResult = new RoundResult()
        {
            lineIndex = -1,
            prize = 0,
            isWin = false
        };

        // Only BlackScreen counts as a lost round; a fruit that matches no line still counts as a
        // win, with prize 0.
        _currentRoundResult.isWin = _rouletPrize != (int)CocktailId.BlackScreen;

        // Example: lines Apple, Gum, Banana and roulette Gum give lineIndex 1 and a prize of 10
        // times the bet.
        for (int i = 0; i < _slotPrizes.Count; ++i)
        {
            if (_slotPrizes[i] == _rouletPrize)
            {
                _currentRoundResult.lineIndex = i;

                int multi = -1;
                for (int j = 0; j < _itemsMulti.Count; j++)
                {
                    var itemMulti = _itemsMulti[j];
                    if (itemMulti.id == _rouletPrize)
                    {
                        multi = itemMulti.multi;
                    }
                }

                if (multi != -1)
                {
                    _currentRoundResult.prize = multi * _currentCoin;
                }
            }
        }

        if (!_currentRoundResult.isWin)
            _attemptsAmount--;

        // At zero attempts the game closes after two seconds; otherwise the round text shows and
        // RoundWinAnimation follows three seconds later.
        if (_attemptsAmount <= 0)
        {
            _transitionTimer = UTimer.SetTimeout(Close, 2f);
        }
        else
        {            
            Debug.LogFormat("Round complete. Line {0}. Prize {1}", _currentRoundResult.lineIndex, _currentRoundResult.prize);

            _riskView.SetAttempts(_attemptsAmount.ToString());
            _riskView.SetSlotWinText(_currentRoundResult.lineIndex, _currentRoundResult.prize.ToString());
            _transitionTimer = UTimer.SetTimeout(RoundWinAnimation, 3f);
        }
    }

    private void RoundWinAnimation()
    {
        // The view gets the total from before this round; the total is raised right after, and the
        // animation's callback starts the next round.
        _riskView.PlayWinTextAnimation(_currentRoundResult.lineIndex, _currentRoundResult.prize, _currentWin, PlayRound);
        _currentWin += _currentRoundResult.prize;
    }

    private int GetFruitPrizeID(List<ChanceItem<int>> chances, bool unique = false)
    {
        // GetPrize returns an index into chances, which is read back here as a fruit id.
        int id = chances[GetPrize(chances)].Prize;

        if (!unique)
            return id;

        // Redraws until the id is not among the slot lines already drawn.
        while(true)
        {
            bool exists = false;
            for (int i = 0; i < _slotPrizes.Count; ++i)
            {
                if (id == _slotPrizes[i])                    
                    exists = true;
            }

            if (!exists)
                break;

            id = chances[GetPrize(chances)].Prize;
        }

        return id;
    }

    /// <summary>
    /// Reports the accumulated win with IsBonusGame set, and sets SecondRoundWin only when that win
    /// is above zero.
    /// </summary>
    public override void Close()
    {
        var result = new RiskResponseData();
        result.CountWin = _currentWin;
        result.IsWin = true;
        result.TypeGame = _type;
        result.IsBonusGame = true;
        result.SecondRoundWin = (_currentWin > 0);
        _closeView(result);
        // The view is moved to local position 1000, 1000, 1000 before the controller is disposed.
        _riskView.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
        DisposeController();
    }
}
