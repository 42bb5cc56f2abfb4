/*
 * Runs the big-win popup. Show stores the win amount, the window's eWinValueShow starts a
 * count-up, and when that finishes the extra-reward video may be offered once per 24 hours. An
 * ON_EXTRA_BIG_WIN_REWARD event raises the shown win by EXTRA_BIG_WIN_MULTIMPLIER and credits the
 * difference. Close unhooks the handlers and passes control on to the rate-us popup and game
 * events.
 */
using UnityEngine;
using UnityEngine.Events;

public class BigWinController : BaseWindowController {
    public const float EXTRA_BIG_WIN_MULTIMPLIER = 1.1f;

    private BigWinWindow _view;

    private int _winAmount;

    private const int REWARD_VIDEO_PURPOSE_INTERVAL = 24 * 60 * 60; // 24 часа

    public override void Show(params object[] list) {
        logicView.ShowWindow(_type, false);
        _view = logicView.GetClass<BigWinWindow>(_type);
        _view.gameObject.SetActive(true);
        _view.eWinValueShow += OnWindowValueShow;
        // list[0] must be a boxed int, or this cast throws.
        _winAmount = (int) list[0];
        _view.btnClose.onClick.AddListener(Close);

        GameEvents.addListener(GameEvents.ON_EXTRA_BIG_WIN_REWARD, OnExtraBigWinReward);
    }

    private void OnWindowValueShow()
    {
        // Resets the counter to zero so the count-up always starts from nothing.
        _view.winValueText.SetTextValue(0);
        _view.winValueText.PlayFluent(_winAmount, OnFluentAnimationComplete);
    }

    private void OnFluentAnimationComplete()
    {
        if (!(REWARD_VIDEO_PURPOSE_INTERVAL > GameCore.Instance.currentUnixTime - StorageManager.GetLastBigWinExtraRewardVideoPurposeTime()))
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show(AdvertismentManager.Showpoint.BigWinExtraBonus);

        }
    }


    private void OnExtraBigWinReward(object data)
    {
        // The result is truncated to int. A win of 1000 becomes 1100 and adds 100 coins, while a
        // win of 15 becomes 16 and adds only 1.
        var winAmount = (int)(_winAmount * EXTRA_BIG_WIN_MULTIMPLIER);
        _view.winValueText.PlayFluent(winAmount, null);

        var coinsToAdd = winAmount - _winAmount;

        GameCore.Instance.User.AddBalance(coinsToAdd);

        // Holds the added coins first and the new total second.
        var eventData = new[] { coinsToAdd , winAmount};
        GameEvents.Dispatch(GameEvents.ON_EXTRA_BIG_WIN_REWARD_RECIEVE, eventData, true);
    }

    private void Close()
    {
        ClearListener();
        logicView.CloseWindowByType(_type, null, false);

        if (RateUsController.AllowToSHowPopupOnEvent())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.RateUs).Show(RateUsOpenPoint.BigWin);
        }
        GameEvents.Dispatch(GameEvents.ON_BIG_WIN_COMPLETE,null, true);
        AppodealRuler.UpdateRuleCounter(AppodealRuler.Rule.BigWin);

        GameEvents.removeListener(GameEvents.ON_EXTRA_BIG_WIN_REWARD, OnExtraBigWinReward);
    }

    private void ClearListener() {
        _view.btnClose.onClick.RemoveListener(Close);
    }
}
