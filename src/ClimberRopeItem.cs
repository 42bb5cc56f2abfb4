/*
 * Plays one rope's outcome. The win path moves the climber linearly from the start marker to the
 * win marker, then hides it and reports. The lose path shows the cave and climbs to the lose
 * marker, then the cave's hand kicks and the flipped climber falls back to start and shows the
 * lose face. Each path ends by calling the stored callback with this rope. ResetItem restores the
 * rope-visible, climber-hidden state between rounds.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class ClimberRopeItem : ThimbleItem
{
    [SerializeField]
    protected ClimberEvilCave _evilCave;

    [SerializeField]
    protected SpriteRenderer _winRope;

    [SerializeField]
    protected ClimberPersonage _personage;

    [SerializeField]
    protected Blink _arrow;

    [Space]
    [SerializeField]
    protected Transform _personageStartPosition;

    [SerializeField]
    protected Transform _personageWinPosition;

    [SerializeField]
    protected Transform _personageLoosePosition;

    private Action<ClimberRopeItem> _onAnimationComplete;

    protected float _climbWinAnimationDuration = 6f;

    protected float _climbLooseRiseAnimationDuration = 4f;

    protected float _climbLooseFallAnimationDuration = 1.5f;

    public float ClimbWinAnimationDuration
    {
        get
        {
            return _climbWinAnimationDuration;
        }
    }

    public float ClimbLooseRiseAnimationDuration
    {
        get
        {
            return _climbLooseRiseAnimationDuration;
        }
    }

    public float ClimbLooseFallAnimationDuration
    {
        get
        {
            return _climbLooseFallAnimationDuration;
        }
    }

    /// <summary>
    /// Straight-line local distances between the marker transforms, so callers can relate the
    /// animation durations to how far the climber travels.
    /// </summary>
    public float LooseMoveDistance
    {
        get
        {
            return Vector3.Distance(_personageStartPosition.localPosition, _personageLoosePosition.localPosition);
        }
    }

    public float WinMoveDistance
    {
        get
        {
            return Vector3.Distance(_personageStartPosition.localPosition, _personageWinPosition.localPosition);
        }
    }

    public int Index { get; set; }

    public float EvilCaveKickAssDuration
    {
        get
        {
            return _evilCave.KickAssDuration;
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Sets the inherited _state back to true and restores the rope while hiding the cave, climber
    /// and arrow; UnFlip undoes a flip left by an earlier lose path.
    /// </summary>
    public override void ResetItem()
    {
        _state = true;
        _winRope.gameObject.SetActive(true);
        _evilCave.gameObject.SetActive(false);
        _personage.gameObject.SetActive(false);
        _personage.UnFlip();
        HideArrow();
    }

    public void BlinkArrow()
    {
        _arrow.PlayBlink();
    }

    public void HideArrow()
    {
        _arrow.StopBlink(false);
    }

    public void ShowEvilCave()
    {
        _evilCave.gameObject.SetActive(true);
        _evilCave.BlinkEyes(true);
        _winRope.gameObject.SetActive(false);
    }

    public void ShowWinAnimation(Action<ClimberRopeItem> onComplete)
    {
        // Only one callback is held, so starting another animation before this one ends replaces
        // it; it is called without a null check, so callers must pass one.
        _onAnimationComplete = onComplete;
        _personage.gameObject.SetActive(true);
        _personage.ShowIdle();
        _personage.ShowClimbing();
        // The start position is applied before tweening, so the climb always begins at the start
        // marker whatever a previous round left.
        _personage.transform.localPosition = _personageStartPosition.localPosition;
        HOTween.To(
            _personage.gameObject.transform,
            _climbWinAnimationDuration, 
            new TweenParms()
                .Prop("localPosition", _personageWinPosition.localPosition)
                .Ease(EaseType.Linear)
                .OnComplete(OnCompleteWinAnimation)
        );
    }

    public void ShowLooseAnimation(Action<ClimberRopeItem> onComplete)
    {
        _onAnimationComplete = onComplete;
        _personage.gameObject.SetActive(true);
        _winRope.gameObject.SetActive(false);
        _evilCave.gameObject.SetActive(true);
        _evilCave.BlinkEyes(true);

        _personage.ShowClimbing();
        _personage.transform.localPosition = _personageStartPosition.localPosition;
        HOTween.To(
            _personage.gameObject.transform, 
            _climbLooseRiseAnimationDuration,
            new TweenParms()
                .Prop("localPosition", _personageLoosePosition.localPosition)
                .Ease(EaseType.Linear)
                .OnComplete(OnCompleteRiseLooseAnimation)
        );
    }

    /// <summary>
    /// Runs when the rise tween ends: the climber stops animating and the kick's completion chains
    /// into the fall, so with defaults the lose path takes 4 + 0.75 + 1.5 = 6.25 s.
    /// </summary>
    private void OnCompleteRiseLooseAnimation()
    {
        _personage.StopClimbing();
        _evilCave.KickAss(ShowLooseFlyAnimation);
    }

    private void ShowLooseFlyAnimation()
    {
        _personage.Flip();
        HOTween.To(
            _personage.gameObject.transform,
            _climbLooseFallAnimationDuration,
            new TweenParms()
                .Prop("localPosition", _personageStartPosition.localPosition)
                .Ease(EaseType.Linear)
                .OnComplete(OnCompleteLooseFlyAnimation)
        );
    }

    /// <summary>
    /// Unflipped before the lose face is shown so it appears upright; StopClimbing repeats the stop
    /// already done after the rise.
    /// </summary>
    private void OnCompleteLooseFlyAnimation()
    {
        _personage.UnFlip();
        _personage.ShowLoose();
        _personage.StopClimbing();
        _onAnimationComplete(this);
    }

    private void OnCompleteWinAnimation()
    {
        _personage.StopClimbing();
        _personage.gameObject.SetActive(false);
        _onAnimationComplete(this);
    }
}
