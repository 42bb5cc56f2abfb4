/*
 * Base for clickable thimble-game items, with empty virtual hooks for subclasses' characters and
 * protection. Clicks go to handlers added with AddClickHandler, but only while SetState has made
 * the item active. ShowPrize displays a multiplier as "x" text and PlayAnimation counts it down
 * through a callback; ShowPlayerUnactivity blinks a hint arrow every _unactivityBlinkDuration
 * until HidePlayerUnactivity turns it off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThimbleItem : MonoBehaviour
{
    [SerializeField] protected TMPro.TextMeshPro _textMesh;
    [SerializeField] protected float _unactivityBlinkDuration = 0.5f;

    [SerializeField] protected float _personageShowDuration;

    [SerializeField] private SpriteRenderer _unactivityArrow;

    //events
    private Action<ThimbleItem> onClick;

    /// <summary>
    /// Starts false, so the item ignores clicks and the inactivity hint until SetState(true).
    /// </summary>
    protected bool _state;

    protected int _scale;
    protected Action<ThimbleItem> _onCompletAnimation;
    protected UTimer _animationTimer;

    protected float _lastBlinkTime;
    protected bool _showPlayerUnactivity;

    private Action _currentUnactivityAction;
    private bool _arrowOn;

    /// <summary>
    /// Handlers accumulate in a multicast delegate, and each receives the clicked item.
    /// </summary>
    public virtual void AddClickHandler(Action<ThimbleItem> handler)
    {
        onClick += handler;
    }

    public virtual void RemoveClickHandler(Action<ThimbleItem> handler)
    {
        onClick -= handler;
    }

    public virtual bool SecondChance
    {
        set
        {
        }
    }

    private void Update()
    {
        if (_showPlayerUnactivity)
        {
            if (Time.time > _lastBlinkTime + _unactivityBlinkDuration)
            {
                _lastBlinkTime = Time.time;

                // _arrowOn flips on every tick, so the arrow alternates between off and on; the
                // first tick, with _arrowOn false, turns it off.
                if (_arrowOn)
                {
                    _currentUnactivityAction = OnPlayerUnactivityAction;
                    _arrowOn = false;
                }
                else
                {
                    _currentUnactivityAction = OffPlayerUnactivityAction;
                    _arrowOn = true;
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

        OffPlayerUnactivityAction();
    }

    public virtual void OnPlayerUnactivityAction()
    {
        if (_unactivityArrow == null)
            return;

        _unactivityArrow.gameObject.SetActive(true);
    }

    public virtual void OffPlayerUnactivityAction()
    {
        if (_unactivityArrow == null)
            return;

        _unactivityArrow.gameObject.SetActive(false);
    }


    public virtual void ShowPrize(int scale)
    {
        _scale = scale;

        // A multiplier of zero or less leaves the text as it was.
        if (scale > 0)
        {
            _textMesh.gameObject.SetActive(true);
            _textMesh.text = "x" + scale;
            _textMesh.enabled = true;
        }
    }

    /// <summary>
    /// Unity calls this when the mouse is pressed over the object's collider.
    /// </summary>
    protected void OnMouseDown()
    {
        if (!_state)
            return;

        if (onClick != null)
            onClick.Invoke(this);
    }

    public virtual void SetState(bool stateItem)
    {
        _state = stateItem;
    }

    public virtual void ResetItem()
    {
    }

    public virtual void PlayAnimation(Action<int> callBack)
    {
        StartCoroutine(ScaleAnimation(callBack));
    }

    IEnumerator ScaleAnimation(Action<int> callBack)
    {
        // For example, a multiplier of 2 shows x2 then x1, invoking the callback with 1 every 0.2
        // seconds, then hides the text and invokes it once with 0.
        while (_scale > 0)
        {
            _textMesh.text = "x" + _scale;
            callBack.Invoke(1);
            yield return new WaitForSeconds(0.2f);
            _scale--;
        }

        _textMesh.enabled = false;
        callBack.Invoke(0);
    }

    public virtual void SetPersonageState(bool value)
    {
    }

    public virtual void SetProtection(bool value)
    {
    }

    public virtual void ShowPersonageFace()
    {
    }

    public virtual void ShowWinPersonage()
    {
    }

    public virtual void ShowLoosePersonage()
    {
    }
}
