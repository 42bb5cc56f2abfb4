/*
 * Drives the coin bank window. It wires purchase results, the close and bonus-collect buttons, and
 * a one-second interval that redraws the hourly bonus progress. Show must run first because every
 * handler uses the view it fetches. CloseWindow removes the purchase, close-button and game-event
 * subscriptions and stops the interval. A purchase made in between sets _wasSuccessBuy, which
 * decides at close whether an interstitial plays and which ad rule counter is bumped. The
 * hourly-bonus reward video is offered at most once per REWARD_VIDEO_PURPOSE_INTERVAL seconds, and
 * only while a bonus timer runs.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class BankController : BaseWindowController {
    BankWindow view;
    private int currentItem;

    private UTimer _updateProgressTimer;

    private const int REWARD_VIDEO_PURPOSE_INTERVAL = 24 * 60 * 60; // 24 часа

    public override void Show()
    {
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<BankWindow>(_type);
        // These are added with += on every Show, so each Show has to be paired with CloseWindow,
        // which removes them; otherwise a purchase would be credited twice.
        view.purchaseSuccessListener += SuccessBuy;
        view.purchaseFailListener += FailBuy;

        view.buttonClose.onClick.AddListener(CloseWindow);

        GameEvents.addListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.addListener(GameEvents.BONUS_SET_TIMER, SetBonusTimer);

        view.buttonCollect.onClick.AddListener(OnCollectBonusButtonClicked);

        // Drawn once immediately so the first second doesn't show stale progress, then redrawn
        // every second.
        UpdateBonusProgress();
        _updateProgressTimer = UTimer.SetInterval(UpdateBonusProgress, 1f);

        view.animationCompleteEvent.OnAnimationComplete += OnCompleteCoinsAnimation;

        // Reset on each opening so that a purchase from an earlier visit doesn't skip this visit's
        // close interstitial.
        _wasSuccessBuy = false;

        if (StorageManager.IsUserPayer())
        {
            view.ShowOptionalItem();
        }
        else
        {
            view.ShowCheapItem();
        }

        // When offline, item clicks open the no-internet window instead and the IAP buttons are
        // disabled, so no purchase can start.
        if (!InternetChecker.IsInternet())
        {
            view.SetItemsOnClick(() =>
            {
                GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show();
            });
            view.DisableIAPButtons();
        }

        AdvertismentManager.CasheInterstitial();

        if (AllowRewardVideoPurpose())
        {
            view.ShowAdRewardTip();
        }
        else
        {
            view.HideAdRewardTip();
        }

        view.SetUpPrices();
    }

    private void UpdateBonusProgress()
    {
        // The interval stops itself once there is no view to draw into.
        if (view == null) {
            UTimer.RemoveTimer(_updateProgressTimer);
            return;
        }

        // Starts from the ready state: full bar, empty time text, prize shown. A running
        // BonusTimer then overrides all three.
        view.TimerText.text = string.Empty;
        view.SetBonusProgress(1f);

        view.ShowPrize();

        if (EventsManager.BonusTimer == null) {
            return;
        }

        // The bar fills as leftTime falls and is full when it reaches zero.
        view.SetBonusProgress(1f - (EventsManager.BonusTimer.leftTime / EventsManager.HOURLY_BONUS_TIMER_DELAY));
        view.TimerText.text = EventsManager.BonusTimer.GetTimeString("MM:SS");

        view.HidePrize();
    }

    private void OnCollectBonusButtonClicked()
    {
        // No timer means the bonus is ready, so it is collected and the collect animation plays
        // from its start. With a timer running, the click offers the reward video instead, but
        // only when that is allowed.
        if (EventsManager.BonusTimer == null)
        {
            GameEvents.Dispatch(GameEvents.CLICK_BONUS, null, true);
            view.collectBonusAnimator.enabled = true;
            view.collectBonusAnimator.Play(0);
        }
        else if (AllowRewardVideoPurpose())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show(AdvertismentManager.Showpoint.HourlyBonus);
            view.HideAdRewardTip();
        }
    }

    private bool AllowRewardVideoPurpose()
    {
        // True only while a bonus timer runs and at least 86400 seconds have passed since the last
        // offer. For example, 90000 seconds elapsed allows it and 3600 does not.
        return (EventsManager.BonusTimer != null && !(REWARD_VIDEO_PURPOSE_INTERVAL > GameCore.Instance.currentUnixTime - StorageManager.GetLastHourlyBonusRewardVideoPurposeTime()));
    }

    private void SetBonusTimer(object data)
    {
        UpdateBonusProgress();

        if (AllowRewardVideoPurpose())
        {
            view.ShowAdRewardTip();
        }
        else
        {
            view.HideAdRewardTip();
        }
    }

    private void RespawnBonus(object data)
    {
        // The timer is cleared first so that the redraw shows the ready state.
        EventsManager.BonusTimer = null;
        UpdateBonusProgress();
        view.HideAdRewardTip();
    }

    void SuccessBuy(Product product)
    {
        // The coin amount comes from Globals.bankInfo, keyed by the store product ID.
        GameCore.Instance.User.AddBalance(Globals.bankInfo[product.definition.id]);
        GameEvents.Dispatch(GameEvents.ON_PAYMENT_SUCCESS, null, true);
        TrackService.TrackIAPSuccess(product);
        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseSuccess).Show();
        _wasSuccessBuy = true;
    }

    void FailBuy(Product product, PurchaseFailureReason reason)
    {
        TrackService.TrackIAPFail(product, reason);
        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseFail).Show();
    }

    private void CloseWindow()
    {
        // Listeners are cleared before the window closes. view is still referenced afterwards, so
        // the animator can be switched off after the close.
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
        view.collectBonusAnimator.enabled = false;
        UTimer.RemoveTimer(_updateProgressTimer);
        // After a purchase the AfterIAP rule is counted and no interstitial plays. Otherwise
        // BankClose is counted and the no-pay interstitial is requested.
        AppodealRuler.UpdateRuleCounter(_wasSuccessBuy ? AppodealRuler.Rule.AfterIAP : AppodealRuler.Rule.BankClose);

        if (!_wasSuccessBuy)
        {
            AdvertismentManager.PlayInterstitial(AdvertismentManager.Showpoint.BankCloseNoPay);
        }
    }

    private void ClearListener()
    {
        view.purchaseSuccessListener -= SuccessBuy;
        view.purchaseFailListener -= FailBuy;
        view.buttonClose.onClick.RemoveListener(CloseWindow);
        GameEvents.removeListener(GameEvents.RESPAWN_BONUS, RespawnBonus);
        GameEvents.removeListener(GameEvents.BONUS_SET_TIMER, SetBonusTimer);
    }


    private bool _wasSuccessBuy;

    private void OnCompleteCoinsAnimation()
    {
        // Runs when the coin animation ends: it stops the animator and hides the particles until
        // the next collect.
        view.collectBonusAnimator.enabled = false;
        view.coinsParticles.SetActive(false);
    }
}
