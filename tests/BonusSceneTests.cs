/*
 * Play the bonus scenes that the lobby's mini-game buttons open, the daily bonus slot and the safe
 * game, and check their game counts, cooldowns, prizes, shops and ways back to the lobby. The
 * helpers read the scene directly: Shown reads which symbol each reel has in its window, and Art
 * reads the digit at the end of a safe's prize sprite, which Open and PlayAndPickUp turn into
 * coins and multipliers. Prizes are recomputed from what the scene shows and compared with the
 * user's coins, so the tests hold whatever the draws are, except where Random is seeded. RunLong
 * covers cooldowns of hours in large frames.
 */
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

    /// <summary>Presses the lobby's daily slot ("dailyGameBtn") or safe ("safeGameBtn") button and waits out the intro.</summary>
    static void Enter(string button)
    {
        // Button paths run LobbyView/<button>/btnBonus, and the 1.5 s run lets the scene's intro
        // finish before the test presses anything.
        Find<Button>("LobbyView/" + button + "/btnBonus").onClick.Invoke();
        Engine.Run(1.5f);
    }

    /// <summary>The symbol each reel of the bonus slot shows in its window (null while it turns).</summary>
    static string[] Shown()
    {
        // The reel's child at local y exactly 0 is the one in the window; while the reel turns
        // none sits there, so FirstOrDefault gives null. "(Clone)" is stripped so the names match
        // Player.BonusSymbols.
        return View<SimpleSlot>().GetComponentsInChildren<SimpleSlotReel>().Select(reel => reel.transform.Cast<Transform>()
            .Where(s => s.localPosition.y == 0).Select(s => s.name.Replace("(Clone)", "")).FirstOrDefault()).ToArray();
    }

    /// <summary>Runs hours of game time in frames of ten seconds.</summary>
    static void RunLong(float seconds)
    {
        // With 10 s frames, a 14400 s cooldown takes 1440 frames instead of 864000 at 1/60 s; both
        // steps go back to 1/60 and 0.02 afterwards.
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
        // The user starts with one game, so adding 19 gives the 20 the loop counts down.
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
            // The count and its label drop on the press itself, before the reels stop.
            Assert.Equal(games - 1, User.DailyGame.CountBonusSpin);
            Assert.Equal((games - 1).ToString(), Find<Text>("LoadBonusGame/_txtSpinAmount").text);
            Engine.Run(0.25f);
            var turning = Shown();
            // A quarter second in, the first reel is turning while the third still shows a symbol.
            Assert.True(turning[0] == null && turning[2] != null, "the first reel starts first");
            Engine.Run(7f);
            var shown = Shown();
            // The first bonus symbol shown on two or more reels sets the prize: two of it pay
            // doubleWin and three pay tripleWin. When none repeats, FirstOrDefault gives the
            // default entry, whose null name scores 0.
            var symbol = Player.BonusSymbols.FirstOrDefault(s => shown.Count(name => name == s.name) > 1);
            int prize = symbol.name == null ? 0 : shown.Count(name => name == symbol.name) == 2 ? symbol.doubleWin : symbol.tripleWin;
            Assert.Equal(coins + prize, User.Coins);
            total += prize;
        }
        Assert.True(total > 0);
        Assert.Equal(total.ToString(), Find<TextMeshPro>("LoadBonusGame/_txtWinPrize").text);
        // With no games left, spin is not interactable, and a press by code still leaves the count
        // at 0.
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
        Isolated.Boot();
        Enter("dailyGameBtn");
        var spin = Find<Button>("SimpleSlotController/_buttonSpin");
        spin.onClick.Invoke();
        Engine.Run(7f);
        // The four-hour cooldown is 14400 s, and about 7 s have passed since the spin, so between
        // 14390 and 14400 remain.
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
        // The price is set before boot so the shop shows it; 2.5 appears as "2.5 USD".
        StoreStandIn.Prices["bonus_spin_3"] = 2.5m;
        Isolated.Boot();
        Enter("dailyGameBtn");
        var tip = GameObject.Find("LoadBonusGame/_adsRewardTip");
        Assert.False(tip.activeSelf);
        // This spends the one starting game, after which the ad tip shows.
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
        // Accepting the video that the shop opens with adds one spin and clears the cooldown
        // timer.
        Assert.True(Engine.RunUntil(() => User.DailyGame.CountBonusSpin == 1, 2f));
        Assert.Null(User.DailyGame.BonusTimer);
        Assert.True(Find<Button>("SimpleSlotController/_buttonSpin").interactable);
        Assert.Equal("1", Find<Text>("LoadBonusGame/_txtSpinAmount").text);
        Isolated.NoErrors();
    }

    [Fact]
    public void Bonus_slot_prize_table_opens_and_the_back_key_leaves_with_the_interstitial()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        Enter("dailyGameBtn");
        Find<Button>("LoadBonusGame/_buttonPrizeTable").onClick.Invoke();
        View<BonusTableWindow>().buttonClose.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => View<BonusTableWindow>() == null, 2f));
        // The back key asks to leave; OK goes to the lobby, and the last ad shown is the
        // BackToLobby interstitial.
        Isolated.PressBack();
        View<GoToLobbyWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "lobby", 2f));
        Assert.Equal("BackToLobby", Appodeal.Shown.Last());
        Isolated.NoErrors();
    }

    /// <summary>
    /// Coin prizes by the digit of the coins art: coins0 pays 100 and coins4 pays 1000.
    /// </summary>
    static readonly int[] SafeCoins = { 100, 250, 500, 750, 1000 };

    /// <summary>The index of the prize art an open safe shows in that renderer ("coins3" -> 3).</summary>
    static int Art(SafeBonusItem safe, string renderer)
    {
        var sprite = safe.transform.Find(renderer).GetComponent<SpriteRenderer>();
        Assert.True(sprite.enabled);
        // Only a one-digit suffix is read, the last character minus '0', so "scale2" gives 2.
        return sprite.sprite.name[sprite.sprite.name.Length - 1] - '0';
    }

    /// <summary>Clicks a safe, reads its prize art, then waits for its door.</summary>
    static int Open(SafeBonusItem safe, string renderer, float wait = 1.1f)
    {
        // Engine.Call sends OnMouseDown as a click; the art is read at once, and the wait covers
        // the door's opening.
        Engine.Call(safe, "OnMouseDown");
        int art = Art(safe, renderer);
        Engine.Run(wait);
        return art;
    }

    /// <summary>Starts a safe game, opens a safe in rounds 1 and 2 and picks up; the win.</summary>
    static int PlayAndPickUp()
    {
        var view = View<SafeGameView>();
        var safes = view.SafeItemsList;
        view.buttonSpin.onClick.Invoke();
        int coins = SafeCoins[Open(safes[0], "coins")];
        Assert.Equal("Round 2", Find<TextMeshPro>("SafeGameView/_textRound").text);
        // A multiplier art digit k multiplies by k + 1, so coins2 then scale1 win 500 × 2 = 1000.
        // No wait follows, since the pick-up comes next.
        int win = coins * (Open(safes[4], "scale", 0) + 1);
        Assert.True(view.buttonPickup.gameObject.activeSelf);
        view.buttonPickup.onClick.Invoke();
        return win;
    }

    [Fact]
    public void Safe_game_plays_coins_then_multiplier_then_double_or_half_and_pays_into_the_coins()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // One starting game plus 29 gives 30, so game n leaves 30 - n games, and 30 games are the
        // most the loop can play.
        User.StrongBoxGame.AddGameCount(29);
        Enter("safeGameBtn");
        var view = View<SafeGameView>();
        var safes = view.SafeItemsList;
        int starts = 0;
        var rewards = new System.Collections.Generic.List<int>();
        // The listeners count game starts and keep each finished game's reward, to compare with
        // the computed win.
        GameEvents.addListener("TrackEvent:BonusSafeStart", data => starts++);
        GameEvents.addListener("TrackEvent:BonusSafeComplete", data => rewards.Add(((BonusSafeCompleteContract)data).reward));
        // Seed 11 fixes the draws, so on every run the loop meets a doubled and a halved win
        // within its 30 games.
        Random.InitState(11);
        bool doubled = false, halved = false;
        for (int game = 1; !(doubled && halved); game++)
        {
            Assert.True(game < 30, "30 games without both a doubled and a halved win");
            int coins = User.Coins, win;
            if (game == 1)
                win = PlayAndPickUp();
            else
            {
                view.buttonSpin.onClick.Invoke();
                win = SafeCoins[Open(safes[0], "coins")] * (Open(safes[4], "scale") + 1);
                Assert.Equal("Round 3", Find<TextMeshPro>("SafeGameView/_textRound").text);
                // In round 3 only safes 1 and 3 stay active, and the info window opens only the
                // first time round 3 is reached, in game 2.
                Assert.Equal(new[] { false, true, false, true, false }, safes.Select(safe => safe.gameObject.activeSelf));
                Assert.Equal(game == 2, View<SafeInfoWindow>() != null);
                if (game == 2) View<SafeInfoWindow>().buttonClose.onClick.Invoke();
                // Safe 1 showing jackPot0 doubles the win. Otherwise safe 3 must reveal jackPot0,
                // and the win halves by integer division, so 250 × 1 becomes 125.
                if (Open(safes[1], "jackPot") == 0) { win *= 2; doubled = true; }
                else
                {
                    Assert.Equal(0, Art(safes[3], "jackPot"));
                    Engine.Run(1.1f);
                    win /= 2;
                    halved = true;
                }
            }
            Assert.Equal(coins + win, User.Coins);
            Assert.Equal(30 - game, User.StrongBoxGame.CountBonusSpin);
            Assert.Equal(game, starts);
            Assert.Equal(win, rewards.Last());
            // The rate-us window is open exactly when some game has been doubled.
            Assert.Equal(doubled, View<RateUsWindow>() != null);
            Assert.True(view.buttonSpin.gameObject.activeSelf);
        }
        // A roll of 98 or 99 draws the top prize: seed 56 rolls 98.
        view.buttonSpin.onClick.Invoke();
        // The seed is set after the start press, so the coins draw made at the safe's click comes
        // from this seed.
        Random.InitState(56);
        Assert.Equal(1000, SafeCoins[Open(safes[0], "coins")]);
        Isolated.NoErrors();
    }

    [Fact]
    public void Without_safe_games_start_opens_no_internet_offline_else_the_game_shop_with_a_video_that_adds_a_game_and_back_leaves()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Taking away the one starting game leaves none, so the ad tip shows and start leads to
        // the no-internet window or to the shop.
        User.StrongBoxGame.AddGameCount(-1);
        Enter("safeGameBtn");
        var view = View<SafeGameView>();
        Assert.True(GameObject.Find("SafeGameView/_adsTip").activeSelf);
        view.buttonTable.onClick.Invoke();
        View<SafeTableWindow>().buttonClose.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => View<SafeTableWindow>() == null, 2f));
        Application.internetReachability = NetworkReachability.NotReachable;
        view.buttonSpin.onClick.Invoke();
        Assert.NotNull(View<NoInternetWindow>());
        Assert.Null(View<BankBonusWindow>());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        view.buttonSpin.onClick.Invoke();
        Assert.Equal("3 Бонус Игры", View<BankBonusWindow>().bankBonusTexts[1].text);
        View<RewardVideoPurposeWindow>().buttonOK.onClick.Invoke();
        // The video the shop offers adds one game, which the view's counter shows.
        Assert.True(Engine.RunUntil(() => User.StrongBoxGame.CountBonusSpin == 1, 2f));
        Assert.Equal("1", view.textCountSpin.text);
        Isolated.PressBack();
        View<GoToLobbyWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "lobby", 2f));
        Assert.Equal("BackToLobby", Appodeal.Shown.Last());
        Isolated.NoErrors();
    }

    [Fact]
    public void Safe_cooldown_starts_with_the_last_game_and_gives_back_exactly_one_after_24_hours()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        // Two games: the first leaves one and starts no timer, and the second uses the last one
        // and starts the 86400 s (24 h) cooldown.
        User.StrongBoxGame.AddGameCount(1);
        Enter("safeGameBtn");
        var timer = GameObject.Find("SafeGameView/_timer");
        PlayAndPickUp();
        Assert.Null(User.StrongBoxGame.BonusTimer);
        Assert.False(timer.activeSelf);
        PlayAndPickUp();
        Assert.InRange(User.StrongBoxGame.BonusTimer.leftTime, 86390f, 86400f);
        Assert.True(timer.activeSelf);
        // A few seconds into 24:00:00, the timer reads 23:59:xx.
        Assert.StartsWith("23:59:", Find<Text>("SafeGameView/_textTimer").text);
        RunLong(86400f);
        Assert.Equal(1, User.StrongBoxGame.CountBonusSpin);
        Assert.Null(User.StrongBoxGame.BonusTimer);
        Assert.Equal("1", View<SafeGameView>().textCountSpin.text);
        Assert.False(timer.activeSelf);
        Isolated.NoErrors();
    }

    [Fact]
    public void The_game_shop_sells_games_as_the_store_answers_and_a_bought_game_ends_the_cooldown_for_good()
    {
        Isolated.DataFolder();
        // The two methods run in turn on one data folder; after a fresh boot, the second checks
        // that the bought games were kept and the cooldown stayed gone.
        Isolated.Run(GetType(), nameof(BuyGamesInTheCooldown));
        Isolated.Run(GetType(), nameof(NoCooldownAfterRestart));
    }

    public void BuyGamesInTheCooldown()
    {
        Isolated.Boot();
        Enter("safeGameBtn");
        PlayAndPickUp();
        Assert.NotNull(User.StrongBoxGame.BonusTimer);
        View<SafeGameView>().buttonBank.onClick.Invoke();
        var shop = View<BankBonusWindow>();
        Assert.Equal(new[] { "1 Бонус Игра", "3 Бонус Игры", "9 Бонус Игр" }, shop.bankBonusTexts.Select(text => text.text));
        var buy = shop.bankBonusItems[1].iapButton.GetComponent<Button>();
        // Until StoreStandIn.Pays is set the store refuses, so the first press shows the fail
        // window and adds nothing.
        buy.onClick.Invoke();
        Assert.NotNull(View<PurchaseFailWindow>());
        Assert.Equal(0, User.StrongBoxGame.CountBonusSpin);
        StoreStandIn.Pays = true;
        buy.onClick.Invoke();
        Assert.True(View<PurchaseSuccessWindow>().buttonOK.interactable);
        Assert.Equal(3, User.StrongBoxGame.CountBonusSpin);
        Assert.Equal("3", View<SafeGameView>().textCountSpin.text);
        // Buying three games ends the cooldown that the played game started.
        Assert.Null(User.StrongBoxGame.BonusTimer);
        Engine.Quit();
        Isolated.NoErrors();
    }

    public void NoCooldownAfterRestart()
    {
        // Nothing is played here: the count of 3 and the missing timer come from what the first
        // run stored.
        Isolated.Boot();
        Assert.Equal(3, User.StrongBoxGame.CountBonusSpin);
        Assert.Null(User.StrongBoxGame.BonusTimer);
    }
}
