using System.Linq;
using SlotCore;
using TMPro;
using UnityEngine;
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
}
