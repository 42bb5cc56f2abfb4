/*
 * Runs a repeating limited-time offer on a 6-day cycle anchored at a start time kept in storage.
 * The first 3 days sell bank items and the last 3 show a coming-soon state. Initialization
 * normalizes the stored start, starts a one-second ticker that broadcasts the offer timer's
 * remaining time through OnUpdateTimer, and schedules OfferComplete for the next phase boundary.
 * Show wires up the window. A purchase credits coins and records the item id so the item stays
 * hidden. Once every item is bought, the sale phase ends early.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

public class OfferController : BaseWindowController {

    OfferWindow view;
    int currentItem;

    UTimer _updateTimer;
    UTimer _offerTimer;
    /// <summary>
    /// Raised every second with the offer timer's remaining time as "HH:MM:SS"; an open window
    /// subscribes between Show and CloseWindow.
    /// </summary>
    public static event Action<string> OnUpdateTimer;

    /// <summary>
    /// Maps each item id to its purchase unix time; it is loaded from storage on Show and written
    /// back after each successful purchase.
    /// </summary>
    Dictionary<string, int> _purchasedOffers;

    public const int OFFER_DURATION = 259200; //3 дня
    public const int OFFER_PAUSE_DURATION = 259200; //3 дня
    public const int OFFER_CYCLE_DURATION = 518400; //6 дней
    bool _wasSuccessBuy;

    public bool OfferAvailable {
        get {
            return LeftTime > 0;
        }
    }

    /// <summary>
    /// Example with start 0: at now 100000 the result is 259200 - 100000 = 159200 seconds of sale
    /// left; at now 300000 it is -40800, which means the pause phase.
    /// </summary>
    int LeftTime {
        get {
            int offerStartTime = StorageManager.GetOfferStartTime();
            int currentTime = Globals.GetUnixTime();
            // The modulo folds elapsed time into the current cycle, so the phases repeat without
            // storing a new start.
            int oldTime = (currentTime - offerStartTime) % OFFER_CYCLE_DURATION;
            return OFFER_DURATION - oldTime;
        }
    }

    public OfferController () {
    }

    public override void Initizalization (Windows type, ILogicViewWindow manager) {
        base.Initizalization(type, manager);
        var startTime = StorageManager.GetOfferStartTime();
        // Zero means no start is stored yet, so the first launch begins a sale phase now.
        if (startTime == 0) {
            StorageManager.SetOfferStartTime(Globals.GetUnixTime());
        } else {
            int currTime = Globals.GetUnixTime();
            if (currTime - startTime > OFFER_CYCLE_DURATION) {
                StorageManager.CleanPurchasedOffers();
                // Example: with the start 600000 seconds ago, dif = 600000 % 518400 = 81600, so
                // the start moves to the beginning of the current cycle, and purchases from
                // earlier cycles are cleared.
                var dif = (currTime - startTime) % OFFER_CYCLE_DURATION;
                StorageManager.SetOfferStartTime(currTime - dif);
            }
        }

        _updateTimer = UTimer.SetInterval(UpdateEvent, 1);
        InitOfferTimer();
    }

    void InitOfferTimer () {
        int leftTime = LeftTime;
        if (LeftTime <= 0) {
            // In the pause phase the timer fires at the end of the pause: OFFER_DURATION plus the
            // negative left time, for example 259200 - 40800 = 218400 seconds.
            _offerTimer = UTimer.SetTimeout(OfferComplete, OFFER_DURATION + leftTime);
        } else {
            _offerTimer = UTimer.SetTimeout(OfferComplete, leftTime);
        }
    }

    void UpdateEvent () {
        // The ticker broadcasts nothing until the offer timer exists.
        if (_offerTimer == null) {
            return;
        }

        if (OnUpdateTimer != null) {
            OnUpdateTimer(_offerTimer.GetTimeString("HH:MM:SS"));
        }
    }

    public override void Show () {
        logicView.ShowWindow(_type, true);
        view = logicView.GetClass<OfferWindow>(_type);
        view.purchaseSuccessListener += SuccessBuy;
        view.purchaseFailListener += FailBuy;
        view.buttonClose.onClick.AddListener(CloseWindow);
        OnUpdateTimer += UpdatePopupTimer;
        _purchasedOffers = StorageManager.GetPurchasedOffers();
        if (_purchasedOffers != null) {
            view.HidePurchased(_purchasedOffers);
            // When every bank item has been bought, the window goes straight to coming soon and
            // prices are never set up.
            if (_purchasedOffers.Count == view.bankItems.Count) {
                ShowCommingSoon();
                return;
            }
        }

        view.SetUpPrices();
        if (!OfferAvailable) {
            ShowCommingSoon();
            return;
        }

        _wasSuccessBuy = false;
    }

    void ShowCommingSoon () {
        view.ShowCommingSoon();
    }

    void UpdatePopupTimer (string time) {
        view.SetLeftTime(time);
    }

    void OfferComplete () {
        InitOfferTimer();
        // The timer is rescheduled before the view check, so the cycle keeps running even before
        // any window has been shown; view is null only until the first Show.
        if (view == null) {
            return;
        }
        if (OfferAvailable) {
            view.ShowItems();
        } else {
            ShowCommingSoon();
        }
    }

    void SuccessBuy (UnityEngine.Purchasing.Product product) {
        GameCore.Instance.User.AddBalance(Globals.bankOfferInfo[product.definition.id]);
        GameEvents.Dispatch(GameEvents.ON_PAYMENT_SUCCESS, null);
        if (_purchasedOffers == null) {
            _purchasedOffers = new Dictionary<string, int>();
        }
        if (!_purchasedOffers.ContainsKey(product.definition.id)) {
            // Only the first purchase time of an id is kept.
            _purchasedOffers.Add(product.definition.id, GameCore.Instance.currentUnixTime);
        }
        view.HidePurchased(_purchasedOffers);
        StorageManager.SetPurchasedOffers(_purchasedOffers);
        if (_purchasedOffers.Count == view.bankItems.Count) {
            GameCore.Instance.User.KillOfferTimer();
            ShowCommingSoon();
            // Backdating the start by OFFER_DURATION makes LeftTime 0 now, so the pause begins at
            // once, and the rebuilt timer fires 259200 seconds later.
            StorageManager.SetOfferStartTime(GameCore.Instance.currentUnixTime - OFFER_DURATION);
            UTimer.RemoveTimer(_offerTimer);
            InitOfferTimer();
        }

        TrackService.TrackIAPSuccess(product);

        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseSuccess).Show();
        _wasSuccessBuy = true;
    }

    void FailBuy (UnityEngine.Purchasing.Product product, PurchaseFailureReason reason) {
        TrackService.TrackIAPFail(product, reason);
        GameCore.Instance.windowControlManager.GetControl(Windows.PurchaseFail).Show();
    }

    void CloseWindow () {
        OnUpdateTimer -= UpdatePopupTimer;
        ClearListener();
        logicView.CloseWindowByType(_type, null, true);
        // The ad rule counter gets a different rule when at least one purchase succeeded since
        // Show.
        AppodealRuler.UpdateRuleCounter(_wasSuccessBuy ? AppodealRuler.Rule.BuyShowReset : AppodealRuler.Rule.CloseBankPopup);
    }

    void ClearListener () {
        view.purchaseSuccessListener -= SuccessBuy;
        view.purchaseFailListener -= FailBuy;
        view.buttonClose.onClick.RemoveListener(CloseWindow);
    }
}
