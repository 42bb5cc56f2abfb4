/*
 * Meter and countdown view. SetProgress fills the image and fires the full-meter event the first
 * time progress reaches 1. Update lowers the countdown every frame while it runs and fires its
 * event when it reaches zero. Awake hides the collect button, the countdown and the arrows, which
 * appear only through their Show calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shake meter with a countdown. OnProgressComplete is raised when the meter is full,
/// OnCountdownComplete when the countdown reaches zero; each at most once.
/// </summary>
public class ShakeAndWinWindow : BaseWindow
{
    public Button buttonClose;
    public Button buttonCollect;
    public Image progressFill;
    public Text textWin;
    public Text textCountdown;
    public GameObject countdown;
    public GameObject arrows;

    public event Action OnProgressComplete;
    public event Action OnCountdownComplete;

    private float _countdownLeft;
    private bool _countdownRunning;
    private bool _progressComplete;

    void Awake()
    {
        buttonCollect.gameObject.SetActive(false);
        countdown.SetActive(false);
        arrows.SetActive(false);
    }

    void Update()
    {
        if (!_countdownRunning)
        {
            return;
        }
        // Clamped at zero, so a long frame cannot take the counter negative.
        _countdownLeft = Mathf.Max(0f, _countdownLeft - Time.deltaTime);
        // Casting to int truncates: after StartCountdown(3), 2.5 s left shows "2" and 0.9 s left
        // shows "0", so each digit shows for about one second.
        textCountdown.text = ((int)_countdownLeft).ToString();
        if (_countdownLeft > 0f)
        {
            return;
        }
        // Stopped before raising the event, so a handler can start a new countdown without it
        // being switched off again.
        _countdownRunning = false;
        if (OnCountdownComplete != null)
        {
            OnCountdownComplete();
        }
    }

    public void SetProgress(float progress)
    {
        progressFill.fillAmount = progress;
        // Values above 1 also count as full; _progressComplete is never cleared here, so this
        // event fires once per window instance.
        if (progress < 1f || _progressComplete)
        {
            return;
        }
        _progressComplete = true;
        if (OnProgressComplete != null)
        {
            OnProgressComplete();
        }
    }

    public void SetWin(int win)
    {
        textWin.text = win.ToString();
    }

    public void ShowCountdown()
    {
        countdown.SetActive(true);
    }

    /// <summary>
    /// Counts whole seconds down from seconds - 1 to 0, then raises OnCountdownComplete.
    /// </summary>
    public void StartCountdown(int seconds)
    {
        // With zero or fewer seconds, the next Update clamps the value to 0 and raises
        // OnCountdownComplete.
        _countdownLeft = seconds;
        _countdownRunning = true;
        textCountdown.text = (seconds - 1).ToString();
    }

    public void ShowArrows()
    {
        arrows.SetActive(true);
    }

    public void HideArrows()
    {
        arrows.SetActive(false);
    }

    public void ShowCollectButton()
    {
        buttonCollect.gameObject.SetActive(true);
    }
}
