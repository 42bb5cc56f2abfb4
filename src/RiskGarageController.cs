/*
 * Runs the garage-themed risk round on top of the shared thimble controller. Show clears the bonus
 * flag, starts the box counter and empties the prize blocks. A box click adds the next chance
 * prize to the multiplier, shows coin times multiplier and stops the counter. ShowWinOrLoose then
 * opens the box and, on a win, fills the next prize block.
 */
using System;
using SlotCore;

public class RiskGarageController : RiskThimblesBaseController
{
   private GarageRiskView _riskView;

   public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
   {
      Initialization<GarageRiskView>(type, NameBaseGame, list);
      // Keeps a typed copy of the base view so the garage-only calls below need no cast.
      _riskView = (GarageRiskView)_baseRiskView;
   }

   public override void Show(RiskData data, Action<RiskResponseData> closeView)
   {
      base.Show(data, closeView);
      _stateBonus = false;

      _riskView.PlayBoxNumbers();
      _riskView.ClearPrizeBlocks();
   }

   protected override void ClickThimble(ThimbleItem item)
   {
      if (!ItemsTouchesEnabled)
         return;
      // Touches stay off from here, so a second tap cannot resolve another box while this one
      // animates.
      ItemsTouchesEnabled = false;

      LogicMultiplier(item);

      // Read after LogicMultiplier has added the prize, so it shows the running total: coin 5 and
      // multiplier 3 show 15.
      _riskView.SetCurrentPrizeWin((_currentCoin*_currentMulti).ToString());
      _riskView.StopPlayBoxNumbers();
   }


   protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
   {
      if (!ItemsTouchesEnabled)
         return;
      ItemsTouchesEnabled = false;

      base.ClickSecondRoundThimble(item);
   }

   protected override void LogicMultiplier(ThimbleItem item)
   {
      int prize = _gameChances[_currentItem].Prize;
      _currentMulti += prize;

      ShowWinOrLoose(item, prize);
   }

   protected override void PlayWinAnimation()
   {
      _riskView.PlayWinTextAnimation(_currentCoin*_currentMulti, 0,
         new Action(OnLastItemCompleteAnimation));
   }

   protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
   {
      base.ShowWinOrLoose(item, tempMulty);

      GarageBoxItem boxItem = (GarageBoxItem)item;

      if (boxItem == null)
         return;

      boxItem.SecondChance = _stateBonus;

      if (tempMulty == 0)
      {
         boxItem.ShowLoose();
      }
      else
      {
         boxItem.ShowWin(()=>
         {
            boxItem.ShowPrize(tempMulty);
         });
         // Each win lights the block at _boxRisk and then advances it, so blocks fill in order 0,
         // 1, 2 and so on.
         _riskView.PlayPrizeBlock(_boxRisk);
         _boxRisk++;
      }
      // Called at once for both outcomes, without waiting for the box animation to finish.
      OnCompleteLogicMultiplier(item);
   }

   protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
   {
      item.ShowPrize(false, 0);
      base.OnFinalLogicLoose(item);
   }

   protected override void OnFinalLogicWin(SecondRoundRiskItem item)
   {
      // GetFinalPrize runs before coin × _secondRoundWinValue is read. For example, coin 5 and
      // value 4 show 20.
      GetFinalPrize();
      item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
      base.OnFinalLogicWin(item);
   }
}
