/*
 * Drives the coin shop end to end through its buttons. Each test boots into the lobby or a slot
 * and presses Shop or Sale. It then checks coins, windows, saved preferences, tracked events and
 * shown ads. StoreStandIn.Prices and StoreStandIn.Pays decide the displayed cost and whether a
 * purchase succeeds, so they are set before the item is pressed. Restart tests set up a data
 * folder and run two public phases in order, and the second phase sees what the first saved.
 */
using System.Linq;
using System.Threading;
using AppodealAds.Unity.Api;
using SlotCore;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The coin bank with its hourly block, the offer, and buying through the store, from the lobby.</summary>
public class ShopTests
{
    /// <summary>
    /// Unity's FindObjectOfType returns the first active instance or null, so Assert.Null on a
    /// window means it is closed or was never opened.
    /// </summary>
    static T View<T>() where T : BaseWindow { return Object.FindObjectOfType<T>(); }
    static LobbyView Lobby { get { return Object.FindObjectOfType<LobbyView>(); } }
    static UserInfo User { get { return GameCore.Instance.User; } }

    /// <summary>Boots into the lobby and opens the bank with its Shop button.</summary>
    static BankWindow OpenBank()
    {
        Isolated.Boot();
        Lobby.buttonShop.onClick.Invoke();
        return View<BankWindow>();
    }

    /// <summary>
    /// First throws when no item carries the id, so a missing product fails the test here rather
    /// than at a later assert.
    /// </summary>
    static BankItem Item(BankWindow bank, string id) { return bank.bankItems.First(item => item.GetProductID() == id); }

    /// <summary>
    /// Presses the item's button as a tap would; the outcome depends on StoreStandIn.Pays at that
    /// moment.
    /// </summary>
    static void Buy(BankItem item) { item.GetComponent<Button>().onClick.Invoke(); }

    /// <summary>
    /// The half-second run lets the window finish closing before the next lookup, so
    /// View&lt;T&gt;() no longer finds it.
    /// </summary>
    static void Close(Button button)
    {
        button.onClick.Invoke();
        Engine.Run(0.5f);
    }

    [Fact]
    public void Shop_opens_the_bank_with_the_stores_prices_and_the_cheap_item_for_a_new_player()
    {
        if (Isolated.Redirect()) return;
        // Set before OpenBank so the bank shows it; shop_coins_1 gets no price and is expected to
        // read 0 USD.
        StoreStandIn.Prices["shop_coins_3"] = 4.99m;
        var bank = OpenBank();
        // Ids must come back as shop_coins_1 through shop_coins_7, in that order.
        Assert.Equal(Enumerable.Range(1, 7).Select(i => "shop_coins_" + i), bank.bankItems.Select(item => item.GetProductID()));
        Assert.Equal("4.99 USD", Item(bank, "shop_coins_3").textCost.text);
        Assert.Equal("0 USD", Item(bank, "shop_coins_1").textCost.text);
        // A new player sees the cheap item and not the optional one; after a paid purchase the
        // next test expects the reverse.
        Assert.True(bank.cheapItem.gameObject.activeSelf);
        Assert.False(bank.optionalItem.gameObject.activeSelf);
        Isolated.NoErrors();
    }

    [Fact]
    public void A_paid_purchase_adds_the_coins_marks_a_payer_and_shows_success_then_the_payer_sees_the_optional_item()
    {
        if (Isolated.Redirect()) return;
        var bank = OpenBank();
        bool paid = false;
        GameEvents.addListener(GameEvents.ON_PAYMENT_SUCCESS, data => paid = true);
        StoreStandIn.Pays = true;
        Buy(Item(bank, "shop_coins_2"));
        // A new player starts with 1000 coins and shop_coins_2 adds 12000, so 13000 is expected.
        Assert.Equal(1000 + 12000, User.Coins);
        Assert.True(paid);
        Assert.Contains(AppMetrica.Instance.Events, e => e.Name == "IAPSucces" && (string)e.Parameters["productID"] == "shop_coins_2");
        // The payer flag is kept in PlayerPrefs and switches the math config to PAYER.
        Assert.True(PlayerPrefs.HasKey("IS_USER_PAYER"));
        Assert.Equal(ConfigType.PAYER, MathLogicController.CurrentConfigType);
        Assert.NotNull(View<PurchaseSuccessWindow>());

        Close(View<PurchaseSuccessWindow>().buttonOK);
        Close(bank.buttonClose);
        // Closing the bank after a purchase counts the AfterIAP ad rule once and must not show the
        // BankCloseNoPay ad, unlike the close without a purchase tested below.
        Assert.Equal(1, PlayerPrefs.GetInt("APPODEAL_RULE_AfterIAP"));
        Assert.DoesNotContain("BankCloseNoPay", Appodeal.Shown);
        // Reopening the bank reads the payer state again: the cheap item is now hidden and the
        // optional item shown.
        Lobby.buttonShop.onClick.Invoke();
        bank = View<BankWindow>();
        Assert.False(bank.cheapItem.gameObject.activeSelf);
        Assert.True(bank.optionalItem.gameObject.activeSelf);
        Isolated.NoErrors();
    }

    [Fact]
    public void An_unpaid_purchase_shows_the_failure_and_adds_nothing()
    {
        if (Isolated.Redirect()) return;
        var bank = OpenBank();
        // StoreStandIn.Pays is left unset here and the store is expected to decline: coins stay at
        // 1000, the fail window opens and the event reason is PaymentDeclined.
        Buy(Item(bank, "shop_coins_1"));
        Assert.Equal(1000, User.Coins);
        Assert.NotNull(View<PurchaseFailWindow>());
        Assert.Null(View<PurchaseSuccessWindow>());
        Assert.Contains(AppMetrica.Instance.Events, e => e.Name == "IAPFail" && (string)e.Parameters["reason"] == "PaymentDeclined");
        Assert.False(PlayerPrefs.HasKey("IS_USER_PAYER"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Offline_the_items_open_no_internet_and_buy_nothing()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Reachability is cut after boot but before the bank opens; Pays is then set true, to show
        // that even a paying store adds nothing while offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        Lobby.buttonShop.onClick.Invoke();
        var bank = View<BankWindow>();
        StoreStandIn.Pays = true;
        Buy(Item(bank, "shop_coins_1"));
        Assert.NotNull(View<NoInternetWindow>());
        // Every item's IAPButton is disabled, not only the one pressed.
        Assert.All(bank.bankItems, item => Assert.False(item.GetComponent<IAPButton>().enabled));
        Assert.Equal(1000, User.Coins);
        Assert.Null(View<PurchaseSuccessWindow>());
        Isolated.NoErrors();
    }

    [Fact]
    public void Closing_the_bank_without_a_purchase_shows_the_bank_close_interstitial()
    {
        if (Isolated.Redirect()) return;
        var bank = OpenBank();
        Close(bank.buttonClose);
        Assert.Null(View<BankWindow>());
        // The BankClose rule counter reaches 1 and the last ad shown is the BankCloseNoPay
        // placement.
        Assert.Equal(1, PlayerPrefs.GetInt("APPODEAL_RULE_BankClose"));
        Assert.Equal("BankCloseNoPay", Appodeal.Shown.Last());
        Isolated.NoErrors();
    }

    [Fact]
    public void The_banks_hourly_block_claims_counts_down_and_claims_again_after_a_reopen()
    {
        if (Isolated.Redirect()) return;
        var bank = OpenBank();
        // Claiming adds 150 to the starting 1000 and starts the shared EventsManager.BonusTimer,
        // which keeps running while the bank is closed.
        bank.buttonCollect.onClick.Invoke();
        Assert.Equal(1150, User.Coins);
        Assert.NotNull(EventsManager.BonusTimer);
        // After 1.01 s the hour reads 59:59; 60 s more makes 61 s, so 58:59 and a fill of 61/3600
        // ≈ 0.017, compared to two decimals.
        Engine.Run(1.01f);
        Assert.Equal("59:59", bank.TimerText.text);
        Engine.Run(60f);
        Assert.Equal("58:59", bank.TimerText.text);
        Assert.Equal(61f / 3600f, bank._bonusProgressFill.fillAmount, 2);
        Assert.False(bank.prizeGroup.activeSelf);

        Close(bank.buttonClose);
        Lobby.buttonShop.onClick.Invoke();
        bank = View<BankWindow>();
        // With the 0.5 s close, 1.01 + 60 + 0.5 + 3540 ≈ 3601.5 s have passed, just over the hour.
        // The timer is therefore cleared, its text is empty and the prize group shows again. A
        // second claim gives 1150 + 150 = 1300.
        Engine.Run(3540f);
        Assert.Null(EventsManager.BonusTimer);
        Assert.Equal("", bank.TimerText.text);
        Assert.True(bank.prizeGroup.activeSelf);
        bank.buttonCollect.onClick.Invoke();
        Assert.Equal(1300, User.Coins);
        Isolated.NoErrors();
    }

    [Fact]
    public void Sale_opens_the_offer_with_the_time_left_in_its_three_day_window()
    {
        if (Isolated.Redirect()) return;
        StorageManager.SetOfferStartTime(Globals.GetUnixTime() - 86400 - 100); // a day into the window
        Isolated.Boot();
        Lobby.buttonSale.onClick.Invoke();
        var offer = View<OfferWindow>();
        Engine.Run(1.01f);
        // Worked trace: a 259200 s window started 86500 s ago leaves 172700 s, that is 47 h 58 min
        // 20 s, so one second later the text begins 47:58:.
        Assert.StartsWith("47:58:", offer.textLeftTime.text);
        Assert.True(offer.items.activeSelf);
        Assert.False(offer.commingSoon.activeSelf);
        // Exactly three offer products in this order; the restart test below presses them by index
        // 0 to 2.
        Assert.Equal(new[] { "offer_coins_1", "offer_coins_2", "offer_coins_3" }, offer.bankItems.Select(item => item.GetProductID()));
        Isolated.NoErrors();
    }

    [Fact]
    public void Bought_offers_stay_hidden_after_a_restart_and_all_bought_is_coming_soon_until_the_next_window()
    {
        // Both phases share this data folder. Isolated.Run starts each phase by name, so the phase
        // methods are public and carry no Fact attribute.
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(BuyTwoOffers));
        Isolated.Run(GetType(), nameof(BuyTheLastOffer));
    }

    static OfferWindow OpenOffer()
    {
        Isolated.Boot();
        Lobby.buttonSale.onClick.Invoke();
        return View<OfferWindow>();
    }

    public void BuyTwoOffers()
    {
        var offer = OpenOffer();
        StoreStandIn.Pays = true;
        Buy(offer.bankItems[0]);
        Buy(offer.bankItems[2]);
        // Items 0 and 2 add 20000 and 120000 to the starting 1000, 141000 in all; only item 1
        // stays visible.
        Assert.Equal(1000 + 20000 + 120000, User.Coins);
        Assert.Equal(new[] { false, true, false }, offer.bankItems.Select(item => item.gameObject.activeSelf));
        Assert.True(offer.items.activeSelf);
        // Quitting ends this phase, so the next phase boots from what was saved.
        Engine.Quit();
        Isolated.NoErrors();
    }

    public void BuyTheLastOffer()
    {
        var offer = OpenOffer();
        // After the restart the two bought items are still hidden, so the set of bought offers was
        // kept.
        Assert.Equal(new[] { false, true, false }, offer.bankItems.Select(item => item.gameObject.activeSelf));
        StoreStandIn.Pays = true;
        Buy(offer.bankItems[1]);
        // Item 1 adds 50000: 141000 + 50000 = 191000. With nothing left to buy, the items group
        // gives way to the coming-soon panel.
        Assert.Equal(141000 + 50000, User.Coins);
        Assert.False(offer.items.activeSelf);
        Assert.True(offer.commingSoon.activeSelf);
        Engine.Run(1.01f);
        // 71:59 is just under 72 hours, the full three days of the pause.
        Assert.StartsWith("71:59:", offer.textLeftTime.text); // the pause: the next window in 3 days
        Isolated.NoErrors();
    }

    [Fact]
    public void Outside_its_window_the_offer_is_coming_soon_and_its_timer_ends_and_rearms_while_closed()
    {
        if (Isolated.Redirect()) return;
        // Only one second of the window is left at boot. The engine run gives the timer frames to
        // end and rearm while the offer window is still closed, so on opening it shows a fresh
        // 71:59: pause.
        StorageManager.SetOfferStartTime(Globals.GetUnixTime() - OfferController.OFFER_DURATION + 1);
        Isolated.Boot();
        Thread.Sleep(1500); // the window's last second passes on the clock
        Engine.Run(3f);
        Lobby.buttonSale.onClick.Invoke();
        var offer = View<OfferWindow>();
        Engine.Run(1.01f);
        Assert.True(offer.commingSoon.activeSelf);
        Assert.False(offer.items.activeSelf);
        Assert.StartsWith("71:59:", offer.textLeftTime.text);
        Isolated.NoErrors();
    }

    [Fact]
    public void A_purchase_in_a_slot_reloads_it_and_success_ok_waits_for_the_compute()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Resident);
        var controller = GameCore.Instance.slotController;
        // In a slot, the top bar's Shop control is pressed by calling its OnMouseUp, not through
        // onClick.
        Engine.Call(Object.FindObjectOfType<TopView>().buttonShop, "OnMouseUp");
        StoreStandIn.Pays = true;
        Buy(Item(View<BankWindow>(), "shop_coins_1"));
        var ok = View<PurchaseSuccessWindow>().buttonOK;
        // OK stays disabled until the reloaded slot has computed. RunUntil polls for up to 60 s
        // and sleeps 1 ms per poll, so time also passes on the real clock.
        Assert.False(ok.interactable);
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return ok.interactable; }, 60f));
        // A new slotController instance shows the slot was reloaded; 1000 + 5000 = 6000 means
        // shop_coins_1 gave 5000 coins here.
        Assert.NotSame(controller, GameCore.Instance.slotController);
        Assert.Equal(6000, User.Coins);
        Isolated.NoErrors();
    }
}
