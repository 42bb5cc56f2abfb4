using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Cave shown on a losing rope: blinks its eyes and swings a hand down to knock the climber off.
/// </summary>
public class ClimberEvilCave : MonoBehaviour
{
    [SerializeField]
    private float _eyesBlinkDuration = 0.5f;

    [SerializeField]
    private float _handKickDuration = 0.75f;

    [SerializeField]
    private SpriteRenderer _eyes;

    [SerializeField]
    private SpriteRenderer _hand;

    [SerializeField]
    private Vector3 _handUpPosition;

    [SerializeField]
    private Vector3 _handDownPosition;

    private bool _blinking;
    private float _lastTimeAnim;
    private Action _onCompleteAnimation;
    private UTimer _blinkTimer;

    public float KickAssDuration
    {
        get
        {
            return _handKickDuration;
        }
    }

    /// <summary>
    /// Each call cancels the pending timer first, so repeated calls never stack timers; with
    /// randomDelay a random start offset within 0..blink duration desynchronises several caves.
    /// </summary>
    public void BlinkEyes(bool randomDelay = true)
    {
        RemoveBlinkTimer();
        _blinkTimer = UTimer.SetTimeout(() => 
        {
            _blinking = true;
        }, randomDelay ? UnityEngine.Random.Range(0f, _eyesBlinkDuration) : 0f);
        _hand.gameObject.SetActive(false);
    }

    private void RemoveBlinkTimer()
    {
        UTimer.RemoveTimer(_blinkTimer);
    }

    /// <summary>
    /// Stops blinking, and a blink still waiting to start, and forces the eyes visible so they are
    /// not caught in the hidden half of a blink during the kick.
    /// </summary>
    public void KickAss(Action onComplete)
    {
        RemoveBlinkTimer();
        _onCompleteAnimation = onComplete;
        _blinking = false;
        _eyes.gameObject.SetActive(true);
        _hand.gameObject.transform.localPosition = _handUpPosition;
        _hand.gameObject.SetActive(true);
        HOTween.To(
            _hand.gameObject.transform,
            _handKickDuration, 
            new TweenParms()
                .Prop("localPosition", _handDownPosition)
                .Ease(EaseType.Linear)
                .OnComplete(OnKickAssComplete)
        );
    }

    private void OnKickAssComplete()
    {
        if (_onCompleteAnimation != null)
        {
            _onCompleteAnimation();
        }
    }

    private void Update()
    {
        if (_blinking)
        {
            if (Time.time > _lastTimeAnim + _eyesBlinkDuration)
            {
                _lastTimeAnim = Time.time;
                _eyes.gameObject.SetActive(!_eyes.gameObject.activeSelf);
            }
        }
    }

    private void OnDestroy()
    {
        RemoveBlinkTimer();
    }
}
