/*
 * Abstract base for a thimble risk-game view. It holds the credit, bet and win texts, the
 * first-round thimble items and the second-round items, and passes bulk operations such as reset,
 * enable, disable and click-handler wiring to each item. StartGame activates the first of two
 * round objects and StartSuperGame the second; both skip the switch unless at least two rounds are
 * assigned. Update watches the mouse axes each frame and, after a quiet period, asks every item to
 * show an inactivity hint until the mouse moves again. Subclasses override the empty virtual
 * hooks.
 */
using System.Collections.Generic;
using SlotCore;
using UnityEngine;
using TMPro;

namespace SlotCore
{
    public abstract class ThimblesBaseRiskView : MonoBehaviour
    {
        [SerializeField] protected TextMeshPro _txtCredis;
        [SerializeField] protected TextMeshPro _textBet;
        [SerializeField] protected TextMeshPro _textWin;
        [SerializeField] protected List<ThimbleItem> _thimbleItemsList;
        [SerializeField] public ThimblesGamePersonage gamePersonage;
        [SerializeField] protected List<GameObject> _roundList;
        [SerializeField] protected List<SecondRoundRiskItem> _secondRoundItemsList;
        /// <summary>
        /// Seconds without mouse movement before the inactivity hint appears.
        /// </summary>
        [SerializeField] protected float _playerUnactivityActionDelay = 5f;

        /// <summary>
        /// Raised from OnDestroy so owners can drop their references to this view.
        /// </summary>
        public event System.Action OnViewDestroy;

        /// <summary>
        /// Time.time of the last frame with mouse movement. It starts at 0, so with no movement at
        /// all the hint appears once Time.time passes the delay.
        /// </summary>
        protected float _mouseMovedLastTime;
        protected float _mouseMovedTime;
        /// <summary>
        /// Set only in StartGame. While it is null, SetWinPrize(int) writes the amount straight to
        /// _textWin.
        /// </summary>
        FluentText _fluentTextWin;
        
        /// <summary>
        /// Tracks whether the hint is shown, so Show and Hide run their item loops only when the
        /// state changes rather than every frame.
        /// </summary>
        protected bool _showPlayerUnactivityAction;

        protected UTimer _animationTimer;
        
        public int ThimbleItemsCount
        {
            get { return _thimbleItemsList == null ? 0 : _thimbleItemsList.Count; }
        }
        
        public virtual void StartGame()
        {
            transform.localPosition = Vector3.zero;

            if (_roundList == null || _roundList.Count < 2)
                return;
            _roundList[0].SetActive(true);
            _roundList[1].SetActive(false);
            // This comes after the round guard, so with fewer than two rounds the FluentText is
            // never fetched and win amounts are written as plain text.
            _fluentTextWin = _textWin.GetComponent<FluentText>();
        }

        public virtual void CloseGame(bool isWin)
        {
        }

        public virtual void Awake()
        {

        }

        public virtual void Update()
        {
            // Both axes must read exactly zero to count as idle, and any motion restarts the wait.
            // For example, a last move at 12.0 s with the default 5 s delay shows the hint on the
            // first idle frame after 17.0 s.
            if (Mathf.Abs(Input.GetAxis("Mouse X")) == 0 && Mathf.Abs(Input.GetAxis("Mouse Y")) == 0)
            {
                if (Time.time > _mouseMovedLastTime + _playerUnactivityActionDelay)
                {
                    ShowPlayerUnactivityAction();
                }
            }
            else
            {
                _mouseMovedLastTime = Time.time;
                
                HidePlayerUnactivityAction();
            }
        }

        public virtual void OnDestroy()
        {
            if (OnViewDestroy != null)
                OnViewDestroy();
            // Listeners are notified first, then the timer held in _animationTimer is removed.
            UTimer.RemoveTimer(_animationTimer);
        }

        protected virtual void ShowPlayerUnactivityAction()
        {
            if (_showPlayerUnactivityAction) return;
            
            _showPlayerUnactivityAction = true;

            _thimbleItemsList.ForEach(item => item.ShowPlayerUnactivity());
            
            // The second-round list may be unassigned; the first-round list is used without this
            // check.
            if (_secondRoundItemsList != null)
                _secondRoundItemsList.ForEach(item => item.ShowPlayerUnactivity());
        }

        protected virtual void HidePlayerUnactivityAction()
        {
            if (!_showPlayerUnactivityAction) return;
            
            _showPlayerUnactivityAction = false;

            _thimbleItemsList.ForEach(item => item.HidePlayerUnactivity());
            
            if (_secondRoundItemsList != null)
                _secondRoundItemsList.ForEach(item => item.HidePlayerUnactivity());
        }

        public virtual void StartBonus(bool state)
        {
        }

        public virtual void StartSuperGame()
        {
            if (_roundList == null || _roundList.Count < 2)
                return;

            _roundList[0].SetActive(false);
            _roundList[1].SetActive(true);
            GameCore.Instance.gSound.PlaySound(SoundEnums.BONUSGAME_ITEM_SECOND_ROUND);
        }

        public virtual void AddItemsClickHandler(System.Action<ThimbleItem> handler)
        {
            if (NullUtil.IsNull(_thimbleItemsList))
                return;

            _thimbleItemsList.ForEach((item) => item.AddClickHandler(handler));
        }

        public virtual void CloseAllSecondRoundItems()
        {
            if (NullUtil.IsNotNull(_secondRoundItemsList))
                _secondRoundItemsList.ForEach((item) => item.ResetItem());
        }

        public virtual void RemoveItemsClickHandler(System.Action<ThimbleItem> handler)
        {
            if (NullUtil.IsNotNull(_thimbleItemsList))
                _thimbleItemsList.ForEach((item) => item.RemoveClickHandler(handler));
        }

        public void AddSecondRoundItemsClickhandler(System.Action<SecondRoundRiskItem> handler)
        {
            if (NullUtil.IsNotNull(_secondRoundItemsList))
                _secondRoundItemsList.ForEach((item) => item.onClick += handler);
        }

        public void RemoveSecondRoundItemsClickhandler(System.Action<SecondRoundRiskItem> handler)
        {
            if (NullUtil.IsNotNull(_secondRoundItemsList))
                _secondRoundItemsList.ForEach((item) => item.onClick -= handler);
        }

        public void ResetAllThembleItems()
        {
            if (NullUtil.IsNotNull(_thimbleItemsList))
                _thimbleItemsList.ForEach((item) => item.ResetItem());
        }

        public void HideAllItemPersonages()
        {
            if (NullUtil.IsNotNull(_thimbleItemsList))
                _thimbleItemsList.ForEach(element => element.SetPersonageState(false));
        }

        public void SetCredits(string text)
        {
            if (NullUtil.IsNotNull(_txtCredis))
                _txtCredis.text = text;
        }

        public void SetBet(string text)
        {
            if (NullUtil.IsNotNull(_textBet))
                _textBet.text = text;
        }

        public void SetWinPrize(string text)
        {
            if (NullUtil.IsNotNull(_textWin))
                _textWin.text = text;
        }

        public void SetWinPrize(int amount, System.Action onComplete = null)
        {
            if (_fluentTextWin != null)
            {
                // The amount and callback go to FluentText.PlayFluent; the plain-text branch below
                // does not invoke onComplete.
                _fluentTextWin.PlayFluent(amount, onComplete);
            }
            else
            {
                _textWin.text = amount.ToString();
            }
        }

        public void DisableAllItems()
        {
            if (NullUtil.IsNotNull(_thimbleItemsList))
                _thimbleItemsList.ForEach(element => element.SetState(false));
        }

        public void DisableAllSecondRoundItems()
        {
            if (NullUtil.IsNotNull(_secondRoundItemsList))
                _secondRoundItemsList.ForEach(element => element.SetState(false));
        }

        public void PlayItemAnimation(int index, System.Action<int> onComplete)
        {
            // Out-of-range indices are ignored; with three items, index 3 or -1 does nothing and
            // onComplete is not called.
            if (_thimbleItemsList == null || index >= _thimbleItemsList.Count || index < 0)
                return;

            ThimbleItem item = _thimbleItemsList[index];

            if (NullUtil.IsNotNull(item))
                item.PlayAnimation(onComplete);
        }

        public void ResetAllItems()
        {
            if (_thimbleItemsList == null)
                return;

            // Unlike ShowAllItems, this resets each item before enabling it.
            _thimbleItemsList.ForEach(item => {
                    item.ResetItem();
                    item.SetState(true);
                }
            );
        }

        public void ShowAllItems()
        {
            if (_thimbleItemsList == null)
                return;

            _thimbleItemsList.ForEach(item =>
                {
                    item.SetState(true);
                }
            );
        }

        public virtual void ShowRound(string txt)
        {
        }

        public void HideRounds()
        {
            _roundList.ForEach(round => round.SetActive(false));
        }
    }
}
