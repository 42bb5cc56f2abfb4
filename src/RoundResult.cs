/*
 * Serializable result of one round: the line index, the prize amount, and whether it won.
 */
using System;

[Serializable]
public struct RoundResult {
    public int lineIndex;
    public int prize;
    public bool isWin;
}
