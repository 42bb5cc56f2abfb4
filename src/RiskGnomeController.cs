/*
 * Runs the gnome wagon risk round. A click shows the gnome in the chosen wagon, pulls the lever
 * and takes the next chance prize into the multiplier. ShowWinOrLoose then drains the wagon on a
 * loss or drops the win item, and the step completes only in those animation callbacks.
 * ShowAnimation steps through the items one by one and counts coins into the win display.
 */
using DG.Tweening;
using SlotCore;

public class RiskGnomeController : RiskThimblesBaseController
{
	private GnomeRiskVeiw _riskView;

	public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
	{
		Initialization<GnomeRiskVeiw>(type, NameBaseGame, list);
		_riskView = (GnomeRiskVeiw) _baseRiskView;
	}

	public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
	{
		// Show does not reset _stateBonus here, so the bonus flag carries over from the base round
		// setup.
		base.Show(data, closeView);
      ((GnomePersonage)(_riskView.gamePersonage)).SetState(true);
      ((GnomePersonage)(_riskView.gamePersonage)).ShowFace();
	}

	protected override void ClickThimble(ThimbleItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
      // The base click runs before the wagon is set up, and the prize logic comes last.
      base.ClickThimble(item);

      var gItem = (GnomeWagonItem)item;
      gItem.SecondChance = _stateBonus;
      gItem.ShowPersonageFace();

      gItem.SetPersonageState(true);
      gItem.TurnLever();
      LogicMultiplier(gItem);
   }

	protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
		base.ClickSecondRoundThimble(item);

      GnomeChestItem gItem = (GnomeChestItem) (item);
      gItem.showPersonage();
		// Once a chest is picked, the arrows pointing at the chests are hidden.
		_riskView.HideArrows();
	}
	

	/// <summary>
	/// A positive scale adds one coin to _currentMoney and shows it. Otherwise it moves to the next
	/// item and plays that item's animation, with this method as the callback. It stops with
	/// OnLastItemCompleteAnimation once _boxRisk reaches ThimbleItemsCount - 1. With 4 items
	/// starting at 0, items 1, 2 and 3 play before it finishes.
	/// </summary>
	protected override void ShowAnimation(int scale)
	{
		if (scale > 0)
		{
			_currentMoney += _currentCoin;
			_riskView.SetWinPrize(_currentMoney.ToString());
		}
		else
		{
			if (_boxRisk == _riskView.ThimbleItemsCount - 1)
				OnLastItemCompleteAnimation();
			else
			{
				_boxRisk++;
				_riskView.PlayItemAnimation(_boxRisk,
					(int scl) => { ShowAnimation(scl); });
			}
		}
	}

	protected override void LogicMultiplier(ThimbleItem item)
	{
		int prize = _gameChances[_currentItem].Prize;
		_currentMulti += prize;
      ShowWinOrLoose(item,prize);
	}

	protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
	{
		base.ShowWinOrLoose(item, tempMulty);
      var gnomeItem = item as GnomeWagonItem;
      gnomeItem.ShowPrize(tempMulty);
      gnomeItem.SecondChance = _stateBonus;
      // With the bonus active, a loss shows the losing gnome at once, before the drain. The loss
      // callback shows it again.
      if(_stateBonus && tempMulty==0)
      {
         gnomeItem.ShowLoosePersonage();
      }
		// OnCompleteLogicMultiplier is deferred to these callbacks, so the round waits for the
		// drain or fall to end.
		if (tempMulty == 0)
			gnomeItem.DrainShit(OnFlyItemAnimationCompleteLoose);
		else
			gnomeItem.FallWinItem(OnFlyItemAnimationCompleteWin);
	}
	private void OnFlyItemAnimationCompleteLoose(ThimbleItem item)
	{
      item.ShowLoosePersonage();
      OnCompleteLogicMultiplier(item);
	}

	private void OnFlyItemAnimationCompleteWin(ThimbleItem item)
	{
      item.ShowWinPersonage();
      OnCompleteLogicMultiplier(item);
	}

	protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
	{
      GnomeChestItem gItem = (GnomeChestItem) (item);
      gItem.ShowPrize(false, 0);
		base.OnFinalLogicLoose(item);
	}

	protected override void OnFinalLogicWin(SecondRoundRiskItem item)
	{
      GetFinalPrize();
		item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
		base.OnFinalLogicWin(item);

		GnomeChestItem gItem = (GnomeChestItem)(item);
		// The base win handling runs first, and then the gnome's win pose plays on the chosen
		// chest.
		gItem.showPersonageWin();
	}
}
