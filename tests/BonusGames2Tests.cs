using System.Linq;
using SlotCore;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The bonus games FRUIT, ISLAND, SWEET, CHUKCHA, CLIMBER, PIRATE and FAIRYLAND, each started from
/// its own slot by three bonus scatters, as a player gets there from the lobby.
/// </summary>
public class BonusGames2Tests
{
    static void Pick(Component item) { Engine.Call(item, "OnMouseDown"); }

    static string Text(Component item, string child = "_textMesh") { return item.transform.Find(child).GetComponent<TMP_Text>().text; }

    static int Completed() { return AppMetrica.Instance.Events.Count(e => e.Name == "BonusGameComplete"); }

    /// <summary>
    /// Spins three bonus scatters (reels of 3 and 4 around them pay nothing) as the pattern's next
    /// spin, planned to pay `planned` bets; the bonus game opens. Returns the coins before the spin.
    /// </summary>
    static int Scatters(int planned)
    {
        int coins = GameCore.Instance.User.Coins;
        Isolated.Spin(Isolated.Field(3), planned);
        Engine.Run(1.5f);
        return coins;
    }

    /// <summary>
    /// Waits for the bonus game to end and checks that the coins changed by the spin's stake and
    /// exactly what the game paid, which it returns.
    /// </summary>
    static int Paid(int coins, int games, int bet = 1)
    {
        Assert.True(Engine.RunUntil(() => Completed() > games, 600f), "the bonus game did not end");
        var complete = AppMetrica.Instance.Events.Last(e => e.Name == "BonusGameComplete");
        int win = System.Convert.ToInt32(complete.Parameters["winCoins"]);
        Assert.Equal(coins - 9 * bet + win, GameCore.Instance.User.Coins);
        return win;
    }

    [Fact]
    public void Fruit_plays_rounds_without_input_until_the_win_passes_the_plan_then_pays_the_total()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.FruitCocktail);
        Engine.Call(Object.FindObjectOfType<BotView>().buttonBet, "OnMouseUp");
        int games = Completed(), coins = Scatters(20);
        var view = Object.FindObjectOfType<FruitCocktailRiskView>();
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        Assert.Equal("2", Text(view, "_textBet"));
        Assert.Equal("1", Text(view, "_textAttempts"));
        // Each round the light stops on the roulette's fruit; a fruit on a reel pays its multiplier times the bet.
        int win = Paid(coins, games, 2);
        Assert.True(win > 20 * 2, "the black screen came before the win passed the plan: " + win);
        Assert.Equal(win.ToString(), Text(view, "_textWin"));
        Assert.True(view.transform.Find("_blackScreen").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1000, view.transform.localPosition.x);
        Isolated.NoErrors();
    }

    /// <summary>
    /// Picks the holes in turn until one is empty or all are picked, then an eye of round 2;
    /// returns the bets shown.
    /// </summary>
    static int Fish(ChukchaRiskView view)
    {
        int shown = 0;
        foreach (var hole in view.GetComponentsInChildren<ChukchaHoleItem>())
        {
            Pick(hole);
            Engine.Run(1.2f);
            if (!hole.transform.Find("_textMesh").gameObject.activeSelf) return shown;
            Assert.Contains(Text(hole), new[] { "x2", "x5", "x10", "x15" });
            shown += int.Parse(Text(hole).Substring(1));
        }
        var round2 = view.transform.Find("round2").gameObject;
        Assert.True(Engine.RunUntil(() => round2.activeSelf, 30f), "round 2 did not open");
        var eye = round2.GetComponentsInChildren<SecondRoundRiskItem>()[0];
        Pick(eye);
        var text = eye.transform.Find("_textMesh").GetComponent<TMP_Text>();
        return shown + (text.enabled ? int.Parse(text.text) : 0);
    }

    [Fact]
    public void Chukcha_holes_pay_what_they_show_an_empty_hole_ends_it_and_round_two_pays_the_rest()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Chukcha);
        var view = Object.FindObjectOfType<ChukchaRiskView>();
        // 51 splits into 15 15 15 5 2 (one over): five full holes and nothing left for round 2;
        // 60 leaves round 2 the rest; 5 splits into 2 2 2 (one over), and the fourth hole is empty.
        foreach (var (planned, paid) in new[] { (51, 52), (60, 60), (5, 6) })
        {
            int games = Completed(), coins = Scatters(planned);
            Assert.Equal(paid, Fish(view));
            Assert.Equal(paid, Paid(coins, games));
            Engine.Run(3f);
            Assert.Equal(games + 1, Completed());
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Climber_climbs_one_rope_of_the_current_zone_at_a_time_to_the_top_prize_or_falls_on_a_zero()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.RockClimber);
        var view = Object.FindObjectOfType<ClimberRiskView>();
        ClimberRopeItem Rope(int zone, int rope) => view.transform.Find("zone" + zone + "/rope" + rope).GetComponent<ClimberRopeItem>();
        // 60 bets: five zones of 5..10 each and the rest at the top; 12 bets: a zero by the third zone.
        foreach (var planned in new[] { 60, 12 })
        {
            int games = Completed(), coins = Scatters(planned), shown = 0, zone = 0;
            for (; zone < 5; zone++)
            {
                Pick(Rope((zone + 1) % 5, 0)); // not this zone's rope: not taken
                Pick(Rope(zone, 4 - zone)); // each rope once: 4, 3, 2 ...
                Assert.True(Rope(zone, 4 - zone).transform.Find("_personage").gameObject.activeSelf);
                var prize = view.transform.Find("zonePrize" + zone);
                if (!Engine.RunUntil(() => prize.gameObject.activeSelf, 10f)) break; // the fall
                shown += int.Parse(prize.GetComponent<TMP_Text>().text);
            }
            if (zone == 5)
            {
                Pick(Rope(4, 1)); // past the top no rope is taken
                Assert.True(Engine.RunUntil(() => Completed() > games, 15f));
                shown += int.Parse(Text(view, "_winZone/_txtWinrize"));
            }
            Assert.Equal(planned, shown);
            Assert.Equal(planned, Paid(coins, games));
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Pirate_die_rolls_to_full_barrels_until_the_plan_is_reached_then_an_empty_barrel_ends_it()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Pirate);
        var view = Object.FindObjectOfType<PirateBarrelsRiskView>();
        // 34 bets split into 20, 10, 3 and 1, one per full barrel.
        int games = Completed(), coins = Scatters(34), rolls = 0;
        while (Completed() == games && rolls++ < 20)
        {
            Pick(view.GetComponentsInChildren<PirateBoneItem>()[0]);
            Engine.Run(6f);
        }
        int[] values = { 1, 3, 10, 20 };
        int won = Enumerable.Range(0, 4).Sum(i => values[i] * int.Parse(Text(view, "prizeCount" + i)));
        Assert.True(won >= 34 && rolls > 4);
        Assert.Equal(won, Paid(coins, games));
        Assert.Equal(won.ToString(), Text(view, "_textWin"));
        Isolated.NoErrors();
    }

    [Fact]
    public void FairyLand_leaf_jumps_zone_by_zone_to_the_eyes_of_round_two_and_a_second_game_plays_alike()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.FairyLand2);
        var view = Object.FindObjectOfType<FairyLand2RiskView>();
        FairyLandLeaf Leaf(int zone, int leaf) => view.transform.Find("round1/leaf" + (zone * 3 + leaf)).GetComponent<FairyLandLeaf>();
        // 60 bets: four zones of 5..10, and round 2 pays the rest with the last prize; 12 bets: a zero by the fourth zone.
        foreach (var planned in new[] { 60, 12 })
        {
            int games = Completed(), coins = Scatters(planned), shown = 0, zone = 1;
            for (; zone <= 4; zone++)
            {
                Pick(Leaf(zone % 4 + 1, 0)); // not the next zone: no jump
                Pick(Leaf(zone, 1));
                Engine.Run(1f);
                var prize = view.transform.Find("round1/zonePrize" + (zone - 1) + "/_textMesh");
                if (!prize.gameObject.activeSelf) break;
                shown += int.Parse(prize.GetComponent<TMP_Text>().text.Substring(1));
            }
            if (zone > 4)
            {
                var round2 = view.transform.Find("round2").gameObject;
                Assert.True(Engine.RunUntil(() => round2.activeSelf, 5f), "round 2 did not open");
                var eyes = round2.GetComponentsInChildren<FairyLandEyesItem>()[1];
                Pick(eyes);
                shown += int.Parse(Text(eyes));
            }
            else
                Assert.Equal("_leafLooseSprite", Leaf(zone, 1).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(planned, shown);
            Assert.Equal(planned, Paid(coins, games));
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Sweet_hives_show_the_bears_win_or_the_enemy_and_round_two_barrels_pay_the_rest()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.SweetLife2);
        var view = Object.FindObjectOfType<SweetLifeRiskView>();
        // 60 bets: five hives of 5..10 and round 2 pays the rest; 12 bets: an empty hive by the third.
        foreach (var planned in new[] { 60, 12 })
        {
            int games = Completed(), coins = Scatters(planned), shown = 0;
            bool lost = false;
            foreach (var hive in view.GetComponentsInChildren<SweetLifeHiveItem>())
            {
                Pick(hive);
                lost = hive.transform.Find("_personage/_face").GetComponent<SpriteRenderer>().sprite.name == "_looseRoundSprite";
                Assert.Equal(lost, hive.transform.Find("_enemyItem").gameObject.activeSelf);
                if (lost) break;
                shown += int.Parse(Text(hive).Substring(1));
                Engine.Run(1.2f);
            }
            if (!lost)
            {
                var round2 = view.transform.Find("round2").gameObject;
                Assert.True(Engine.RunUntil(() => round2.activeSelf, 30f), "round 2 did not open");
                var barrel = round2.GetComponentsInChildren<SweetLifeBarrelItem>()[2];
                Pick(barrel);
                shown += int.Parse(Text(barrel));
            }
            Assert.Equal(planned, shown);
            Assert.Equal(planned, Paid(coins, games));
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Island_markers_grow_the_island_drain_the_prizes_into_the_total_and_round_two_pays_the_rest()
    {
        if (Isolated.Redirect()) return;
        Isolated.EnterSlot(Scenes.Island);
        var view = Object.FindObjectOfType<IslandRiskView>();
        var island = view.transform.Find("_island");
        int games = Completed(), coins = Scatters(60), shown = 0;
        for (int i = 0; i < 5; i++)
        {
            var marker = view.transform.Find("round1/marker" + i).GetComponent<IslandMarkerItem>();
            Pick(marker);
            Assert.Equal("_winSprite", marker.transform.Find("_personage").GetComponent<SpriteRenderer>().sprite.name);
            shown += int.Parse(Text(view, "display" + i));
            float size = island.localScale.x;
            Engine.Run(1.6f);
            Assert.True(island.localScale.x > size);
        }
        Assert.True(Engine.RunUntil(() => Text(view, "display0") == "PAID", 5f));
        var round2 = view.transform.Find("round2").gameObject;
        Assert.True(Engine.RunUntil(() => round2.activeSelf, 30f), "round 2 did not open");
        Assert.Equal(shown.ToString(), Text(view, "_textWin"));
        var ham = round2.GetComponentsInChildren<IslandHamItem>()[0];
        Pick(ham);
        Assert.Equal(60, shown + int.Parse(Text(ham)));
        Assert.Equal(60, Paid(coins, games));
        Isolated.NoErrors();
    }
}
