using System;
using System.Collections.Generic;
using System.Linq;
using SlotCore;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The pick bonus games, each started from its slot by three bonus scatters.</summary>
public class BonusGamesTests
{
    static void Pick(Component item) { Engine.Call(item, "OnMouseDown"); }

    static Transform Find(Component parent, string path) { return parent.transform.Find(path); }

    static string Text(Component parent, string path) { return Find(parent, path).GetComponent<TMP_Text>().text; }

    static string Sprite(Component parent, string path) { return Find(parent, path).GetComponent<SpriteRenderer>().sprite?.name; }

    /// <summary>
    /// Spins three bonus scatters, planned to pay `planned` (bet 1 per line); `started` looks at
    /// the game, then it picks each item of round 1 in turn, `wait` s apart (`picked` looks at it
    /// then), then, if round 2 shows, its last item (`second` looks at round 2 before and after,
    /// and asks for it); waits for the game to close and checks that the coins changed by the
    /// spin's stake and exactly the game's pay.
    /// </summary>
    static T Play<T>(int planned, float wait, Action<ThimbleItem, int> picked = null, Action<SecondRoundRiskItem, bool> second = null,
        Action started = null) where T : ThimblesBaseRiskView
    {
        var user = GameCore.Instance.User;
        int coins = user.Coins;
        Isolated.Spin(Isolated.Field(3), planned);
        var view = Object.FindObjectOfType<T>();
        Assert.True(Engine.RunUntil(() => view.transform.localPosition == Vector3.zero, 10f), "the bonus game did not start");
        Assert.Equal("0", Text(view, "_textWin"));
        started?.Invoke();
        var items = Find(view, "round1") != null ? Find(view, "round1").GetComponentsInChildren<ThimbleItem>() : view.GetComponentsInChildren<ThimbleItem>();
        for (int i = 0; i < items.Length; i++)
        {
            Pick(items[i]);
            Engine.Run(wait);
            picked?.Invoke(items[i], i);
        }
        var round2 = Find(view, "round2");
        if (round2 != null && Engine.RunUntil(() => round2.gameObject.activeSelf || view.transform.localPosition.x == 1000, 60f)
            && round2.gameObject.activeSelf)
        {
            Assert.False(Find(view, "round1").gameObject.activeSelf);
            var item = round2.GetComponentsInChildren<SecondRoundRiskItem>().Last();
            second?.Invoke(item, false);
            Pick(item);
            Engine.Run(0.1f);
            second?.Invoke(item, true);
        }
        else
            Assert.True(second == null, "round 2 did not start");
        Assert.True(Engine.RunUntil(() => view.transform.localPosition.x == 1000, 60f), "the bonus game did not close");
        int paid = Convert.ToInt32(AppMetrica.Instance.Events.Last(e => e.Name == "BonusGameComplete").Parameters["winCoins"]);
        Assert.Equal(planned, paid);
        Assert.Equal(coins - 9 + paid, user.Coins);
        Engine.Run(1f);
        return view;
    }

    /// <summary>The "xN" each item showed, added up.</summary>
    static int Shown(ThimblesBaseRiskView view)
    {
        return view.GetComponentsInChildren<ThimbleItem>().Sum(item => int.Parse(Text(item, "_textMesh").Substring(1)));
    }

    /// <summary>
    /// After a loss the second chance lets exactly one more pick in (the next item, or round 2
    /// after the last); `picked` holds for each item whether it was accepted and what it showed.
    /// </summary>
    static void SavedOnce(List<bool?> picked)
    {
        int loss = picked.IndexOf(false);
        Assert.True(loss >= 0, "no loss");
        Assert.Equal(Math.Min(loss + 2, 5), picked.Count(win => win != null));
    }

    /// <summary>The face after a pick: won; the first loss uses up the second chance; a later one loses.</summary>
    static string Face(bool win, List<bool?> picked)
    {
        return win ? "_winSprite" : picked.IndexOf(false) == picked.Count - 1 ? "_faceSprite" : "_looseSprite";
    }

    [Fact]
    public void Monkey_ropes_drop_a_prize_or_a_loss_play_on_from_the_fall_with_a_second_chance_then_round_2()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.CrazyMonkey);
        // 60 is more than the ropes draw: every rope pays, round 2 pays the rest. 20 is reached
        // within the first four: a loss falls, and the second game plays on past it once.
        foreach (int planned in new[] { 60, 20 })
        {
            int shown = 0;
            var picked = new List<bool?>();
            var view = Play<MonkeyRiskView>(planned, 2f, (rope, i) =>
            {
                bool hidden = !Find(rope, "_rope").GetComponent<SpriteRenderer>().enabled;
                bool win = Sprite(rope, "_fallItem") == "_winItemSprite";
                picked.Add(hidden ? win : (bool?)null);
                if (!hidden) return;
                Assert.True(win || Sprite(rope, "_fallItem").StartsWith("loose"));
                Assert.Equal(-3f, Find(rope, "_fallItem").localPosition.y, 3);
                Assert.Equal(Face(win, picked), Sprite(rope, "_personage"));
                if (win) shown += int.Parse(Text(rope, "_textMesh").Substring(1));
            }, planned == 20 ? null : (SecondRoundRiskItem chest, bool done) =>
            {
                if (done) Assert.Equal((60 - shown).ToString(), Text(chest, "_textMesh"));
            }, () => Assert.Equal("_secondChanceFaceSprite", Sprite(Object.FindObjectOfType<MonkeyRiskView>(), "monkey/_face")));
            Assert.Equal(planned, int.Parse(Text(view, "_textWin")));
            if (planned == 60) Assert.All(picked, win => Assert.True(win));
            else SavedOnce(picked);
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Keks_doors_show_their_wins_and_round_2_brings_its_promo()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Keks);
        var view = Play<KeksRiskView>(60, 1.1f, (door, i) => Assert.Equal("_winSprite", Sprite(door, "_door")),
            (door, picked) => Assert.True(Find(door.transform.parent.parent, "_secondRoundPromo").gameObject.activeSelf));
        Assert.Equal("60", Text(view, "_textWin"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Gnome_wagons_turn_the_lever_pour_gold_or_drain_with_a_second_chance_and_round_2_chests_hide_their_arrows()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Gnome);
        foreach (int planned in new[] { 60, 20 })
        {
            var picked = new List<bool?>();
            Play<GnomeRiskVeiw>(planned, 2f, (wagon, i) =>
            {
                bool turned = Sprite(wagon, "_lever") == "_leverDownSprite", win = Find(wagon, "_gold").gameObject.activeSelf;
                picked.Add(turned ? win : (bool?)null);
                if (!turned) return;
                Assert.NotEqual(win, Find(wagon, "_shit").gameObject.activeSelf);
                Assert.Equal(Face(win, picked), Sprite(wagon, "_personage"));
            }, planned == 20 ? null : (SecondRoundRiskItem chest, bool done) =>
            {
                Assert.Equal(!done, Find(chest, "_arrow").gameObject.activeSelf);
                Assert.Equal(done, Find(chest, "_personage").gameObject.activeSelf);
                if (done) Assert.Equal("_winSprite", Sprite(chest, "_personage"));
            });
            if (planned == 60) Assert.All(picked, win => Assert.True(win));
            else SavedOnce(picked);
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Haunter_caps_keep_a_running_total_count_it_2_s_after_round_1_and_the_arrow_stops_on_the_picked_side()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.LuckyHaunter);
        int total = 0;
        var view = Play<HaunterRiskView>(60, 1.1f, (cap, i) =>
        {
            Assert.Equal("_winSprite", Sprite(cap, "_under"));
            total += int.Parse(Text(cap, "_textMesh").Substring(1));
            Assert.Equal(total.ToString(), Text(cap.transform.parent.parent, "_prizeWin"));
            Assert.Equal("0", Text(cap.transform.parent.parent, "_textWin"));
        }, (side, picked) =>
        {
            var arrow = Find(side.transform.parent.parent, "_arrowMarker").GetComponent<SpriteRenderer>();
            if (!picked) Assert.Equal(total.ToString(), Text(arrow.transform.parent, "_textWin"));
            bool flip = arrow.flipX;
            Assert.Equal(!picked, Engine.RunUntil(() => arrow.flipX != flip, 0.5f)); // it flips until the pick
            Assert.True(!picked || arrow.flipX); // then points at the picked side, the second
        });
        Assert.Equal("60", Text(view, "_textWin"));
        Isolated.NoErrors();
    }

    [Fact]
    public void Garage_box_numbers_light_in_turn_until_a_pick_and_each_win_lights_a_prize_block()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Garage);
        var view = Object.FindObjectOfType<GarageRiskView>();
        var numbers = view.GetComponentsInChildren<GarageBoxItem>().Select(box => Find(box, "_number").GetComponent<TMP_Text>()).ToList();
        var blocks = view.GetComponentsInChildren<Fade>().Select(block => block.GetComponent<SpriteRenderer>()).ToList();
        Play<GarageRiskView>(60, 1.1f, (box, i) =>
        {
            Assert.All(numbers, number => Assert.Equal(Color.white, number.color));
            Assert.Equal("_winSprite", Sprite(box, "_box"));
            Assert.StartsWith("x", Text(box, "_textMesh"));
            Assert.Equal(i + 1, blocks.Count(block => block.color.a == 1f));
        }, started: () =>
        {
            Assert.All(blocks, block => Assert.Equal(0f, block.color.a));
            var lit = new HashSet<int>();
            Engine.RunUntil(() => { lit.UnionWith(Enumerable.Range(0, 5).Where(k => numbers[k].color.Equals(Color.yellow))); return false; }, 1.6f);
            Assert.Equal(5, lit.Count);
        });
        Assert.Equal("60", Text(view, "_textWin"));
        Isolated.NoErrors();
    }

    /// <summary>After an empty or the last bottle: 1 s of its character, then 3 s to the close.</summary>
    static Action<ThimbleItem, int> Closes(DrinkRiskView view)
    {
        bool closing = false;
        return (bottle, i) =>
        {
            if (closing || i < 4 && Sprite(bottle, "_personage") != "_looseSprite") return;
            closing = true;
            Engine.Run(1.8f);
            Assert.Equal(Vector3.zero, view.transform.localPosition);
            Engine.Run(0.2f);
            Assert.Equal(1000, view.transform.localPosition.x);
        };
    }

    [Fact]
    public void Drink_bottles_show_their_character_then_close_3_s_after_an_empty_or_the_last_bottle_which_shows_all_that_is_left()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.LuckyDrink);
        var view = Object.FindObjectOfType<DrinkRiskView>();
        // 20 is reached within the first bottles: the next one is empty, and the game closes.
        Play<DrinkRiskView>(20, 2.1f, Closes(view));
        var opened = view.GetComponentsInChildren<DrinkBoxItem>().Where(bottle => Sprite(bottle, "_personage") == "_looseSprite");
        Assert.Single(opened);
        Assert.Equal("20", Text(view, "_textWin"));
        // 60 is more than five bottles draw: the last shows the rest, and the pay is what was shown.
        Play<DrinkRiskView>(60, 2.1f, Closes(view));
        Assert.Equal(60, Shown(view));
        Assert.Equal("60", Text(view, "_textWin"));
        Isolated.NoErrors();
    }
}
