using System.Linq;
using System.Threading;
using SlotCore;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The gamble and the bonus game of a slot, entered from the lobby as a player does.</summary>
public class RiskTests
{
    static void Enter(Scenes scene)
    {
        Isolated.Boot();
        LoaderView.I.ShowIntroLoader(scene);
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return Engine.ActiveScene == scene.ToString() && !LoaderView.I.gameObject.activeSelf; }, 60f),
            "the slot did not open");
    }

    static void Click(SlotButton button) { Engine.Call(button, "OnMouseUp"); }

    static void Pick(Component item) { Engine.Call(item, "OnMouseDown"); }

    static string Text(Component view, string child) { return view.transform.Find(child).GetComponent<TMP_Text>().text; }

    /// <summary>
    /// Spins this field as the pattern's next spin, planned to pay `planned` (coins at bet 1 per
    /// line), and waits for the reels to stop.
    /// </summary>
    static void Spin(int[] field, int planned = 0)
    {
        var cast = MathLogicController._currentPatternGeneratedSpins[9][MathLogicController.currentPatternSpinIndex];
        cast.field = field;
        cast.coinsWin = planned;
        var slot = Object.FindObjectOfType<Slot>();
        Click(Object.FindObjectOfType<BotView>().buttonSpin);
        Assert.True(Engine.RunUntil(() => slot.state == SlotState.ready, 5f));
    }

    /// <summary>Symbols 3-5, each reel shifted by a row; symbol 0 on the middle row of the first reels pays a line.</summary>
    static int[] Field(int zeros = 0, int bonusScatters = 0)
    {
        var field = Enumerable.Range(0, 15).Select(i => (i / 3 + i % 3) % 3 + 3).ToArray();
        for (int r = 0; r < zeros; r++) field[r * 3 + 1] = 0;
        for (int r = 0; r < bonusScatters; r++) field[r * 3] = 8;
        return field;
    }

    [Fact]
    public void Smoke_card()
    {
        if (Isolated.Redirect()) return;
        Enter(Scenes.AztecTreasure);
        var bot = Object.FindObjectOfType<BotView>();
        var user = GameCore.Instance.User;
        Spin(Field(3));
        Engine.Run(1f);
        int win = int.Parse(Text(bot, "txtWin"));
        int coins = user.Coins;
        Assert.True(win > 0);
        Click(bot.buttonRisk);
        var view = Object.FindObjectOfType<RiskView>();
        Assert.NotNull(view);
        Assert.Equal("Gamble Amount\n" + win, view.textCurrentMoney.text);
        Click(view.buttonClose);
        Assert.Equal(coins, user.Coins);
        Isolated.NoErrors();
    }

    [Fact]
    public void Smoke_safe()
    {
        if (Isolated.Redirect()) return;
        Enter(Scenes.Resident);
        var user = GameCore.Instance.User;
        int coins = user.Coins;
        Spin(Field(0, 3), 60);
        var view = Object.FindObjectOfType<SafeRiskView>();
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        var safes = view.GetComponentsInChildren<SafeRiskItem>();
        foreach (var safe in safes) { Pick(safe); Engine.Run(1.2f); }
        Assert.True(Engine.RunUntil(() => view.GetComponentsInChildren<DoorItem>().Length > 0, 30f));
        Pick(view.GetComponentsInChildren<DoorItem>()[0]);
        Assert.True(Engine.RunUntil(() => view.transform.localPosition.x == 1000, 10f));
        Assert.Equal(coins - 9 + 60, user.Coins);
        Isolated.NoErrors();
    }
}
