/*
 * Animates a barrel. A step pulse scales the face up and back. ShowPrize opens the barrel and pops
 * a prize sprite in, holds it, then enlarges and fades it out before calling back. The scale and
 * color tweens and the hold timer are kept in fields so ResetBarrel and OnDestroy can stop them;
 * ResetBarrel also closes the face and hides the prize. IsOpen is true from ShowPrize until
 * ResetBarrel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class PirateBarrel : MonoBehaviour
{
    [Space, SerializeField]
    private float _stepAnimDuration = 0.25f;
    
    [SerializeField]
    private float _stepAnimScaleMultiplier = 1.2f;

    [SerializeField]
    private SpriteRenderer _face;

    [SerializeField]
    private Sprite _closeSprite;

    [SerializeField]
    private Sprite _openSprite;

    [SerializeField]
    private float _prizeItemBeginScaleMultiplier = 0.2f;

    [SerializeField]
    private float _prizeItemFinalScaleMultiplier = 1.8f;

    [SerializeField]
    private float _prizeItemShowAnimDuration = 0.5f;

    [SerializeField]
    private float _prizeItemDelayBeforeHideDuration = 1f;

    [SerializeField]
    private float _prizeItemHideAnimDuration = 0.3f;

    [Space, SerializeField]
    private SpriteRenderer _prizeItem;

    [SerializeField]
    private List<Sprite> _prizeItemSprites;

    private Vector3 _startFaceScale;

    private Tweener _scaleTweener;

    private Tweener _colorTweener;

    private Action _onStepAnimationComplete;

    private Action _onShowPrizeAnimationComplete;

    private Vector3 _startPrizeScale;

    private Color _hidePrizeColor = new Color(1f, 1f, 1f, 0f);

    private Color _showPrizeColor = new Color(1f, 1f, 1f, 1f);

    private Transform _faceTransform;

    private Transform _prizeTramsform;

    private Renderer _prizeRenderer;

    private UTimer _animationTimer;

    public bool IsOpen { get; private set; }

    /// <summary>
    /// Start scales are captured here, so later tweens return to the scales set in the scene, not
    /// to whatever an interrupted tween left.
    /// </summary>
    private void Awake()
    {
        _faceTransform = _face.transform;
        _prizeTramsform = _prizeItem.transform;
        _startFaceScale = _faceTransform.localScale;
        _startPrizeScale = _prizeTramsform.localScale;
        _prizeRenderer = _prizeItem.GetComponent<Renderer>();
        _prizeItem.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        UTimer.RemoveTimer(_animationTimer);
        if (_scaleTweener != null)
        {
            _scaleTweener.Kill();
        }
        if (_colorTweener != null)
        {
            _colorTweener.Kill();
        }
    }

    public void PlayStep(Action onComplete = null)
    {
        _onStepAnimationComplete = onComplete;
        // With defaults the face grows to 1.2 times its start scale over 0.25 s, then BackScale
        // returns it over another 0.25 s, so the step takes 0.5 s before the callback.
        var finalScale = _startFaceScale * _stepAnimScaleMultiplier;
        // Stored in the same field the prize animation uses, so only the most recently started
        // scale tween can be killed by ResetBarrel.
        _scaleTweener = HOTween.To(
            _faceTransform,
            _stepAnimDuration,
            new TweenParms().Prop("localScale", finalScale).Ease(EaseType.Linear).OnComplete(BackScale)
            );
    }

    private void BackScale()
    {
        _scaleTweener = HOTween.To(
            _faceTransform,
             _stepAnimDuration,
            new TweenParms().Prop("localScale", _startFaceScale).Ease(EaseType.Linear).OnComplete(OnStepAnimationComplete)
        );
    }

    private void OnStepAnimationComplete()
    {
        if (_onStepAnimationComplete != null)
        {
            _onStepAnimationComplete();
        }
    }

    public void ShowPrize(int id, Action onComplete)
    {
        IsOpen = true;
        _face.sprite = _openSprite;
        _prizeItem.gameObject.SetActive(true);
        _onShowPrizeAnimationComplete = onComplete;
        // id indexes _prizeItemSprites directly and must be within its count.
        _prizeItem.sprite = _prizeItemSprites[id];
        // The prize starts at 0.2 of its start scale and fully transparent; the scale and alpha
        // tweens then run together over 0.5 s with a bounce ease.
        _prizeTramsform.localScale = _startPrizeScale * _prizeItemBeginScaleMultiplier;
        _scaleTweener = HOTween.To(
            _prizeTramsform,
            _prizeItemShowAnimDuration,
            new TweenParms().Prop("localScale", _startFaceScale).Ease(EaseType.EaseOutBounce).OnComplete(DelayedPrizeHide)
        );
        _prizeRenderer.material.color = _hidePrizeColor;
        _colorTweener = HOTween.To(
            _prizeRenderer.material,
            _prizeItemShowAnimDuration,
            new TweenParms().Prop("color", _showPrizeColor).Ease(EaseType.EaseOutBounce)
        );
    }

    private void DelayedPrizeHide()
    {
        // The prize holds for 1 s after the pop-in before the hide tween starts; the timer is
        // stored so ResetBarrel or OnDestroy can cancel it.
        _animationTimer = UTimer.SetTimeout(OnShowPrizeAnimationComplete, _prizeItemDelayBeforeHideDuration);
    }

    private void OnShowPrizeAnimationComplete()
    {
        _scaleTweener = HOTween.To(
            _prizeTramsform,
            _prizeItemHideAnimDuration,
            new TweenParms()
                .Prop("localScale", _startFaceScale * _prizeItemFinalScaleMultiplier)
                .Ease(EaseType.EaseInOutExpo)
                .OnComplete(OnCompletePrizeAnimation)
        );
        // The show color tween is killed before the hide tween replaces the reference, so the two
        // never drive the color together.
        if(_colorTweener != null)
        {
            _colorTweener.Kill();
        }
        _colorTweener = HOTween.To(
            _prizeRenderer.material,
            _prizeItemHideAnimDuration,
            new TweenParms()
                .Prop("color", _hidePrizeColor)
                .Ease(EaseType.Linear)
        );
    }

    /// <summary>
    /// Only the scale tween reports completion; with defaults the whole prize sequence lasts 0.5 +
    /// 1 + 0.3 = 1.8 s.
    /// </summary>
    private void OnCompletePrizeAnimation()
    {
        if (_onShowPrizeAnimationComplete != null)
        {
            _onShowPrizeAnimationComplete();
        }
    }

    /// <summary>
    /// Kills both tweens and the hold timer so none of their handlers can reopen or report a barrel
    /// that has been closed.
    /// </summary>
    public void ResetBarrel()
    {
        _face.sprite = _closeSprite;
        UTimer.RemoveTimer(_animationTimer);
        if (_scaleTweener!= null)
        {
            _scaleTweener.Kill();
        }
        if (_colorTweener != null)
        {
            _colorTweener.Kill();
        }
        IsOpen = false;
        _prizeItem.gameObject.SetActive(false);
    }
}
