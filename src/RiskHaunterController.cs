/*
 * Runs the cap-themed risk round. Show clears the bonus flag. A cap click adds the next chance
 * prize to the multiplier and displays coin times multiplier. The cap then shows its prize and win
 * or loss state, and the step completes immediately. The final win text starts only after a
 * two-second delay.
 */
using DG.Tweening;
using UnityEngine;
using SlotCore;

public class RiskHaunterController : RiskThimblesBaseController
{
	private HaunterRiskView _riskView;


	public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
	{
		Initialization<HaunterRiskView>(type, NameBaseGame, list);
		_riskView = (HaunterRiskView) _baseRiskView;
	}

	public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
	{
		base.Show(data, closeView);
      _stateBonus = false;
   }

	protected override void ClickThimble(ThimbleItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;

      // The clicked cap is set to its off state before the prize logic runs.
      item.SetState(false);
      LogicMultiplier(item);

      // Shows the running win: for example, coin 10 and multiplier 2 give 20.
      _riskView.SetCurrentPrizeWin((_currentCoin * _currentMulti).ToString());
	}

	protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
		base.ClickSecondRoundThimble(item);
		// Stops the arrow marker on the chest just chosen.
		_riskView.StopArrowMarker(item);
	}

	protected override void LogicMultiplier(ThimbleItem item)
	{
		int prize = _gameChances[_currentItem].Prize;
		_currentMulti += prize;

		ShowWinOrLoose(item, prize);
	}

	protected override void PlayWinAnimation()
	{
		// Delays the win text by 2 seconds. The handle is stored in _transitionTimer, replacing
		// whatever handle was held there.
		_transitionTimer = UTimer.SetTimeout(() =>
		{ _riskView.PlayWinTextAnimation(_currentCoin * _currentMulti, 0,
         new System.Action(OnLastItemCompleteAnimation)); }, 2f);
	}

	protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
	{
		base.ShowWinOrLoose(item, tempMulty);
		HaunterCapItem hItem = (HaunterCapItem)item;
		hItem.ShowPrize(tempMulty);
		if (hItem == null)
			return;

		hItem.SecondChance = _stateBonus;

		if (tempMulty == 0)
		{
			hItem.ShowLoose();
		}
		else
		{
			hItem.ShowWin();
		}
		
		// Unlike the animated variants, this completes the step without waiting for the cap
		// animation.
		OnCompleteLogicMultiplier(item);
	}

	protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
	{
		item.ShowPrize(false, 0);
		base.OnFinalLogicLoose(item);
	}

	protected override void OnFinalLogicWin(SecondRoundRiskItem item)
	{
      GetFinalPrize();
		item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
		base.OnFinalLogicWin(item);
	}

	private void OnCompleteLastWinTextanimation()
	{
		_transitionTimer = UTimer.SetTimeout(Close, 2f);
	}
}
