/*
 * Runs the win reward sequence as a chain of fades, each started by the previous one's completion.
 * The chain shows the rising climber for the chosen rope, then the winning climber, the flag and
 * the prize panel, then a text counter from zero to the prize, after which the caller's callback
 * runs. Reset hides every piece so the chain can replay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class ClimberWinZone : MonoBehaviour
{
    [SerializeField]
    private float _showRizePersonageDuration = 1.5f;

    [SerializeField]
    private Fade _winPersonage;

    [SerializeField]
    private Fade _winFlag;

    [SerializeField]
    private float _showWinPersonageDuration = 1.5f;

    [SerializeField]
    private float _showFlagDuration = 1.5f;

    [SerializeField]
    private float _showTextWinPrizeDuration = 1.5f;

    [SerializeField]
    private List<Fade> _risePersonages;

    [SerializeField]
    private FluentText _txtWinrize;

    [SerializeField]
    private Fade _winPrizePanel;

    private Action _onRewardingComplete;
    private int _prizeAmount;

    private Fade _risePersonage;

    public void Reset()
    {
        _txtWinrize.gameObject.SetActive(false);
        _winFlag.gameObject.SetActive(false);
        _winPersonage.gameObject.SetActive(false);
        _risePersonages.ForEach((Fade personage) =>
        {
            personage.gameObject.SetActive(false);
        });
        _winPrizePanel.gameObject.SetActive(false);
    }

	public void ShowWin(int ropeIndex, int prize, Action onComplete)
    {
        _prizeAmount = prize;
        _onRewardingComplete = onComplete;
        // ropeIndex selects which rise sprite is shown and must be a valid index into
        // _risePersonages.
        _risePersonage = _risePersonages[ropeIndex];
        _risePersonage.gameObject.SetActive(true);
        _risePersonage.PlayFadeIn(_showRizePersonageDuration, OnRisePersonageAnimationComplete);
    }

    private void OnRisePersonageAnimationComplete()
    {
        _winPersonage.gameObject.SetActive(true);
        _winPersonage.PlayFadeIn(_showWinPersonageDuration, OnWinPersonageCompleteAnimation);
        // The rise sprite fades out over a fifth of its fade-in time, 1.5 / 5 = 0.3 s with
        // defaults, while the win sprite fades in.
        _risePersonage.PlayFadeOut(_showRizePersonageDuration / 5f, null);
    }

    private void OnWinPersonageCompleteAnimation()
    {
        _winFlag.gameObject.SetActive(true);
        _winFlag.PlayFadeIn(_showFlagDuration, OnFlagCompleteAnimation);
    }

    private void OnFlagCompleteAnimation()
    {
        _winPrizePanel.gameObject.SetActive(true);
        _winPrizePanel.PlayFadeIn(_showTextWinPrizeDuration, OnShowWinPrizeAnimationComplete);
    }

    private void OnShowWinPrizeAnimationComplete()
    {
        _txtWinrize.gameObject.SetActive(true);
        // Zeroed before counting so the text starts at 0 rather than at a previous prize.
        _txtWinrize.SetTextValue(0);
        _txtWinrize.PlayFluent(_prizeAmount, _onRewardingComplete);
    }
}
