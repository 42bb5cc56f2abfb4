/*
 * Runs a high/low card gamble. Each deal draws five distinct ranks and takes the second highest as
 * the main card, so a random pick from the other four beats it only when it is the top card. When
 * the view closes the cards, a HIGH result doubles the money and deals again. A LOW result either
 * offers a reward video, which on success grants another deal, or ends the game with nothing.
 * Close reports the gain over the stake, removes the game-event listeners and dispatches a
 * tracking event with the steps taken.
 */
using System.Collections.Generic;
using UnityEngine;
using SlotCore;
using System;
using UnityEngine.SceneManagement;

namespace SlotCore
{
    public class RiskCard2Controller : RiskBaseController
    {
        private RiskCard2View _riskView;
        private Action<RiskResponseData> _closeView;

        /// <summary>
        /// Position in the highest-first hand of the main card, by round; every entry is 1, so the
        /// main card is always the second highest.
        /// </summary>
        private int[] cardPositionsByRound = { 1,1,1 };
        private int standOffChance = 10;
        private int currentMoney;
        private int currentStreak;
        private int mainCardIndex;
        private int pickCardIndex;
        private List<int> anotherCard;
        private List<int> listCards = new List<int>();
        private bool click = true;
        private RiskType type;
        private int _totalBet;
        private string _slotName;
        private RiskData _data;
        private int _addedAttempts;
        /// <summary>
        /// Set by Loose; Show does not clear it, so after one loss this controller skips the video
        /// offer on later losses.
        /// </summary>
        private bool _rewardVideoRejected;

        /// <summary>
        /// Seconds between reward-video offers: 86400, one day.
        /// </summary>
        private const int REWARD_VIDEO_PURPOSE_INTERVAL = 86400;

        public RiskCard2Controller() : base()
        {
        }

        public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
        {
            base.Initialization(type, NameBaseGame, list);

            _riskView = GetView<RiskCard2View>();

            _riskView.LoadResources(NameBaseGame);
            _riskView.Close();
            _riskView.eCloseCard += CloseCards;
            _riskView.eOpensCard += ShowAllCard;
            _riskView.buttonClose.OnClick += Close;

            _slotName = SceneManager.GetActiveScene().name;
        }

        public override void DisposeController()
        {
            _riskView.eCloseCard -= CloseCards;
            _riskView.eOpensCard -= ShowAllCard;
            _riskView.buttonClose.OnClick -= Close;
        }

       
        public override void Show(RiskData data, Action<RiskResponseData> closeView)
        {
            _data = data;
            currentStreak = 0;
            _addedAttempts = 0;
            currentMoney = data.TotalBet;
            _totalBet = data.TotalBet;
            _closeView = closeView;
            GetIndexex();
            DisplayCards();

            // Accepting the reward video grants another deal; rejecting it ends the game through
            // Loose.
            GameEvents.addListener(GameEvents.ON_ADD_RISK_GAME_ATTEMPT, OnAddRiskGameAttempt);
            GameEvents.addListener(GameEvents.ON_ADD_RISK_GAME_ATTEMPT_REJECT, Loose);
            _riskView.AllowClick = true;
        }

        private void DisplayCards()
        {
            _riskView.Show(mainCardIndex, pickCardIndex, anotherCard, currentStreak + 1, type);
            // With 100 at stake, the bottom view reads Double to 200.
            _slotView.BotView.SetWin("Double to " + (currentMoney * 2));

            string listString = string.Empty;
            anotherCard.ForEach(card => listString += " " + card);
            Debug.Log("Show: mainCardIndex: " + mainCardIndex + " pickCardIndex: " + pickCardIndex);
            Debug.Log("DisplayCards: anotherCard:" + listString);
        }

        public override void Close()
        {
            // While the reward-video offer is open AllowClick is false, so the close button does
            // nothing; Loose sets it back before closing.
            if (!_riskView.AllowClick) return;

            _riskView.Close();
            RiskResponseData result = new RiskResponseData();

            // The gain over the stake: a stake of 100 doubled twice gives 400 - 100 = 300, and a
            // loss gives -100.
            result.CountWin = currentMoney - _totalBet;
            result.IsWin = true;
            result.TypeGame = _type;
            _closeView(result);

            GameEvents.removeListener(GameEvents.ON_ADD_RISK_GAME_ATTEMPT, OnAddRiskGameAttempt);
            GameEvents.removeListener(GameEvents.ON_ADD_RISK_GAME_ATTEMPT_REJECT, Loose);
            
            var data = new RiskGameContract()
            {
                slotName = _slotName,
                winCoins = currentMoney,
                userLevel = GameCore.Instance.User.Level,
                userExp = GameCore.Instance.User.CurrentExp,
                spinId = GameCore.Instance.User.CurrentSpin,                
                riskCoins = _totalBet,
                addedAttempt = _addedAttempts,
                steps = currentStreak + 1
            };

            GameEvents.Dispatch("TrackEvent:RiskGame", data, true);
        }

        private void GetIndexex()
        {
            // Five distinct ranks from 2 to 14, ordered highest first; this local list shadows the
            // field of the same name.
            List<int> listCards = GetListCard(false);
            listCards.Sort();
            listCards.Reverse();

            string listString = string.Empty;
            listCards.ForEach(card => listString += " " + card);
            Debug.Log("GetIndexex: " + listString);

            int id = Mathf.Clamp(currentStreak, 0, cardPositionsByRound.Length - 1);
            // The round index is clamped, so streaks past the array use its last entry.
            mainCardIndex = listCards[cardPositionsByRound[id]];
            listCards.Remove(mainCardIndex);
            // The pick is one of the four remaining cards, so it wins one time in four. For the
            // hand 14, 11, 9, 6, 3 the main card is 11, and only a pick of 14 wins.
            int randIndex = UnityEngine.Random.Range(0, listCards.Count);
            pickCardIndex = listCards[randIndex];
            listCards.Remove(pickCardIndex);
            anotherCard = listCards;

            // Shuffles the three other cards for display by swapping each one with a random index.
            for (int i = 0; i < anotherCard.Count; i++)
            {
                var card = anotherCard[i];
                randIndex = UnityEngine.Random.Range(0, anotherCard.Count);
                anotherCard[i] = anotherCard[randIndex];
                anotherCard[randIndex] = card;
            }
            // The ranks are distinct, so the pick never equals the main card.
            type = pickCardIndex > mainCardIndex ? RiskType.HIGH : RiskType.LOW;
        }

        private void ShowAllCard()
        {
            if (type == RiskType.HIGH)
            {
                GameCore.Instance.gSound.PlaySound(SoundEnums.RISK_WIN);
            }
        }

        /// <summary>
        /// Called when the view closes the cards: a HIGH result counts a step, doubles the money
        /// and deals again.
        /// </summary>
        private void CloseCards()
        {
            if (type == RiskType.HIGH)
            {
                currentStreak++;
                currentMoney = currentMoney * 2;
                GetIndexex();
                DisplayCards();
            }
            else if (type == RiskType.STANDOFF)
            {
                GetIndexex();
                DisplayCards();
            }
            else
            {
                // A LOW result offers a reward video if none was rejected before and at least a
                // day has passed since the last offer; clicks stay off while the offer is open.
                if (!_rewardVideoRejected && GameCore.Instance.currentUnixTime - StorageManager.GetLastRiskGameRewardVideoPurposeTime() >= REWARD_VIDEO_PURPOSE_INTERVAL)
                {
                    GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show(AdvertismentManager.Showpoint.RiskGameAttempt);
                    _riskView.AllowClick = false;
                }
                else
                {
                    Loose();
                }
            }
        }

        /// <summary>
        /// A granted extra attempt counts a step and deals again but leaves the money unchanged.
        /// </summary>
        private void OnAddRiskGameAttempt(object data)
        {
            _addedAttempts++;

            currentStreak++;
            GetIndexex();
            DisplayCards();

            _riskView.AllowClick = true;
        }

        /// <summary>
        /// Zeroes the money so Close reports the whole stake lost; AllowClick is set first because
        /// Close returns early without it.
        /// </summary>
        private void Loose(object data = null)
        {
            _rewardVideoRejected = true;
            currentMoney = 0;
            _riskView.AllowClick = true;
            Close();
        }

        /// <summary>
        /// A float range up to Count - 0.01, cast to int, gives an index from 0 to Count - 1. Each
        /// drawn rank is removed, so all five differ. With dublicate true, the first rank is added
        /// twice and counts for two of the five cards.
        /// </summary>
        private List<int> GetListCard(bool dublicate = false)
        {
            List<int> listCard = new List<int>();
            List<int> listTemp = new List<int>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
            for (int i = 0; i < 5; i++)
            {
                int rand = (int)UnityEngine.Random.Range(0, listTemp.Count - 0.01f);
                listCard.Add(listTemp[rand]);
                if (dublicate)
                {
                    listCard.Add(listTemp[rand]);
                    i++;
                    dublicate = false;
                }
                else listTemp.RemoveAt(rand);
            }
            return listCard;
        }
    }
}
