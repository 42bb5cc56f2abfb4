/*
 * Runs the safe-and-door risk round. Show labels the first round. A safe click applies protection
 * according to the bonus flag and runs the base prize logic. ShowWinOrLoose shows the prize with
 * an art icon and, on a loss, drops the protection after one second. The second round shows doors
 * with lock and door art and closes three seconds after a win. The protection timer is removed if
 * the view is destroyed before it fires.
 */
using DG.Tweening;
using UnityEngine;

namespace SlotCore
{
    public class RiskSafeController : RiskThimblesBaseController
    {
        private SafeRiskView _riskView;
        /// <summary>
        /// Holds the pending protection-off timer so OnViewDestroy can remove it.
        /// </summary>
        private UTimer _fireHideTimer;

        public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
        {
            Initialization<SafeRiskView>(type, NameBaseGame, list);
            _riskView = (SafeRiskView) _baseRiskView;
            // The subscription lets the controller drop its timer when the view goes away.
            _riskView.OnViewDestroy += OnViewDestroy;
        }

        private void OnViewDestroy()
        {
            // Removes the timer only if one was ever started.
            if(_fireHideTimer != null)
                UTimer.RemoveTimer(_fireHideTimer);
        }

        public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
        {
         base.Show(data, closeView);
         _riskView.ShowRound("Round 1");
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
                if (_boxRisk == _riskView.ThimbleItemsCount - 1)
                    OnLastItemCompleteAnimation();
                else
                {
                    _boxRisk++;
                    _riskView.PlayItemAnimation(_boxRisk,
                        scl => { ShowAnimation(scl); });
                }
            }
        }

        protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
        {
            base.ShowWinOrLoose(item, tempMulty);
            var safeItem = item as SafeRiskItem;
            // For a prize of 0 or below, the safe's protection is turned off after 1 second.
            if (tempMulty <= 0)
            {
               _fireHideTimer = UTimer.SetTimeout(() =>
               {
                  item.SetProtection(false);
               }, 1);
            }

            // A win uses a random icon in the range 0 to _itemsCount - 1. A loss uses the icon at
            // index _itemsCount. With _itemsCount 4, a win picks from 0 to 3 and a loss uses 4.
            safeItem.ShowPrizeRisk(tempMulty, tempMulty != 0? _riskView.ArtIcons[Random.Range(0, _itemsCount)] : _riskView.ArtIcons[_itemsCount]);
        }

      protected override void OnFinalLogicIncome()
      {
         // When the final step begins, every second-round door is disabled so only one pick
         // counts.
         _riskView.DisableAllSeconfRoundItems();
      }

      protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
        {
            DoorItem door = (DoorItem)(item);
            // A losing door uses Locks[1] and Doors[0] and shows an amount of 0.
            door.ShowPrize(false, _riskView.Locks[1], _riskView.Doors[0], 0);
            base.OnFinalLogicLoose(item);
        }

        protected override void OnFinalLogicWin(SecondRoundRiskItem item)
        {
            DoorItem door = (DoorItem) (item);
         GetFinalPrize();
            // A winning door uses Doors[1] and shows coin × _secondRoundWinValue, read after
            // GetFinalPrize has run.
            door.ShowPrize(true, _riskView.Locks[1], _riskView.Doors[1], _currentCoin * _secondRoundWinValue);
            // The base win handling is not called here. The round instead closes after 3 seconds.
            _transitionTimer = UTimer.SetTimeout(Close, 3f);
        }

        protected override void ClickThimble(ThimbleItem item)
        {
            if (!ItemsTouchesEnabled)
                return;
            ItemsTouchesEnabled = false;
            base.ClickThimble(item);

            var sItem = (SafeRiskItem)item;

            // Protection follows the bonus flag: on when a second chance is active, off otherwise.
            if (_stateBonus)
            {
               sItem.SetProtection(true);
            }
            else
            {
               sItem.SetProtection(false);
            }

            sItem.SetPersonageState(true);
            // This controller does not override LogicMultiplier, so the base version runs.
            LogicMultiplier(sItem);
        }
    }
}
