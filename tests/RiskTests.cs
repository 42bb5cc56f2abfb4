/*
 * Plays a slot's card gambles and its bonus safe game as a player would. Each test enters a slot
 * through Isolated.EnterSlot, spins scripted reel fields with Isolated.Spin and waits for the
 * reels to stop. It then presses buttons and picks items by sending mouse events through Engine,
 * and checks balances, texts, sprites, sounds and AppMetrica events. Seed searches for a
 * System.Random seed whose first draw lands in a chosen range and hands it to Random.InitState
 * before a gamble click, so that round's draw is steered. Private serialized fields are read by
 * reflection. PlaySafes and Gamble wrap whole rounds for the repeat test.
 */
using System.Linq;
using System.Threading;
using SlotCore;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The gamble and the bonus game of a slot, entered from the lobby as a player does.</summary>
public class RiskTests
{
    /// <summary>
    /// Slot buttons react on mouse up, while picked items react on mouse down.
    /// </summary>
    static void Click(SlotButton button) { Engine.Call(button, "OnMouseUp"); }

    static void Pick(Component item) { Engine.Call(item, "OnMouseDown"); }

    static string Text(Component view, string child) { return view.transform.Find(child).GetComponent<TMP_Text>().text; }

    /// <summary>
    /// Spins this field as the pattern's next spin, planned to pay `planned` (coins at bet 1 per
    /// line), and waits for the reels to stop.
    /// </summary>
    static void Spin(int[] field, int planned = 0)
    {
        var slot = Object.FindObjectOfType<Slot>();
        Isolated.Spin(field, planned);
        // Waits up to 5 s for the slot to return to the ready state.
        Assert.True(Engine.RunUntil(() => slot.state == SlotState.ready, 5f));
    }

    /// <summary>Reels of 3 and of 4 in turn, which pay nothing; symbol 0 on the middle row of the first reels pays a line.</summary>
    static int[] Field(int zeros = 0, int bonusScatters = 0)
    {
        var field = Isolated.Field(bonusScatters);
        // Writes symbol 0 at index r*3+1 for each of the first `zeros` reels; zeros 3 writes at 1,
        // 4 and 7.
        for (int r = 0; r < zeros; r++) field[r * 3 + 1] = 0;
        return field;
    }

    static bool Offered(BotView bot) { return bot.buttonRisk.GetComponent<BoxCollider2D>().enabled; }

    /// <summary>A private serialized field of a view (what its prefab wired).</summary>
    static T Field<T>(object view, string field)
    {
        // Only fields declared on the object's own runtime type are found, not private fields of a
        // base class. A missing field makes GetField return null and the chained GetValue throw.
        return (T)view.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
    }

    static string Sprite(Component view, string field) { return Field<SpriteRenderer>(view, field).sprite.name; }

    /// <summary>A card's value from its sprite: 2..10, J 11, Q 12, K 13, the ace or the joker 14.</summary>
    static int Value(SpriteRenderer card)
    {
        // Number cards are named by their value, so "7" parses to 7. Any other name that is not
        // listed throws in int.Parse.
        switch (card.sprite.name)
        {
            case "J": return 11;
            case "Q": return 12;
            case "K": return 13;
            case "A": case "joker": return 14;
            default: return int.Parse(card.sprite.name);
        }
    }

    static string LastSound() { return GameCore.Instance.gSound.soundSource.OneShots.Last().name; }

    /// <summary>A seed whose first draw of Range(0, 100) falls in [min, max).</summary>
    static int Seed(int min, int max)
    {
        int seed = 0;
        // Counts up from seed 0. min must be below max and within 0..100, or the loop never ends.
        while (true) { int roll = new System.Random(seed).Next(0, 100); if (roll >= min && roll < max) return seed; seed++; }
    }

    [Fact]
    public void Card_gamble_wins_by_streak_chance_shows_the_drawn_colour_loses_to_zero_and_collects()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.AztecTreasure);
        // The draws below are seeded: first the math worker ends its compute of the next pattern.
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return MathLogicController._nextPatternGeneratedSpins.Count == 5; }, 60f));
        var bot = Object.FindObjectOfType<BotView>();
        var user = GameCore.Instance.User;
        Assert.False(Offered(bot));
        // No bonus game here: three bonus scatters pay as the kit pays them (2 x 9), and the next spin ends the offer.
        int coins = user.Coins;
        // With a bet of 9 and a pay of 18, the balance rises by 9, and the gamble is offered on
        // this win.
        Spin(Field(0, 3));
        Assert.Equal(coins - 9 + 18, user.Coins);
        Assert.True(Offered(bot));
        Engine.Run(1f);
        Spin(Field());
        Assert.False(Offered(bot));

        Engine.Run(1f);
        // Three zeros make a line win. Its amount is read from the bot's txtWin, and coins now
        // already include it.
        Spin(Field(3));
        int win = int.Parse(Text(bot, "txtWin"));
        coins = user.Coins;
        Assert.True(win > 0 && Offered(bot));

        // The gamble view exists only after the first press, and it opens at the world origin.
        Assert.Null(Object.FindObjectOfType<RiskView>());
        Click(bot.buttonRisk);
        var view = Object.FindObjectOfType<RiskView>();
        Assert.Equal(Vector3.zero, view.transform.position);
        Assert.Equal("Gamble Amount\n" + win, view.textCurrentMoney.text);
        Assert.Equal("Gamble to Win\n" + 2 * win, view.textNextMoney.text);
        Assert.Equal("back", Sprite(view, "mainCard"));
        // A roll of 40..65 wins the first round (66 %) and loses the second (40 %).
        int seed = Seed(40, 66);
        // Seeded just before the click so the card draw uses the chosen roll. Seeding again with
        // the same value repeats that roll, which the second round loses.
        Random.InitState(seed);
        Click(view.buttonRedCard);
        Assert.Equal("red", Sprite(view, "mainCard"));
        Engine.Run(1.1f);
        Assert.Equal("Gamble Amount\n" + 2 * win, view.textCurrentMoney.text);
        Assert.Equal("red", Field<SpriteRenderer[]>(view, "cards")[0].sprite.name);
        Random.InitState(seed);
        Click(view.buttonRedCard);
        Assert.Equal("black", Sprite(view, "mainCard"));
        Click(view.buttonClose); // the loss is taken once
        Engine.Run(1.1f);
        Assert.False(view.gameObject.activeSelf);
        // The win was paid at the spin and has been doubled once, so the loss takes back only the
        // original win, leaving coins - win.
        Assert.Equal(coins - win, user.Coins);
        Assert.Equal("0", Text(bot, "txtWin"));
        Assert.False(Offered(bot));

        // The next win: black wins (a roll under 66), then collect.
        Engine.Run(1f);
        Spin(Field(3));
        coins = user.Coins;
        Click(bot.buttonRisk);
        // Any roll under 66 wins a black pick in the first round.
        Random.InitState(Seed(0, 66));
        Click(view.buttonBlackCard);
        Assert.Equal("black", Sprite(view, "mainCard"));
        Engine.Run(1.1f);
        Click(view.buttonClose);
        Assert.False(view.gameObject.activeSelf);
        // This spin wins the same amount. Collecting after one doubling adds win on top of the win
        // already paid, and the bot then shows 2 * win.
        Assert.Equal(coins + win, user.Coins);
        Assert.Equal((2 * win).ToString(), Text(bot, "txtWin"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Card2_gamble_doubles_on_a_higher_card_offers_a_video_round_after_a_loss_and_collects()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Garage);
        var bot = Object.FindObjectOfType<BotView>();
        var user = GameCore.Instance.User;
        bool accepted = false, refused = false, collected = false;
        // Card outcomes are not seeded here, so the test plays up to 60 rounds until it has seen
        // one accepted video offer, one refused offer and one collect.
        for (int n = 0; n < 60 && !(accepted && refused && collected); n++)
        {
            if (accepted)
                PlayerPrefs.SetInt("LAST_RISK_EXTRA_ATTEMPT_REWARD_VIDEO_PURPOSE", 0); // a day later
            Engine.Run(1f);
            Spin(Field(3));
            // money is the current stake and step the round number. Both start at the spin's win
            // and 1.
            int win = int.Parse(Text(bot, "txtWin")), coins = user.Coins, money = win, step = 1;
            Click(bot.buttonRisk);
            var view = Object.FindObjectOfType<RiskCard2View>();
            while (true)
            {
                // During a gamble the bot's win text shows what the next round would pay.
                Assert.Equal("Double to " + 2 * money, Text(bot, "txtWin"));
                Assert.Equal(step.ToString(), view.textRiskStep.text);
                // The test always picks the first card in the field.
                Engine.Call(view.CardsInField[0], "OnMouseDown");
                Engine.Run(0.6f);
                // Five distinct cards: the dealer's, the picked one and the other three.
                var cards = view.CardsInField.Select(card => Value(Field<SpriteRenderer>(card, "mainBack"))).ToList();
                int dealer = Value(Field<SpriteRenderer>(view, "srMainCard"));
                Assert.Equal(5, cards.Append(dealer).Distinct().Count());
                Click(view.buttonClose); // no collect until the cards close
                Engine.Run(0.5f);
                var offer = Object.FindObjectOfType<RewardVideoPurposeWindow>();
                // A higher card wins: then no offer appears and the view stays open. A lower card
                // either brings the video offer or closes the view.
                Assert.Equal(cards[0] > dealer, offer == null && view.gameObject.activeSelf);
                // A win doubles the stake. After one collect has been seen, the test keeps
                // gambling until a loss instead of collecting.
                if (cards[0] > dealer)
                {
                    money *= 2;
                    step++;
                    if (collected) continue;
                    Click(view.buttonClose);
                    collected = true;
                    // The spin's win was already paid, so collecting adds only money - win; e.g. a
                    // win of 10 doubled to 20 adds 10.
                    Assert.Equal(coins + money - win, user.Coins);
                    Assert.Equal(money.ToString(), Text(bot, "txtWin"));
                    break;
                }
                // The first offer is accepted, which gives one more round on the same stake, so
                // step grows while money does not.
                if (offer != null && !accepted)
                {
                    Click(view.buttonClose); // no collect while the offer is open
                    offer.buttonOK.onClick.Invoke();
                    Engine.Run(0.5f);
                    accepted = true;
                    step++;
                    continue;
                }
                if (offer != null)
                {
                    offer.buttonNo.onClick.Invoke();
                    refused = true;
                }
                // A loss closes the view and takes back the spin's win. The RiskGame report must
                // carry that win as riskCoins and the number of rounds reached as steps.
                Engine.Run(0.1f);
                Assert.False(view.gameObject.activeSelf);
                Assert.Equal(coins - win, user.Coins);
                var report = AppMetrica.Instance.Events.Last(e => e.Name == "RiskGame");
                Assert.Equal(win, System.Convert.ToInt32(report.Parameters["riskCoins"]));
                Assert.Equal(step, System.Convert.ToInt32(report.Parameters["steps"]));
                break;
            }
        }
        Assert.True(accepted && refused && collected);
        Isolated.NoErrors();
    }

    [Fact]
    public void Bonus_scatters_start_the_safe_game_which_pays_the_planned_win_over_two_rounds()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Resident);
        var user = GameCore.Instance.User;
        var bot = Object.FindObjectOfType<BotView>();
        int coins = user.Coins;
        // The three bonus scatters start the safe game, planned to pay 60 coins in total.
        Spin(Field(0, 3), 60);
        Assert.Equal("BONUSGAME_RESIDENT", LastSound());
        Assert.Contains(AppMetrica.Instance.Events, e => e.Name == "BonusGamePlay");
        var view = Object.FindObjectOfType<SafeRiskView>();
        // The safe game opens at local origin and no gamble is offered while it runs.
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        Assert.Equal("Round 1", view.transform.Find("txtRound").GetComponent<TMP_Text>().text);
        Assert.False(Offered(bot));

        int shown = 0;
        foreach (var safe in view.GetComponentsInChildren<SafeRiskItem>())
        {
            Pick(safe);
            var text = safe.transform.Find("textMesh");
            Assert.StartsWith("art", safe.transform.Find("icons").GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(safe.transform.Find("safeMan/protection").GetComponent<SpriteRenderer>().enabled); // the second chance
            Engine.Run(0.6f);
            Assert.Equal(-0.16f, text.localPosition.y, 3); // the "xN" slide
            // Each safe shows "xN"; dropping the leading x turns "x5" into 5, and the values are
            // added up.
            shown += int.Parse(text.GetComponent<TMP_Text>().text.Substring(1));
            Engine.Run(0.6f);
        }
        // Round 2 starts by itself after the last safe; the test gives it up to 30 s.
        Assert.True(Engine.RunUntil(() => view.transform.Find("txtRound").GetComponent<TMP_Text>().text == "Round 2", 30f));
        var door = view.GetComponentsInChildren<DoorItem>()[0];
        Pick(door);
        Assert.Equal("door1", door.transform.Find("_front").GetComponent<SpriteRenderer>().sprite.name);
        // The door shows what remains of the planned win, so safes and door together pay 60; e.g.
        // safes showing 45 leave 15.
        Assert.Equal((60 - shown).ToString(), door.transform.Find("_textMesh").GetComponent<TMP_Text>().text);
        // The view stays at the origin for 2.9 s and has moved off to x 1000 by 3.1 s.
        Engine.Run(2.9f);
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        Engine.Run(0.2f);
        Assert.Equal(1000, view.transform.localPosition.x);
        // The balance is the bet of 9 taken by the spin plus the 60 paid, and the
        // BonusGameComplete event reports the same 60.
        Assert.Equal(coins - 9 + 60, user.Coins);
        var complete = AppMetrica.Instance.Events.Last(e => e.Name == "BonusGameComplete");
        Assert.Equal(60, System.Convert.ToInt32(complete.Parameters["winCoins"]));

        Engine.Run(1f);
        Spin(Field(3));
        // After the bonus, a normal spin again takes 9 and pays its line win.
        Assert.Equal(coins - 9 + 60 - 9 + int.Parse(Text(bot, "txtWin")), user.Coins);
        Isolated.NoErrors();
    }

    /// <summary>Picks every safe, then a door, and waits for the safe game to close.</summary>
    static void PlaySafes(SafeRiskView view)
    {
        // Each safe gets 1.2 s to open before the next pick. The door at index 1 is picked once
        // round 2 has built its doors.
        foreach (var safe in view.GetComponentsInChildren<SafeRiskItem>()) { Pick(safe); Engine.Run(1.2f); }
        Assert.True(Engine.RunUntil(() => view.GetComponentsInChildren<DoorItem>().Length > 0, 30f));
        Pick(view.GetComponentsInChildren<DoorItem>()[1]);
        Assert.True(Engine.RunUntil(() => view.transform.localPosition.x == 1000, 10f), "the safe game did not close");
    }

    /// <summary>Gambles the last win, picking cards and refusing the video until a loss ends it; returns the gain.</summary>
    static int Gamble(BotView bot)
    {
        int coins = GameCore.Instance.User.Coins;
        Click(bot.buttonRisk);
        var view = Object.FindObjectOfType<RiskCard2View>();
        Assert.True(view != null && view.gameObject.activeSelf, "the gamble did not open");
        // Always picks the third card and refuses every video offer. It never collects, so the
        // loop ends only when a loss closes the view.
        while (view.gameObject.activeSelf)
        {
            Engine.Call(view.CardsInField[2], "OnMouseDown");
            Engine.Run(1.1f);
            var offer = Object.FindObjectOfType<RewardVideoPurposeWindow>();
            if (offer != null) offer.buttonNo.onClick.Invoke();
            Engine.Run(0.1f);
        }
        // Since the gamble only ends by a loss, the returned change is minus the spin's win.
        return GameCore.Instance.User.Coins - coins;
    }

    [Fact]
    public void A_second_gamble_and_a_second_safe_game_in_the_same_slot_play_like_the_first()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Resident);
        var user = GameCore.Instance.User;
        var bot = Object.FindObjectOfType<BotView>();
        // Two rounds in the same slot must give the same bonus pay of 70 and the same full loss of
        // the gamble stake.
        for (int n = 0; n < 2; n++)
        {
            int coins = user.Coins;
            Spin(Field(0, 3), 70);
            PlaySafes(Object.FindObjectOfType<SafeRiskView>());
            Assert.Equal(coins - 9 + 70, user.Coins);

            Engine.Run(1f);
            Spin(Field(3));
            int win = int.Parse(Text(bot, "txtWin"));
            Assert.Equal(-win, Gamble(bot));
        }
        Isolated.NoErrors();
    }
}
