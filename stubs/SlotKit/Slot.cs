// Stand-in for the bought slot-machine kit: its main component. The reels, lines, pay table and
// scatters below are what the kit's Inspector would hold; spin() shows a field, pays it and
// raises OnAllWinsComputed when the reels have stopped.
using System;
using UnityEngine;

public class Slot : MonoBehaviour
{
    public SlotComponents refs;
    public SlotState state;

    public int rows = 3;

    /// <summary>
    /// One strip per reel; a reel shows `rows` symbols in a row of its strip. Symbol ids: 0 cherry,
    /// 1 lemon, 2 orange, 3 plum, 4 grape, 5 melon, 6 seven, 7 free-spin scatter, 8 bonus scatter.
    /// </summary>
    public int[][] reels =
    {
        new[] { 1, 5, 1, 0, 6, 1, 0, 2, 7, 1, 0, 8, 0, 2, 1, 2, 0, 2, 3, 8, 3, 0, 7, 4, 1 },
        new[] { 1, 1, 0, 2, 0, 7, 3, 3, 8, 6, 1, 2, 0, 4, 5, 2, 0, 7, 0, 1, 8, 1, 0, 1, 2 },
        new[] { 1, 0, 2, 6, 7, 1, 0, 0, 1, 5, 8, 2, 2, 0, 0, 1, 7, 2, 1, 0, 4, 3, 8, 1, 3 },
        new[] { 1, 3, 8, 0, 2, 0, 4, 7, 0, 1, 1, 1, 0, 1, 6, 8, 1, 2, 0, 2, 2, 5, 3, 7, 0 },
        new[] { 8, 0, 0, 1, 7, 0, 1, 1, 0, 2, 0, 0, 1, 8, 5, 0, 2, 6, 3, 1, 1, 3, 4, 2, 2 },
    };

    /// <summary>Pay lines: the row shown on each reel, lines[0] being the middle row.</summary>
    public int[][] lines =
    {
        new[] { 1, 1, 1, 1, 1 },
        new[] { 0, 0, 0, 0, 0 },
        new[] { 2, 2, 2, 2, 2 },
        new[] { 0, 1, 2, 1, 0 },
        new[] { 2, 1, 0, 1, 2 },
        new[] { 0, 0, 1, 2, 2 },
        new[] { 2, 2, 1, 0, 0 },
        new[] { 1, 2, 2, 2, 1 },
        new[] { 1, 0, 0, 0, 1 },
    };

    /// <summary>Coins at bet 1 per line for a symbol seen on 0..5 reels in a row from the left.</summary>
    public int[][] payTable =
    {
        new[] { 0, 0, 2, 5, 20, 60 },
        new[] { 0, 0, 0, 8, 50, 100 },
        new[] { 0, 0, 0, 10, 50, 100 },
        new[] { 0, 0, 0, 20, 60, 120 },
        new[] { 0, 0, 0, 30, 80, 150 },
        new[] { 0, 0, 0, 50, 100, 200 },
        new[] { 0, 0, 0, 50, 100, 200 },
    };

    /// <summary>Scatters count anywhere on the field and pay the total bet times scatterPays[count].</summary>
    public int freeSpinScatter = 7;
    public int bonusScatter = 8;
    public int[] scatterPays = { 0, 0, 0, 2, 5, 20 };

    public float spinTime = 1f;
    /// <summary>The symbols shown, reel by reel: field[reel * rows + row].</summary>
    public int[] field;

    public static event Action<SlotWinSpin, int> OnAllWinsComputed;

    readonly System.Random _random = new System.Random();

    public Slot()
    {
        refs.credits = new SlotCredits();
        refs.wins = new SlotWins();
        refs.compute = new SlotCompute(this);
        refs.lines = new SlotLines();
        field = refs.compute.randomField(_random);
    }

    /// <summary>
    /// Spins to the given field (a random one from the reels when null). Refused while the reels
    /// move, or when the credits do not cover the bet unless the spin is free.
    /// </summary>
    public bool spin(int[] result, bool free)
    {
        int totalBet = refs.credits.betPerLine * refs.lines.linesPlayed;
        if (state != SlotState.ready || (!free && refs.credits.credits < totalBet))
        {
            return false;
        }

        if (!free)
        {
            refs.credits.credits -= totalBet;
        }
        state = SlotState.spinning;
        field = result ?? refs.compute.randomField(_random);
        var wins = refs.compute.computeWins(field, refs.lines.linesPlayed, refs.credits.betPerLine);
        Engine.Later(spinTime, () =>
        {
            if (this == null)
            {
                return;
            }
            refs.wins = wins;
            refs.credits.depositCredits(wins.totalWon);
            state = SlotState.ready;
            // No win multiplier in this kit, so the adjusted total is the total.
            OnAllWinsComputed?.Invoke(new SlotWinSpin { totalWon = wins.totalWon, totalWonAdjusted = wins.totalWon }, wins.winCount);
        });
        return true;
    }
}
