using System.Linq;
using SlotCore;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The daily bonus slot, the safe game and the bonus shop, entered from the lobby's mini-game buttons.</summary>
public class BonusSceneTests
{
    static UserInfo User { get { return GameCore.Instance.User; } }

    static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

    static T View<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    /// <summary>Boots into the lobby and presses the daily slot's ("dailyGameBtn") or the safe's ("safeGameBtn") button.</summary>
    static void Enter(string button)
    {
        Isolated.Boot();
        Find<Button>("LobbyView/" + button + "/btnBonus").onClick.Invoke();
        Engine.Run(1.5f);
    }

    /// <summary>The symbol each reel of the bonus slot shows in its window (null while it turns).</summary>
    static string[] Shown()
    {
        return View<SimpleSlot>().GetComponentsInChildren<SimpleSlotReel>().Select(reel => reel.transform.Cast<Transform>()
            .Where(s => s.localPosition.y == 0).Select(s => s.name.Replace("(Clone)", "")).FirstOrDefault()).ToArray();
    }

    /// <summary>Runs hours of game time in frames of ten seconds.</summary>
    static void RunLong(float seconds)
    {
        Time.deltaTime = Time.fixedDeltaTime = 10f;
        Engine.Run(seconds);
        Time.deltaTime = 1f / 60f;
        Time.fixedDeltaTime = 0.02f;
    }

    [Fact]
    public void Bonus_slot_spins_take_a_game_each_pay_a_repeated_symbol_and_stop_at_no_games()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        User.DailyGame.AddGameCount(19);
        Enter("dailyGameBtn");
        Assert.Equal("BonusGame", Engine.ActiveScene);
        var spin = Find<Button>("SimpleSlotController/_buttonSpin");
        var purchase = GameObject.Find("LoadBonusGame/_purchaseButton");
        Assert.False(purchase.activeSelf);
        int total = 0;
        for (int games = 20; games > 0; games--)
        {
            int coins = User.Coins;
            spin.onClick.Invoke();
            Assert.Equal(games - 1, User.DailyGame.CountBonusSpin);
            Assert.Equal((games - 1).ToString(), Find<Text>("LoadBonusGame/_txtSpinAmount").text);
            Engine.Run(0.25f);
            var turning = Shown();
            Assert.True(turning[0] == null && turning[2] != null, "the first reel starts first");
            Engine.Run(7f);
            var shown = Shown();
            var symbol = Player.BonusSymbols.FirstOrDefault(s => shown.Count(name => name == s.name) > 1);
            int prize = symbol.name == null ? 0 : shown.Count(name => name == symbol.name) == 2 ? symbol.doubleWin : symbol.tripleWin;
            Assert.Equal(coins + prize, User.Coins);
            total += prize;
        }
        Assert.True(total > 0);
        Assert.Equal(total.ToString(), Find<TextMeshPro>("LoadBonusGame/_txtWinPrize").text);
        Assert.False(spin.interactable);
        Assert.True(purchase.activeSelf);
        spin.onClick.Invoke();
        Assert.Equal(0, User.DailyGame.CountBonusSpin);
        Isolated.NoErrors();
    }

    [Fact]
    public void Bonus_slot_cooldown_gives_back_exactly_one_game_after_4_hours()
    {
        if (Isolated.Redirect()) return;
        Enter("dailyGameBtn");
        var spin = Find<Button>("SimpleSlotController/_buttonSpin");
        spin.onClick.Invoke();
        Engine.Run(7f);
        Assert.InRange(User.DailyGame.BonusTimer.leftTime, 14390f, 14400f);
        Assert.False(spin.interactable);
        RunLong(14400f);
        Assert.Equal(1, User.DailyGame.CountBonusSpin);
        Assert.Null(User.DailyGame.BonusTimer);
        Assert.Equal("1", Find<Text>("LoadBonusGame/_txtSpinAmount").text);
        Assert.True(spin.interactable);
        Isolated.NoErrors();
    }

    [Fact]
    public void Without_spins_the_ad_tip_shows_and_purchase_opens_the_spin_shop_with_a_video_that_adds_a_spin()
    {
        if (Isolated.Redirect()) return;
        StoreStandIn.Prices["bonus_spin_3"] = 2.5m;
        Enter("dailyGameBtn");
        var tip = GameObject.Find("LoadBonusGame/_adsRewardTip");
        Assert.False(tip.activeSelf);
        Find<Button>("SimpleSlotController/_buttonSpin").onClick.Invoke();
        Engine.Run(7f);
        Assert.True(tip.activeSelf);
        Find<Button>("LoadBonusGame/_purchaseButton").onClick.Invoke();
        Assert.False(tip.activeSelf);
        var shop = View<BankBonusWindow>();
        Assert.Equal(new[] { "1 Вращение", "3 Вращения", "9 Вращений" }, shop.bankBonusTexts.Select(text => text.text));
        Assert.Equal("bonus_spin_3", shop.bankBonusItems[1].GetProductID());
        Assert.Equal("2.5 USD", shop.bankBonusItems[1].priceText.text);
        View<RewardVideoPurposeWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => User.DailyGame.CountBonusSpin == 1, 2f));
        Assert.Null(User.DailyGame.BonusTimer);
        Assert.True(Find<Button>("SimpleSlotController/_buttonSpin").interactable);
        Assert.Equal("1", Find<Text>("LoadBonusGame/_txtSpinAmount").text);
        Isolated.NoErrors();
    }

    [Fact]
    public void Bonus_slot_prize_table_opens_and_lobby_leaves_with_the_interstitial()
    {
        if (Isolated.Redirect()) return;
        Enter("dailyGameBtn");
        Find<Button>("LoadBonusGame/_buttonPrizeTable").onClick.Invoke();
        View<BonusTableWindow>().buttonClose.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => View<BonusTableWindow>() == null, 2f));
        Find<Button>("LoadBonusGame/_buttonLobby").onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "lobby", 2f));
        Assert.Equal("BackToLobby", Appodeal.Shown.Last());
        Isolated.NoErrors();
    }
}
