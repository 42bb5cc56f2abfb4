/*
 * A clickable item in a second risk round that reveals a coin prize or a loss and then pays the
 * prize out gradually. ShowPrize shows the result through the overridable OnShowWin and
 * OnShowLoose hooks and stops accepting clicks. PlayAnimation then tweens the shown coins to zero
 * and reports each decrement through its callback. While clicks are accepted, ShowPlayerUnactivity
 * makes an arrow blink until HidePlayerUnactivity turns it off.
 */
using System;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

public class SecondRoundRiskItem : MonoBehaviour
{
    [SerializeField] protected SpriteRenderer _back;
    [SerializeField] protected SpriteRenderer _front;
    [SerializeField] protected TextMeshPro _textMesh;

    [SerializeField] protected float _unactivityBlinkDuration = 0.5f;

    [SerializeField] private SpriteRenderer _unactivityArrow;

    public Action<SecondRoundRiskItem> onClick;
    protected UTimer _animationTimer;
    /// <summary>
    /// Clicks and the inactivity hint are accepted only while this is true.
    /// </summary>
    protected bool _state = true;
    private Action<int> animationCallBack;
    /// <summary>
    /// HOTween finds this field by its name in TweenMoney, so renaming it breaks the payout.
    /// </summary>
    public int _coins;

    /// <summary>
    /// Value of _coins at the last tween update, used to turn each update into a delta.
    /// </summary>
    private int _baseCoins;

    protected float _lastBlinkTime;
    private bool _showPlayerUnactivity;

    private Action _currentUnactivityAction;

    public void SetState(bool stateItem)
    {
        _state = stateItem;
    }

    public virtual void ShowPrize(bool win, int coins)
    {
        if (win)
        {
            OnShowWin(coins);
        }
        else
        {
            OnShowLoose();
        }


        _state = false;
    }

    protected virtual void OnShowWin(int coins)
    {
        _textMesh.enabled = true;
        _textMesh.text = coins.ToString();
        _coins = coins;
        _baseCoins = coins;
    }

    protected virtual void OnShowLoose()
    {
    }

    public void PlayAnimation(Action<int> callback)
    {
        animationCallBack = callback;
        ChangeCoins(0);
    }

    protected void OnMouseDown()
    {
        if (!_state) return;

        if (onClick != null) onClick(this);
    }

    private void ChangeCoins(int data)
    {
        TweenMoney(data, EaseType.EaseOutQuad);
    }


    /// <summary>
    /// Sends the coins removed since the previous update, then catches _baseCoins up. For example,
    /// 100 coins tweened to 70 reports 30, then to 40 reports another 30, so the reports add up to
    /// the prize; at 0 the text is hidden.
    /// </summary>
    private void TweenMoneyUpdate()
    {
        animationCallBack(_baseCoins - _coins);
        _baseCoins -= _baseCoins - _coins;
        _textMesh.text = _coins.ToString();

        if (_coins == 0)
            _textMesh.enabled = false;
    }


    private void TweenMoney(int val, EaseType easeType)
    {
        TweenParms parms = new TweenParms()
            .Prop("_coins", val)
            .Ease(easeType)
            .OnUpdate(TweenMoneyUpdate);
        // Tweens _coins on this object to the target over 1 second.
        HOTween.To(this, 1, parms);
    }

    /// <summary>
    /// Hides the prize and takes clicks again, for the next game in a reused view.
    /// </summary>
    public virtual void ResetItem()
    {
        _textMesh.enabled = false;
        _state = true;
    }

    private void Update()
    {
        if (_showPlayerUnactivity)
        {
            if (Time.time > _lastBlinkTime + _unactivityBlinkDuration)
            {
                _lastBlinkTime = Time.time;

                // Delegate equality compares method and target, so this matches when the last
                // action was this instance's OnPlayerUnactivityAction; starting from null, the
                // arrow turns on first.
                if (_currentUnactivityAction == new Action(OnPlayerUnactivityAction))
                {
                    _currentUnactivityAction = OffPlayerUnactivityAction;
                }
                else
                {
                    _currentUnactivityAction = OnPlayerUnactivityAction;
                }

                _currentUnactivityAction();
            }
        }
    }

    private void OnDestroy()
    {
        UTimer.RemoveTimer(_animationTimer);
    }


    public virtual void ShowPlayerUnactivity()
    {
        if (!_state)
            return;

        _showPlayerUnactivity = true;
    }

    public virtual void HidePlayerUnactivity()
    {
        _showPlayerUnactivity = false;

        // Forces the arrow off in case it was hidden mid-blink.
        OffPlayerUnactivityAction();
    }

    protected virtual void OnPlayerUnactivityAction()
    {
        if (_unactivityArrow == null)
            return;

        _unactivityArrow.gameObject.SetActive(true);
    }

    protected virtual void OffPlayerUnactivityAction()
    {
        if (_unactivityArrow == null)
            return;

        _unactivityArrow.gameObject.SetActive(false);
    }
}
