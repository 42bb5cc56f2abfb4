/*
 * Each red or black pick wins with a chance that falls as the streak grows. A win doubles the
 * money and re-enables picks after one second; a loss zeroes the money and closes after one
 * second. The card shown is the picked colour on a win and the other colour on a loss, and
 * lastCards keeps every shown colour for the view.
 */
using System.Collections.Generic;
using UnityEngine;
using SlotCore;
using System;

namespace SlotCore
{
    /// <summary>
    /// Red/black card gamble with falling odds per win; the result reports the gain over the stake,
    /// as the card high/low gamble does.
    /// </summary>
    public class RiskCardController : RiskBaseController
    {
        private RiskView _riskView;
        private Action<RiskResponseData> _closeView;
        /// <summary>
        /// Win chances in percent by streak: 66 for the first pick, 40 for the second, and 25 for
        /// the third and every later one.
        /// </summary>
        private int[] chance = { 66,40, 25};
        private int currentMoney;
        private int _totalBet;
        private int currentStreak;
        /// <summary>
        /// Show does not clear it, so shown colours build up across games on this controller.
        /// </summary>
        private List<int> lastCards = new List<int>();
        /// <summary>
        /// Blocks further picks from a click until its one-second timer runs.
        /// </summary>
        private bool click = true;
        private UTimer _startDelayTimer;

        public RiskCardController() : base()
        {
        }

        public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
        {
            base.Initialization(type, NameBaseGame, list);

            _riskView = this.GetView<RiskView>();


            _riskView.Close();
            _riskView.buttonRedCard.OnClick += ClickRed;
            _riskView.buttonBlackCard.OnClick += ClickBlack;
            _riskView.buttonClose.OnClick += Close;
            _riskView.OnViewDestroy += OnViewDestroy;
        }

        /// <summary>
        /// Removes the pending delay timer so its callback does not run after the view is gone.
        /// </summary>
        private void OnViewDestroy()
        {
            UTimer.RemoveTimer(_startDelayTimer);
        }

        public override void DisposeController()
        {
            _riskView.buttonRedCard.OnClick -= ClickRed;
            _riskView.buttonBlackCard.OnClick -= ClickBlack;
            _riskView.buttonClose.OnClick -= Close;
        }

        public override void Show(RiskData data, Action<RiskResponseData> closeView)
        {
            currentStreak = 0;
            currentMoney = data.TotalBet;
            _totalBet = data.TotalBet;
            _closeView = closeView;
            _riskView.Show(data.TotalBet, lastCards);
        }

        private void ClickRed()
        {
            if (!click) return;
            // 1 stands for red and 2 for black in ClickCard and lastCards.
            ClickCard(1);
        }

        private void ClickBlack()
        {
            if (!click) return;
            ClickCard(2);
        }

        public override void Close()
        {
            _riskView.Close();
            RiskResponseData result = new RiskResponseData();
            // The gain: a stake of 50 doubled once gives 50, a loss gives -50.
            result.CountWin = currentMoney - _totalBet;
            result.IsWin = true;
            result.TypeGame = _type;
            _closeView(result);
        }
        private void ClickCard(int card)
        {
            click = false;
            int index = 0;
            bool win = false;
            // An int range excludes 100, so values run from 0 to 99 and a chance of 66 wins 66
            // times in 100.
            int random = UnityEngine.Random.Range(0, 100);
            if (random < GetChance())
            {
                currentStreak++;
                index = card;
                win = true;
            }
            else
            {
                // On a loss the card shown is the other colour.
                index = card == 2 ? 1 : 2;
            }
            lastCards.Add(index);




            if (win)
            {
                currentMoney = currentMoney * 2;

                GameCore.Instance.gSound.PlaySound(SoundEnums.RISK_WIN);
                // The close button is off during the delay, so the game cannot be closed while a
                // result is showing.
                _riskView.buttonClose.activate = false;
                _startDelayTimer = UTimer.SetTimeout(() =>
                {
                    click = true;
                    _riskView.Show(currentMoney, lastCards);
                    _riskView.buttonClose.activate = true;
                }, 1f);
            }
            else
            {
                // A loss zeroes the money, so Close reports the stake as lost.
                currentMoney = 0;
                _riskView.buttonClose.activate = false;
                _startDelayTimer = UTimer.SetTimeout(() =>
                {
                    Close();
                    click = true;
                    _riskView.buttonClose.activate = true;
                }, 1f);
            }
            _riskView.ShowCard(index);
        }

        private int GetChance()
        {
            // With three entries, a streak of 3 or more falls back to the last one, 25.
            if (currentStreak + 1 > chance.Length)
                return chance[chance.Length - 1];

            return chance[currentStreak];
        }
    }
}
