/*
 * Runs a dice-and-barrels risk round. Show plans which prizes will be paid so they add up to at
 * least WinValue, then shuffles that plan. Each click rolls the player's die, steering the value
 * toward a still-full barrel while the collected total is below WinValue, and toward an emptied
 * barrel once it reaches it. A full barrel pays the next planned prize and empties itself. An
 * empty barrel ends the round with the collected total and closes after two seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SlotCore;

public class RiskPirateBarrelsController : RiskThimblesBaseController
{
   private PirateBarrelsRiskView _riskView;

   protected List<ChanceItem<int>> jewelsChanceList = new List<ChanceItem<int>>()
   {
      new ChanceItem<int>(50, 0),
      new ChanceItem<int>(25, 1),
      new ChanceItem<int>(15, 2),
      new ChanceItem<int>(10, 3)
   };

   /// <summary>
   /// Prize tiers. Index i here matches index i in _currentPrizes.
   /// </summary>
   private List<int> prizeValues = new List<int>()
   {
      1,
      3,
      10,
      20
   };

   /// <summary>
   /// How many prizes of each tier have been collected so far.
   /// </summary>
   private List<int> _currentPrizes;
   private int _lastPrizeId;
   /// <summary>
   /// One entry per barrel, true while that barrel still holds a prize.
   /// </summary>
   private List<bool> _barrelsState;
   /// <summary>
   /// The planned prize sequence, consumed one entry per successful click.
   /// </summary>
   private List<int> _prizeRecieved;

   public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
   {
      Initialization<PirateBarrelsRiskView>(type, NameBaseGame, list);
      _riskView = (PirateBarrelsRiskView)_baseRiskView;
   }

   public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
   {
      base.Show(data, closeView);
      _stateBonus = false;

      _riskView.ShowStatsCanvas();
      _riskView.PlayBones();
      _riskView.PlayArrows();
      _riskView.ShowPrizeValues(prizeValues);
      _currentPrizes = new List<int>() { 0, 0, 0, 0 };
      _riskView.ShowCurrentPrizes(_currentPrizes);
      _riskView.ResetBarrels();
      _riskView.ShowCanvas();
      _barrelsState = new List<bool>();
      for (int i = 0; i < _riskView.BarrelsCount; i++)
      {
         _barrelsState.Add(true);
      }
      _prizeRecieved = new List<int>();

      // This greedy split repeatedly takes the largest tier strictly below the remainder, or 1 if
      // none is. WinValue 14 gives 10, then 3, then 1. WinValue 10 gives 3, 3, 3 and 1, because a
      // tier equal to the remainder is never chosen. If WinValue is zero or less, the plan is
      // empty.
      int totalValue = 0;
      while(totalValue < WinValue)
      {
         int restValue = WinValue - totalValue;
         int bestId = 0;
         for (int i=0; i < prizeValues.Count; i++)
         {
            int difference = restValue - prizeValues[i];
            if (difference > 0 && difference < restValue - prizeValues[bestId])
            {
               bestId = i;
            }
         }
         totalValue += prizeValues[bestId];
         _prizeRecieved.Add(prizeValues[bestId]);
      }

      for (int i=0; i < _prizeRecieved.Count; i++)
      {
         int tempVal = _prizeRecieved[i];
         // Random.Range with ints excludes the maximum, so this swaps entry i with a random entry
         // from i to the end, shuffling the plan.
         int tempId = Random.Range(i, _prizeRecieved.Count);
         _prizeRecieved[i] = _prizeRecieved[tempId];
         _prizeRecieved[tempId] = tempVal;
      }

      LogList(_prizeRecieved, "Calculate prize");
      // ClickThimble increments before use, so the first click is step 1 and reads plan entry 0.
      _currentItem = 0;
   }

   protected override void ClickThimble(ThimbleItem item)
   {
      _currentItem++;
      Debug.Log($"ClickThimble. Step: {_currentItem}");
      PirateBoneItem playerBoneItem = (PirateBoneItem)item;
      List<int> alowedSteps = new List<int>();
      // The collected total decides whether this roll aims for a full barrel or an empty one.
      if (GetCurrentPrizeMulti() < WinValue)
      {
         alowedSteps = GetAlowedSteps(true);
         Debug.Log("Try to win");
      }
      else
      {
         alowedSteps = GetAlowedSteps(false);
         Debug.Log("Try to loose");
      }
      LogList(alowedSteps, "AlowedSteps");
      // If no step of 1 to 6 qualifies, a plain random roll is kept.
      int playerStep = Random.Range(1, 7);
      if (alowedSteps.Count > 0)
      {         
         playerStep = alowedSteps[Random.Range(0, alowedSteps.Count)];
      }
      // The other die is random and only shown. It does not affect the outcome.
      int otherStep = Random.Range(1, 7);
      playerBoneItem.ShowBone(playerStep);
      _riskView.PlayBarrels(playerStep, OnPlayBarrelsComplete);
      _riskView.CannonShoot();
      _riskView.HideOtherBone(playerBoneItem, otherStep);
      _riskView.HideArrows();
      _riskView.DisableAllItems();
   }

   private List<int> GetAlowedSteps(bool win)
   {
      List<int> alowedSteps = new List<int>();

      for (int i=1; i < 7; i++)
      {
         // Steps past the last barrel wrap around by one subtraction of the barrel count: with 10
         // barrels, current 8 and step 5, the target is 3.
         int step = _riskView.CurrentBarrelNumber + i;
         if (step >= _barrelsState.Count)
         {
            step -= _barrelsState.Count;
         }
         if (_barrelsState[step] == win)
         {
            alowedSteps.Add(i);
         }
      }

      return alowedSteps;
   }

   private void OnPlayBarrelsComplete(bool succees)
   {
      if(succees)
      {
         // Uses the planned prize for this step. Beyond the end of the plan, it falls back to the
         // smallest tier.
         if (_prizeRecieved.Count > _currentItem - 1)
         {
            _lastPrizeId = prizeValues.IndexOf(_prizeRecieved[_currentItem - 1]);
         }
         else
         {
            _lastPrizeId = prizeValues.IndexOf(prizeValues.Min());
         }
         _riskView.ShowBarrelPrize(_lastPrizeId, OnShowBarrelPrizeComplete);
         // The landed barrel is marked empty, so later rolls treat it as a losing target.
         _barrelsState[_riskView.CurrentBarrelNumber] = false;
         Debug.Log($"Step: {_currentItem}  Prize: {prizeValues[_lastPrizeId]}");
      }
      else
      {
         OnGetEmptyBarrel();
      }
   }

   private void OnGetEmptyBarrel()
   {
      // The final multiplier is rebuilt from the collected counts rather than taken from earlier
      // additions.
      _currentMulti = GetCurrentPrizeMulti();
      _riskView.SetWinPrize(_currentMulti * _currentCoin, null);
      // Zeroing the second-round value leaves no second-round amount after this ending.
      _secondRoundWinValue = 0;
      _transitionTimer = UTimer.SetTimeout(Close, 2f);
   }

   private int GetCurrentPrizeMulti()
   {
      int result = 0;
      for (int i=0; i < _currentPrizes.Count; i++)
      {
         result += _currentPrizes[i] * prizeValues[i];
      }
      Debug.Log($"GetCurrentPrizeMulti: {result}");
      return result;
   }

   private void OnShowBarrelPrizeComplete()
   {
      // The tier count increases only after the prize animation. The dice and arrows are then
      // enabled again for the next click.
      _currentPrizes[_lastPrizeId]++;
      _riskView.ShowCurrentPrizes(_currentPrizes);
      _riskView.EnableAllItems();
      _riskView.PlayBones();
      _riskView.PlayArrows();
   }

   public override void Close()
   {
      // The base close runs first, and then the stats canvas and main canvas are hidden.
      base.Close();
      _riskView.HideStatsCanvas();
      _riskView.HideCanvas();
   }

   protected override void LogicMultiplier(ThimbleItem item)
   {
      int prize = _gameChances[_currentItem].Prize;
      _currentMulti += prize;
   }


}
