/*
 * A safe-cracking risk view built on the thimbles base. Awake casts the base personage to SafeMan,
 * turns off its state and protection, and hooks the round animator's event so the animator
 * disables itself when that event fires. ShowRound sets the round text and enables the animator,
 * replaying the round animation. StartGame hides both result sprites, and CloseGame shows one of
 * them.
 */
namespace SlotCore
{
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;

    public class SafeRiskView : ThimblesBaseRiskView
    {
        [SerializeField]
        private List<Sprite> locks;
        [SerializeField]
        private List<Sprite> artIcons;
        [SerializeField]
        private List<Sprite> backsDoors;

        [SerializeField]
        protected Animator roundAnimator;
        [SerializeField]
        protected TextMeshPro txtRound;
        [SerializeField]
        protected AnimatorEvent _roundAnimatorEvents;

        [SerializeField]
        protected SpriteRenderer winGame;
        [SerializeField]
        protected SpriteRenderer loseGame;

        public List<Sprite> Locks => this.locks;
        public List<Sprite> ArtIcons => this.artIcons;
        public List<Sprite> Doors => this.backsDoors;

        private SafeMan _safeman;

        /// <summary>
        /// Does not call the base Awake.
        /// </summary>
        public override void Awake()
        {
            if (NullUtil.IsNotNull(this.gamePersonage))
            {
                // The cast throws if the personage is not a SafeMan.
                this._safeman = (SafeMan)this.gamePersonage;
            }
            if (NullUtil.IsNotNull(this._safeman))
            {
                this._safeman.SetState(false);
                this._safeman.SetProtection(false);
            }
            // ShowRound re-enables the animator, so each round plays once and then stops.
            this._roundAnimatorEvents.callback += () =>
            {
                this.roundAnimator.enabled = false;
            };
        }

        public override void ShowRound(string txt)
        {
            this.txtRound.text = txt;
            this.roundAnimator.enabled = true;

            // Brings the view back to its origin for the round.
            this.transform.localPosition = Vector3.zero;
        }

        public override void StartGame()
        {
            base.StartGame();
            this.winGame.enabled = false;
            this.loseGame.enabled = false;
        }

        public override void CloseGame(bool isWin)
        {
            // Exactly one of the win and lose sprites ends up shown.
            this.winGame.enabled = isWin;
            this.loseGame.enabled = !isWin;
        }

        public void DisableAllSeconfRoundItems()
        {
            // Does nothing when the second-round list is missing.
            if (NullUtil.IsNotNull(this._secondRoundItemsList))
            {
                this._secondRoundItemsList.ForEach(item =>
                {
                    item.SetState(false);
                });
            }
        }
    }
}
