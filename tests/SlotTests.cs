/*
 * Plays the main slot through its own controls. Each test enters the Resident slot from the lobby,
 * presses controls by calling their OnMouseUp and forces reel results with Isolated.Spin.
 * Listeners are attached to GameEvents before the spin, so they capture the Spin, Win, LevelUp or
 * FreeSpin contract it raises. Win and bonus views appear over several frames, so the assertions
 * wait for them with Engine.RunUntil and a time limit.
 */
using System.Linq;
using SlotCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main slot machine, entered from the lobby as a player does.</summary>
public class SlotTests
{
    /// <summary>Boots into the lobby and launches the slot through the intro loader.</summary>
    static Slot Enter()
    {
        Isolated.EnterSlot(Scenes.Resident);
        return Object.FindObjectOfType<Slot>();
    }

    /// <summary>
    /// These slot controls answer OnMouseUp, so the click is delivered by calling that method by
    /// name rather than through a UI onClick.
    /// </summary>
    static void Click(SlotButton button) { Engine.Call(button, "OnMouseUp"); }

    /// <summary>
    /// Transform.Find returns null for a missing child, so a renamed text object fails here with a
    /// null reference.
    /// </summary>
    static string Text(Component view, string child) { return view.transform.Find(child).GetComponent<TMP_Text>().text; }

    /// <summary>Symbols 3-5, each reel shifted by a row, with the free-spin scatter 7 on the top row of the first reels.</summary>
    static int[] Field(int scatters)
    {
        // Cell i lies on reel i / 3 and row i % 3. For Field(0), reel 0 reads 3,4,5, reel 1 reads
        // 4,5,3 and reel 2 reads 5,3,4, so each row changes symbol from reel to reel. Field(3)
        // puts 7 in cells 0, 3 and 6.
        return Enumerable.Range(0, 15).Select(i => i / 3 < scatters && i % 3 == 0 ? 7 : (i / 3 + i % 3) % 3 + 3).ToArray();
    }

    [Fact]
    public void A_slot_is_fitted_and_computed_and_leaves_for_the_lobby()
    {
        if (Isolated.Redirect()) return;
        var slot = Enter();
        // At entry the slot is scaled to 1.2 on x and y, and five spins of the current pattern are
        // generated before any press.
        Assert.Equal(new Vector3(1.2f, 1.2f, 0), slot.transform.localScale);
        Assert.Equal(5, MathLogicController._currentPatternGeneratedSpins.Count);
        Assert.IsType<SlotController>(GameCore.Instance.slotController);

        Click(Object.FindObjectOfType<TopView>().buttonLobby);
        Object.FindObjectOfType<GoToLobbyWindow>().buttonOK.onClick.Invoke();
        // The lobby scene is awaited first; only after it loads is GameCore's slotController
        // expected to be cleared.
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "lobby", 10f));
        Assert.Null(GameCore.Instance.slotController);
        Isolated.NoErrors();
    }

    [Fact]
    public void Lines_and_bet_step_a_spin_pays_the_pattern_field_adds_experience_and_is_refused_without_coins()
    {
        if (Isolated.Redirect()) return;
        var slot = Enter();
        var bot = Object.FindObjectOfType<BotView>();
        var user = GameCore.Instance.User;
        string steps = "";
        // Five Lines presses show 1,3,5,7,9 and three Bet presses show 2,5,1, giving 13579251. Max
        // Bet then sets the bet to 5, so the total reads 9 × 5 = 45.
        for (int i = 0; i < 5; i++) { Click(bot.buttonLines); steps += Text(bot, "txtLines"); }
        for (int i = 0; i < 3; i++) { Click(bot.buttonBet); steps += Text(bot, "txtBet"); }
        Click(bot.buttonMaxBet);
        Assert.Equal("13579251" + "45", steps + Text(bot, "txtTotalBet"));
        // One more Bet press wraps the bet from 5 back to 1, so the spin below costs 9 × 1 = 9
        // coins.
        Click(bot.buttonBet);

        SpinContract spin = null;
        WinContract win = null;
        GameEvents.addListener("TrackEvent:Spin", data => spin = (SpinContract)data);
        GameEvents.addListener("TrackEvent:Win", data => win = (WinContract)data);
        int prize = 0;
        GameEvents.addListener("TrackEvent:LevelUp", data => prize = ((LevelUpContract)data).prize);
        var field = Field(0);
        // Cells 1, 4 and 7, the middle row of reels 0 to 2, get symbol 0 so that this spin pays;
        // totalWon is checked to be positive.
        field[1] = field[4] = field[7] = 0;
        // From 95 experience the spin is expected to reach level 2; the level-up prize is taken
        // from its event and added to the expected coins.
        user.CurrentExp = 95;
        int coins = user.Coins, spinIndex = MathLogicController.currentPatternSpinIndex;
        Isolated.Spin(field);
        Assert.Equal(2, user.Level);
        Assert.Equal(coins - 9 + prize, user.Coins);
        Assert.Equal(field, slot.field);
        // A forced spin still uses up one spin of the pattern.
        Assert.Equal(spinIndex + 1, MathLogicController.currentPatternSpinIndex);
        Assert.Equal(9, spin.totalBet);
        // The win is credited after the spin settles, so coins are checked in two steps: first bet
        // and prize, then the win on top.
        Assert.True(Engine.RunUntil(() => win != null, 3f));
        Assert.True(slot.refs.wins.totalWon > 0);
        Assert.Equal(slot.refs.wins.totalWon, win.winCoins);
        Assert.Equal(coins - 9 + prize + win.winCoins, user.Coins);
        Assert.Equal(win.winCoins.ToString(), Text(bot, "txtWin"));

        // Too few coins: nothing is taken and the shop opens.
        Engine.Run(1f);
        // With 5 coins against a total bet of 9 the spin is refused: the slot stays ready, nothing
        // is taken and the BANK object appears.
        user.Coins = 5;
        Click(bot.buttonSpin);
        Assert.Equal(5, user.Coins);
        Assert.Equal(SlotState.ready, slot.state);
        Assert.NotNull(GameObject.Find("BANK"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Five_sevens_show_their_symbols_then_the_big_win_counts_up_and_its_video_adds_ten_percent_once_a_day()
    {
        if (Isolated.Redirect()) return;
        Enter();
        var bot = Object.FindObjectOfType<BotView>();
        var user = GameCore.Instance.User;
        // All fifteen cells are symbol 6; the five-in-row view shows the sprite symbol6_0 on all
        // five icons.
        Isolated.Spin(Enumerable.Repeat(6, 15).ToArray());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<FiveInRowView>() != null, 3f));
        var five = Object.FindObjectOfType<FiveInRowView>();
        Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("symbol6_0", five.transform.Find("icon" + i).GetComponent<SpriteRenderer>().sprite.name));
        Engine.Run(1f);
        // The five-in-row view waits for its own button; only then does the big-win window follow,
        // with the win text at 1800.
        Click(five.GetComponentInChildren<SlotButton>());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<BigWinWindow>() != null, 3f));
        Assert.Equal("1800", Text(bot, "txtWin"));

        // The window's clip starts the count; at its end the video is offered.
        var window = Object.FindObjectOfType<BigWinWindow>();
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<RewardVideoPurposeWindow>() != null, 5f));
        Assert.Equal("1800", window.winValueText.GetComponent<TextMeshPro>().text);
        int coins = user.Coins;
        // Accepting the video adds 10 percent, 1800 / 10 = 180, so the win text reads 1980. The
        // reward time is stored, which keeps the offer away for the rest of the day.
        Object.FindObjectOfType<RewardVideoPurposeWindow>().buttonOK.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => user.Coins == coins + 180, 2f));
        Assert.Equal("1980", Text(bot, "txtWin"));
        Assert.Equal("BigWinExtraBonus", AppodealAds.Unity.Api.Appodeal.Shown.Last());
        Assert.InRange(GameCore.Instance.currentUnixTime - StorageManager.GetLastBigWinExtraRewardVideoPurposeTime(), 0, 5);

        window.btnClose.onClick.Invoke();
        Engine.Run(1f);
        // The next spin costs 9. The five-in-row view has been destroyed, and Unity's overloaded
        // == makes a destroyed object equal null.
        Click(bot.buttonSpin);
        Assert.Equal(coins + 180 - 9, user.Coins);
        Assert.True(five == null);

        // The next big win of the day counts up without the offer.
        Engine.Run(2f);
        Isolated.Spin(Enumerable.Repeat(6, 15).ToArray());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<FiveInRowView>() != null, 3f));
        Engine.Run(1f);
        Click(Object.FindObjectOfType<FiveInRowView>().GetComponentInChildren<SlotButton>());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<BigWinWindow>() != null, 3f));
        // The count still ends at 1800, and no offer window opens within the time that brought it
        // the first time.
        Engine.Run(5f);
        Assert.Equal("1800", Object.FindObjectOfType<BigWinWindow>().winValueText.GetComponent<TextMeshPro>().text);
        Assert.Null(Object.FindObjectOfType<RewardVideoPurposeWindow>());
        Isolated.NoErrors();
    }

    [Fact]
    public void Three_scatters_play_ten_free_spins_without_coins_then_show_their_total()
    {
        if (Isolated.Redirect()) return;
        var slot = Enter();
        var user = GameCore.Instance.User;
        FreeSpinContract free = null;
        int given = 0;
        // given adds up every free-spin award, including any later one, so the spin counter can be
        // checked against the total.
        GameEvents.addListener("TrackEvent:FreeSpin", data => { free = (FreeSpinContract)data; given += free.freeSpins; });
        Isolated.Spin(Field(3));
        Assert.True(Engine.RunUntil(() => free != null, 3f));
        Assert.Equal(10, free.freeSpins);
        int coins = user.Coins, spins = user.CurrentSpin;
        // Big-win and five-in-row views can pop up during free spins. The loop dismisses each one
        // it finds, so play goes on until the result window appears or 120 s pass.
        Assert.True(Engine.RunUntil(() =>
        {
            var big = Object.FindObjectOfType<BigWinWindow>();
            if (big != null) big.btnClose.onClick.Invoke();
            var five = Object.FindObjectOfType<FiveInRowView>();
            if (five != null) Click(five.GetComponentInChildren<SlotButton>());
            return Object.FindObjectOfType<FreeSpinWindow>() != null;
        }, 120f));
        Assert.Equal(spins + given, user.CurrentSpin);
        // The result window shows the coins gained since the award, measured from the coins when
        // the free spins were granted.
        Assert.Equal((user.Coins - coins).ToString(), Object.FindObjectOfType<FreeSpinWindow>().textWin.text);
        Isolated.NoErrors();
    }

    [Fact]
    public void Top_bar_follows_level_and_progress_grows_the_jackpot_and_claims_the_hourly_bonus()
    {
        if (Isolated.Redirect()) return;
        Enter();
        var top = Object.FindObjectOfType<TopView>();
        var progress = top.GetComponentInChildren<ProgressBar>().GetComponent<SpriteRenderer>().material;
        Click(Object.FindObjectOfType<BotView>().buttonSpin);
        Assert.Equal("Level 1", top.transform.Find("txtCurrentLevel").GetComponent<Text>().text);
        // One spin at level 1 sets the shader's _Progress to 0.09 × 0.85 ≈ 0.0765, compared to
        // four decimals.
        Assert.Equal(0.09f * 0.85f, progress.GetFloat("_Progress"), 4);

        string jackpot = top.jackpotView.textAllJackpot.text;
        // The jackpot text changes within about 15 s and grows by 60 to 119 in one step.
        Assert.True(Engine.RunUntil(() => top.jackpotView.textAllJackpot.text != jackpot, 15.1f));
        Assert.InRange(int.Parse(top.jackpotView.textAllJackpot.text) - int.Parse(jackpot), 60, 119);

        var bonus = Object.FindObjectOfType<BonusView>();
        int coins = GameCore.Instance.User.Coins;
        // The hourly bonus pays 150, and after 61 s its timer reads 58:59, the same as the bank's
        // block.
        Click(bonus.btnBonus);
        Engine.Run(61f);
        Assert.Equal(coins + 150, GameCore.Instance.User.Coins);
        Assert.Equal("58:59", bonus.txtTimer.text);
        Assert.True(bonus.goTimer.activeSelf);
        Isolated.NoErrors();
    }
}
