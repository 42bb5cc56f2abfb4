/*
 * Runs the island map risk round. Flippers and arrows animate while picks are allowed. Each marker
 * pick stops them, adds the next chance prize to the multiplier, records its money value and marks
 * the island. A win restarts the animations and re-enables touches after the personage has shown.
 * The list of per-pick amounts feeds the final win text animation.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SlotCore;

public class RiskIslandController : RiskThimblesBaseController
{
	private IslandRiskView _riskView;
   /// <summary>
   /// Holds one money amount per pick, in pick order. It is recreated on every Show.
   /// </summary>
   private List<int> _prizes;

   public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
	{
		Initialization<IslandRiskView>(type, NameBaseGame, list);
		_riskView = (IslandRiskView) _baseRiskView;
	}

	public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
	{
		base.Show(data, closeView);
      _stateBonus = false;

      _riskView.ResetIsland();
      _riskView.HideBetTextField();

      // StartFlipperAndArrows also re-enables touches, so the round opens ready for a pick.
      StartFlipperAndArrows();

      _riskView.CleanTextDisplays();

      _prizes = new List<int>();
   }

	protected override void ClickThimble(ThimbleItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
      base.ClickThimble(item);
      item.SetState(true);
      var markerItem = (IslandMarkerItem) item;
     
      LogicMultiplier(markerItem);
      markerItem.SetPersonageState(true);

		_riskView.StopArrows();
		// Arrows and flippers stop on every pick, and only a winning pick restarts them.
		_riskView.StopFlippers();
	}

	protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
		base.ClickSecondRoundThimble(item);
	}

	protected override void LogicMultiplier(ThimbleItem item)
	{
      // Past the end of _gameChances, nothing is added, shown or recorded.
      if (_currentItem >= _gameChances.Count)
         return;
		int prize = _gameChances[_currentItem].Prize;
		_currentMulti += prize;

      ShowWinOrLoose(item, prize);

		// Records the pick's money value: prize 2 with coin 10 adds 20. The list is later passed
		// to the win text animation.
		_prizes.Add(prize* _currentCoin);
	}

	protected override void PlayWinAnimation()
	{
		_riskView.PlayWinTextAnimation(_currentCoin*_currentMulti, 0, _prizes,
			new System.Action(OnLastItemCompleteAnimation));
	}

	protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
	{
		base.ShowWinOrLoose(item, tempMulty);
      var islandItem = (IslandMarkerItem) item;

		 // Writes the pick's money into the display slot at index _currentItem. This happens
		 // before the null check, for wins and losses alike.
		 _riskView.SetPrize(tempMulty * _currentCoin,_currentItem);

      if (islandItem == null)
         return;

      islandItem.SecondChance = _stateBonus;

		if (tempMulty == 0)
      {
         islandItem.ShowLoose();
      }
      else
      {
         islandItem.ShowWin();
			_riskView.SetIslandState(_currentItem);
			// After PersonageShowDuration, flippers and arrows restart and touches return. After a
			// loss, touches are not re-enabled here.
			_transitionTimer = UTimer.SetTimeout(()=>StartFlipperAndArrows(), islandItem.PersonageShowDuration);
      }
		OnCompleteLogicMultiplier(item);
	}

	private void StartFlipperAndArrows()
	{
		_riskView.PlayFlippers();
		_riskView.PlayArrows();
		ItemsTouchesEnabled = true;
	}

	protected override void OnCompleteLogicMultiplier(ThimbleItem item)
	{
		base.OnCompleteLogicMultiplier(item);         
	}

	protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
	{
      item.ShowPrize(false, 0);
		base.OnFinalLogicLoose(item);
		// Touches are forced off after the base handling so no further chest can be picked.
		ItemsTouchesEnabled = false;
	}

	protected override void OnFinalLogicWin(SecondRoundRiskItem item)
	{
      GetFinalPrize();
		item.ShowPrize(true, _currentCoin* _secondRoundWinValue);
		base.OnFinalLogicWin(item);
		ItemsTouchesEnabled = false;
	}

   /// <summary>
   /// An empty override, so this controller does nothing when the base advances to the next item.
   /// </summary>
   protected override void NextThimbleItem()
   {

   }
}
