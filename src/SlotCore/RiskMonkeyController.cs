/*
 * Runs the rope-and-monkey risk round. Show activates the main personage and gives it the current
 * second-chance flag. A rope click hides the rope, shows the personage and adds the next chance
 * prize to the multiplier. The outcome drops a random losing item or the win item, and the step
 * completes only when that fall animation calls back. Before the result pose shows, every item's
 * personage is hidden, so only the clicked item shows one. ShowAnimation counts coins across the
 * items in turn.
 */
using DG.Tweening;
using UnityEngine;

namespace SlotCore
{
   public class RiskMonkeyController : RiskThimblesBaseController
   {
      private MonkeyRiskView _riskView;

      public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
      {
         Initialization<MonkeyRiskView>(type, NameBaseGame, list);
         _riskView = (MonkeyRiskView) _baseRiskView;
      }

      public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
      {
         base.Show(data, closeView);
         
         _riskView.gamePersonage.SetState(true);

         // _stateBonus is not reset in this Show. Its current value is copied to the main
         // personage before the face appears.
         _riskView.gamePersonage.SecondChance = _stateBonus;
         _riskView.gamePersonage.ShowFace();
         
      }

      protected override void ClickThimble(ThimbleItem item)
      {
         if (!ItemsTouchesEnabled)
            return;
         ItemsTouchesEnabled = false;
         base.ClickThimble(item);
         RopeItem ropeItem = (RopeItem) item;
         // The rope is hidden first, then the personage is set up and the prize logic runs.
         ropeItem.HideRope();
         ropeItem.SecondChance = _stateBonus;
         ropeItem.ShowPersonageFace();

         ropeItem.SetPersonageState(true);
         LogicMultiplier(ropeItem);
      }

      protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
      {
         if (!ItemsTouchesEnabled)
            return;
         ItemsTouchesEnabled = false;
         base.ClickSecondRoundThimble(item);
      }

      protected override void ShowAnimation(int scale)
      {
         if (scale > 0)
         {
            _currentMoney += _currentCoin;
            _riskView.SetWinPrize(_currentMoney.ToString());
         }
         else
         {
            // At the last index the chain ends through OnLastItemCompleteAnimation. Otherwise
            // _boxRisk advances and this method runs again as the next item's callback.
            if (_boxRisk == _riskView.ThimbleItemsCount - 1)
               OnLastItemCompleteAnimation();
            else
            {
               _boxRisk++;
               _riskView.PlayItemAnimation(_boxRisk,
                  (int scl) => { ShowAnimation(scl); });
            }
         }
      }

      protected override void LogicMultiplier(ThimbleItem item)
      {
         int prize = _gameChances[_currentItem].Prize;
         _currentMulti += prize;
         ShowWinOrLoose(item, prize);
      }

      protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
      {
         base.ShowWinOrLoose(item, tempMulty);
         var monkeyItem = item as RopeItem;

         // The prize value is shown before the fall animation, for wins and losses alike.
         monkeyItem.ShowPrize(tempMulty);

         monkeyItem.SecondChance = _stateBonus;
         // A prize of 0 drops a random losing item. Any other prize drops the win item, and each
         // fall has its own callback.
         if (tempMulty == 0)
            monkeyItem.FallRandomLooseItem(OnFlyItemAnimationCompleteLoose);
         else
            monkeyItem.FallWinItem(OnFlyItemAnimationCompleteWin);
      }

      private void OnFlyItemAnimationCompleteLoose(ThimbleItem item)
      {
         // All item personages are hidden first, so only this rope's loss pose stays visible.
         _riskView.HideAllItemPersonages();
         RopeItem ropeItem = (RopeItem) (item);
         ropeItem.ShowLoosePersonage();
         // Completing here makes the round wait for the fall animation before continuing.
         OnCompleteLogicMultiplier(ropeItem);
      }

      private void OnFlyItemAnimationCompleteWin(ThimbleItem item)
      {
         _riskView.HideAllItemPersonages();
         RopeItem ropeItem = (RopeItem) (item);
         ropeItem.ShowWinPersonage();
         OnCompleteLogicMultiplier(ropeItem);
      }

      protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
      {
         item.ShowPrize(false, 0);
         base.OnFinalLogicLoose(item);
      }

      protected override void OnFinalLogicWin(SecondRoundRiskItem item)
      {
         GetFinalPrize();
         item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
         base.OnFinalLogicWin(item);
      }
   }
}
