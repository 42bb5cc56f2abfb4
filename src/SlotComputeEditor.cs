using System;
using UnityEngine;

/// <summary>
/// Draws random reel fields of the slot and prices them by the slot's own rules, for the payout
/// patterns. GetCacheSlot runs on the math worker thread, so it touches no Unity API.
/// </summary>
public class SlotComputeEditor : MonoBehaviour
{
    public class SlotCast
    {
        /// <summary>Coins won at bet 1 per line with the given number of lines.</summary>
        public int coinsWin;
        public int[] field;
        public int eventIndex = -1;
        public int eventPosition;
        public ScatterData scatterData;
    }

    /// <summary>
    /// BonusGame when 3 or more bonus scatters show; otherwise FreeSpin with the number of free-spin
    /// scatters (a trigger from 3), or None.
    /// </summary>
    public struct ScatterData
    {
        public ScatterType scatterType;
        public int count;
        public int winAmount;
    }

    Slot _slot;
    readonly System.Random _random = new System.Random();

    public void SetSlot(Slot slot)
    {
        _slot = slot;
    }

    public SlotCast[] GetCacheSlot(int count, Slot slot, int lines)
    {
        var compute = (slot ?? _slot).refs.compute;
        var result = new SlotCast[count];
        lock (_random)
        {
            for (int i = 0; i < count; i++)
            {
                var field = compute.randomField(_random);
                var wins = compute.computeWins(field, lines, 1);
                var cast = new SlotCast { coinsWin = wins.totalWon, field = field };
                cast.scatterData.winAmount = wins.scatterWon;
                if (wins.bonusScatters >= 3)
                {
                    cast.scatterData.scatterType = ScatterType.BonusGame;
                    cast.scatterData.count = wins.bonusScatters;
                }
                else if (wins.freeSpinScatters > 0)
                {
                    cast.scatterData.scatterType = ScatterType.FreeSpin;
                    cast.scatterData.count = wins.freeSpinScatters;
                }
                result[i] = cast;
            }
        }
        return result;
    }
}
