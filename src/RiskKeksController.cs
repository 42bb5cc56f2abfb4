/*
 * Runs the door-themed risk round. Show activates the main personage and clears the bonus flag. A
 * door click shows the personage face behind it, then adds the next chance prize to the
 * multiplier. The door shows its prize and win or loss state, and the step completes immediately.
 * ShowAnimation plays the items in turn, adding one coin per positive scale.
 */
using DG.Tweening;
using UnityEngine;
using SlotCore;

public class RiskKeksController : RiskThimblesBaseController
{
	private KeksRiskView _riskView;

	public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
	{
		Initialization<KeksRiskView>(type, NameBaseGame, list);
		_riskView = (KeksRiskView) _baseRiskView;
	}

	public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
	{
      base.Show(data, closeView);
      _riskView.gamePersonage.SetState(true);
      // The bonus flag is reset on every Show, so each round starts without a second chance.
      _stateBonus = false;
   }


	protected override void ClickThimble(ThimbleItem item)
	{
		if (!ItemsTouchesEnabled)
			return;
		ItemsTouchesEnabled = false;
		// The base click runs first. The door's second-chance flag and face are then set before
		// the prize is read.
		base.ClickThimble(item);
      KeksDoorItem kItem = (KeksDoorItem)item;      
      kItem.SecondChance = _stateBonus;
      kItem.ShowPersonageFace();

      kItem.SetPersonageState(true);
      LogicMultiplier(kItem);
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
		int prize = _gameChances[_currentItem].Prize;
		_currentMulti += prize;
      ShowWinOrLoose(item, prize);
   }

	/// <summary>
	/// This follows the same item chain as the other animated variants. _boxRisk advances until
	/// ThimbleItemsCount - 1, then OnLastItemCompleteAnimation ends the chain.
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

	protected override void ShowWinOrLoose(ThimbleItem item, int tempMulty)
	{
		base.ShowWinOrLoose(item, tempMulty);
      KeksDoorItem itemToPlay = item as KeksDoorItem;
      // ShowPrize is called before the null check, so it runs for every clicked door.
      itemToPlay.ShowPrize(tempMulty);

      if (itemToPlay == null)
         return;

      itemToPlay.SecondChance = _stateBonus;

      if (tempMulty == 0)
      {
         itemToPlay.ShowLoose();
      }
      else
      {
         itemToPlay.ShowWin();
      }
      // The step completes at once and does not wait for the door animation.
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
      // The prize shown is coin × _secondRoundWinValue, read after GetFinalPrize has run.
      item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
		base.OnFinalLogicWin(item);
	}
}
