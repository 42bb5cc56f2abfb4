/*
 * A red/black gamble view. Show activates it, prints the current amount and double that amount,
 * fills the history slots from the stack newest first, and sets the main card to the Value sprite.
 * ShowCard swaps the main card by index. The buttons and texts are exposed for a controller, and
 * OnViewDestroy is raised when the object is destroyed. Awake loads the background sprite through
 * a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SlotCore
{
    public class RiskView : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] iconsCard;
        [SerializeField]
        private SpriteRenderer[] cards;
        [SerializeField]
        private SlotButton btnBlackCard;
        [SerializeField]
        private SlotButton btnRedCard;
        [SerializeField]
        private SlotButton btnClose;
        [SerializeField]
        private SpriteRenderer mainCard;
        [SerializeField]
        private TextMesh txtCurrentMoney;
        [SerializeField]
        private TextMesh txtNextMoney;
        [SerializeField]
        private SpriteRenderer mainBack;

        public SlotButton buttonBlackCard => this.btnBlackCard;
        public SlotButton buttonRedCard => this.btnRedCard;
        public SlotButton buttonClose => this.btnClose;
        public TextMesh textCurrentMoney => this.txtCurrentMoney;
        public TextMesh textNextMoney => this.txtNextMoney;

        public event Action OnViewDestroy;

        private void Awake()
        {
            ResourcesManager.Instance.GetSingleSprite(Paths.RISK_BACK_BACK, (Sprite obj) => this.mainBack.sprite = obj);
        }

        private void OnDestroy()
        {
            if (this.OnViewDestroy != null)
                this.OnViewDestroy();
        }

        /// <summary>
        /// Walks the stack from its end, so the last entry fills slot 0. Example: stack [a,b,c]
        /// with 2 slots gives c then b, and a is dropped.
        /// </summary>
        private void ShowStack(List<int> stack)
        {
            int index = 0;
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                // Stops once slots run out; unused slots keep the sprites they had before.
                if (index + 1 > this.cards.Length)
                    break;
                // Value 1 shows red; every other value shows black, as the controller numbers them.
                this.cards[index].sprite = stack[i] == 1 ? this.iconsCard[(int)SlotCore.SpriteType.Red] : this.iconsCard[(int)SlotCore.SpriteType.Black];
                index++;
            }
        }


        public void Show(int currentMoney, List<int> stack)
        {
            this.gameObject.SetActive(true);
            this.txtCurrentMoney.text = $"Gamble Amount\n{currentMoney}";
            // The win line always shows twice the gamble amount.
            this.textNextMoney.text = $"Gamble to Win\n{currentMoney * 2}";

            this.ShowStack(stack);
            this.mainCard.sprite = this.iconsCard[(int)SlotCore.SpriteType.Value];
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowCard(int card)
        {
            // The card must be a valid index into iconsCard.
            this.mainCard.sprite = this.iconsCard[card];
        }
    }
}
