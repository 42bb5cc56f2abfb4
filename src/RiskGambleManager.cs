/*
 * Plain data for a risk round: the bet sent in and the outcome returned.
 */
using UnityEngine;

public class RiskData
{
	public int TotalBet;
	public int CountLine;
	public int BetPerLine;
	public int Matches;
}

public class RiskResponseData
{
	public bool IsWin;
	public int CountWin;

	public RiskGame TypeGame;

	public bool IsBonusGame;
	public bool SecondRoundWin;
}
