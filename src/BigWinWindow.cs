/*
 * Big-win view. OnEnable restarts its animator, OnWinValueShow raises eWinValueShow for the
 * controller's count-up, and OnAnimationComplete stops the animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigWinWindow : BaseWindow {
    public Button btnClose;
    public FluentText winValueText;
    public Animator windowAnimator;
    public Text winText;
    public Action eWinValueShow;

    private void OnEnable()
    {
        windowAnimator.enabled = true;
    }

    public void OnWinValueShow()
    {
        if (eWinValueShow != null) {
            eWinValueShow();
        }
    }

    public void OnAnimationComplete()
    {
        windowAnimator.enabled = false;
    }
}
