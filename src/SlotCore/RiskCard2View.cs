/*
 * A card-pick risk round. Show lays the cards face down, sets the main card sprite and stores the
 * pick value and the values of the other cards. Clicking a card while AllowClick is set marks it,
 * shows its value and locks the field. Timers then reveal the other cards at 0.5 s and close them
 * at 1 s, raising eOpensCard and eCloseCard. Suits are random, except in STANDOFF, where two
 * different suits are drawn in advance for the main card and the pick.
 */
namespace SlotCore
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RiskCard2View : MonoBehaviour
    {
        [SerializeField]
        private List<RiskCardItem> cardsInField;
        [SerializeField]
        private SlotButton btnClose;
        [SerializeField]
        private TextMesh txtRiskStep;
        [SerializeField]
        private SpriteRenderer srMainBack;
        [SerializeField]
        private SpriteRenderer srDealer;
        [SerializeField]
        private SpriteRenderer srPick;
        [SerializeField]
        private SpriteRenderer srMainCard;

        [SerializeField]
        private List<Sprite> clubsCards = new List<Sprite>();
        [SerializeField]
        private List<Sprite> diamondsCards = new List<Sprite>();
        [SerializeField]
        private List<Sprite> heartsCards = new List<Sprite>();
        [SerializeField]
        private List<Sprite> peaksCards = new List<Sprite>();
        [SerializeField]
        private List<Sprite> baseArt = new List<Sprite>();

        /// <summary>
        /// Holds [main suit, pick suit]; filled only for STANDOFF.
        /// </summary>
        private List<CardType> preCalculate = new List<CardType>();

        private int mainCardIndex;
        private int pickCardIndex;

        /// <summary>
        /// Values for the cards not picked, in field order.
        /// </summary>
        private List<int> anotherCard;

        private RiskType typeGame;

        public System.Action eCloseCard;

        public Action eOpensCard;

        public List<Sprite> ClubsCards => this.clubsCards;

        public List<Sprite> DiamondsCards => this.diamondsCards;

        public List<Sprite> HeartsCards => this.heartsCards;

        public List<Sprite> PeaksCards => this.peaksCards;

        public List<Sprite> BaseArt => this.baseArt;

        public List<RiskCardItem> CardsInField => this.cardsInField;

        public SlotButton buttonClose => this.btnClose;

        public TextMesh textRiskStep => this.txtRiskStep;

        /// <summary>
        /// Show does not set this; CloseCards sets it back to true.
        /// </summary>
        public bool AllowClick { get; set; }

        #region Timer
        private UTimer _animationTimer;
        private UTimer _clickCardTimer;
        #endregion

        private void Awake()
        {
            // Each card's click is wired to ClickToCard once, in Awake.
            this.cardsInField.ForEach(x => x.onClick += ClickToCard);
            this.SetMainArt();
        }

        public void LoadResources(string NameBaseGame)
        {
        }

        private void SetMainArt()
        {
        }

        /// <summary>
        /// Appends the loaded sprites without clearing, so repeated calls add duplicates.
        /// </summary>
        private void SetList(CardType type, string name, List<Sprite> outList)
        {
            ResourcesManager.Instance.GetCardByGame(type, name, (List<Sprite> obj) => 
            {
                outList.AddRange(obj);   
            }, Paths.RISK_CARD_BONUS);
            
        }

        public void Show(int mainIndex, int pickIndex, List<int> anotherCards, int step, RiskType type)
        {
            this.typeGame = type;

            this.srPick.enabled = false;

            this.transform.localPosition = Vector3.zero;
            this.gameObject.SetActive(true);
            // Every card becomes clickable and shows the back sprite again.
            this.CardsInField.ForEach(ResetCard);

            // Must run before the next line reads preCalculate[0].
            if (typeGame == RiskType.STANDOFF)
            {
                this.PreCalculcation();
            }

            this.srMainCard.sprite = this.ConvertIntToSprite(mainIndex, typeGame != RiskType.STANDOFF ? CardType.NONE : this.preCalculate[0]);
            this.pickCardIndex = pickIndex;
            this.anotherCard = anotherCards;
            this.txtRiskStep.text = step.ToString();
        }

        private void ResetCard(RiskCardItem item)
        {
            item.state = true;
            // List.Find returns null if no sprite is named "backCard".
            item.SetSprite(this.baseArt.Find(i => i.name == "backCard"));
        }

        private void ClickToCard(RiskCardItem item)
        {
            if (!this.AllowClick)
                return;

            this.SetPick(item);
            GameCore.Instance.gSound.PlaySound(SoundEnums.PICK_CARD);
            // In STANDOFF the pick uses the second drawn suit, so it differs in suit from the main
            // card.
            item.SetSprite(this.ConvertIntToSprite(this.pickCardIndex, typeGame != RiskType.STANDOFF ? CardType.NONE : this.preCalculate[1]));

            // Locks every card and blocks clicks until the cards close, so a second pick cannot
            // start overlapping timers.
            this.cardsInField.ForEach(x => x.state = false);
            this.AllowClick = false;

            // After 0.5 s the other cards are revealed. CloseCards follows at 1 s, so the reveal
            // shows for about half a second; clicks and the close button wait for CloseCards.
            this._clickCardTimer = UTimer.SetTimeout(() => 
            { 
                // Counts only cards that were not picked, so anotherCard needs one entry fewer
                // than the cards. Example: with 4 cards and the second one picked, entries 0, 1
                // and 2 go to cards 1, 3 and 4.
                int index = 0;

                foreach (RiskCardItem card in this.CardsInField)
                {
                    if (card != item)
                    {
                        card.SetSprite(this.ConvertIntToSprite(this.anotherCard[index], CardType.NONE));
                        index++;
                    }
                }

                if(eOpensCard != null)
                    eOpensCard();

            }, 0.5f);

            this._animationTimer = UTimer.SetTimeout(this.CloseCards, 1f);
            
        }

        private void CloseCards()
        {
            // Clicks are allowed again once the cards are face down.
            this.AllowClick = true;
            this.CardsInField.ForEach(ResetCard);
            if(eCloseCard != null)
                eCloseCard();
        }

        public void Close()
        {
            if (transform != null)
            {
                // Moved far out of view as well as deactivated.
                this.transform.localPosition = new Vector3(1000, 1000, 1000);
            }
            if (gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
            
            RemoveTimers();
        }

        /// <summary>
        /// Casting Random.Range(1f, 4.99f) to int gives 1 to 4, so a random suit is always one of
        /// those four enum values.
        /// </summary>
        private Sprite ConvertIntToSprite(int index, CardType preCard = CardType.NONE)
        {
            CardType type;
            
            if(preCard == CardType.NONE)
                type = (CardType)UnityEngine.Random.Range(1f, 4.99f);
            else
                type = preCard;

            // Value 14 becomes 15 about half the time, since Range(0f, 1.99f) truncates to 0 or 1.
            if (index == 14)
            {
                index = (int)UnityEngine.Random.Range(0f, 1.99f) == 0 ? 14 : 15;
            }

            // Values up to 10 and value 15 come from ResourcesManager's base cards, named by
            // number or "A". Values 11 to 14 come from this view's suit lists, named J, Q, K or
            // joker.
            if (index <= 10 || index == 15)
                return ResourcesManager.Instance.GetBaseCardByType(type).Find(item => item.name == (index == 15 ? "A" : index.ToString()));
            else
                return GetBaseCardByType(type).Find(item => item.name == ConvertIntToString(index));
        }

        private void PreCalculcation()
        {
            preCalculate.Clear();
            preCalculate.Add((CardType)UnityEngine.Random.Range(1f, 4.99f));
            CardType type = (CardType)UnityEngine.Random.Range(1f, 4.99f);

            // Draws again until the pick suit differs from the main suit.
            while (type == preCalculate[0])
                type = (CardType)UnityEngine.Random.Range(1f, 4.99f);

            preCalculate.Add(type);
        }

        private string ConvertIntToString(int index)
        {
            string result = string.Empty;

            switch (index)
            {
                case 11:
                    result = "J";
                    break;
                case 12:
                    result = "Q";
                    break;
                case 13:
                    result = "K";
                    break;
                case 14:
                    result = "joker";
                    break;
            }

            return result;
        }

        public void SetPick(RiskCardItem item)
        {
            var pickTransform = this.srPick.transform;
            // Only x follows the card; the marker keeps its own y and z.
            pickTransform.position = new Vector3(item.transform.position.x, pickTransform.position.y, pickTransform.position.z);

            this.srPick.enabled = true;
        }

        /// <summary>
        /// Returns null for any suit outside the four cases.
        /// </summary>
        private List<Sprite> GetBaseCardByType(CardType type)
        {

            switch (type)
            {

                case CardType.Clubs:
                    return this.ClubsCards;
                case CardType.Diamonds:
                    return this.DiamondsCards;
                case CardType.Hearts:
                    return this.HeartsCards;
                case CardType.Peaks:
                    return this.PeaksCards;
                default:
                    return null;
            }
        }

        private void OnDestroy()
        {
            this.RemoveTimers();
        }

        /// <summary>
        /// Also called by Close and OnDestroy, so no reveal or close fires after the view is gone.
        /// </summary>
        public void RemoveTimers()
        {
            UTimer.RemoveTimer(_animationTimer);
            UTimer.RemoveTimer(_clickCardTimer);
        }
    }
}
