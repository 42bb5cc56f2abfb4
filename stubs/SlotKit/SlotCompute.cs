// Stand-in for the bought slot-machine kit's win computation. It only reads the slot's reels, lines
// and pay table, so it may run off the main thread.
using System;

public class SlotCompute
{
    readonly Slot _slot;

    public SlotCompute(Slot slot)
    {
        _slot = slot;
    }

    public int[] randomField(Random random)
    {
        var reels = _slot.reels;
        int rows = _slot.rows;
        var field = new int[reels.Length * rows];
        for (int reel = 0; reel < reels.Length; reel++)
        {
            var strip = reels[reel];
            int stop = random.Next(strip.Length);
            for (int row = 0; row < rows; row++)
            {
                field[reel * rows + row] = strip[(stop + row) % strip.Length];
            }
        }
        return field;
    }

    /// <summary>What the field pays with the first `lines` pay lines played at betPerLine.</summary>
    public SlotWins computeWins(int[] field, int lines, int betPerLine)
    {
        var s = _slot;
        var wins = new SlotWins();
        int reelCount = field.Length / s.rows;
        lines = Math.Min(lines, s.lines.Length);
        for (int l = 0; l < lines; l++)
        {
            var line = s.lines[l];
            int symbol = field[line[0]];
            if (symbol >= s.payTable.Length)
            {
                continue;
            }
            int count = 1;
            while (count < reelCount && field[count * s.rows + line[count]] == symbol)
            {
                count++;
            }
            int pay = s.payTable[symbol][count] * betPerLine;
            if (pay > 0)
            {
                wins.lineWon += pay;
                wins.winCount++;
            }
        }

        foreach (int symbol in field)
        {
            if (symbol == s.freeSpinScatter) wins.freeSpinScatters++;
            if (symbol == s.bonusScatter) wins.bonusScatters++;
        }
        int totalBet = betPerLine * lines;
        int most = s.scatterPays.Length - 1;
        wins.scatterWon = (s.scatterPays[Math.Min(wins.freeSpinScatters, most)] + s.scatterPays[Math.Min(wins.bonusScatters, most)]) * totalBet;
        if (wins.scatterWon > 0)
        {
            wins.winCount++;
        }
        wins.totalWon = wins.lineWon + wins.scatterWon;
        return wins;
    }
}
