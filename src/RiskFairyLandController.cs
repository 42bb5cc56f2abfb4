/*
 * Runs a leaf-jumping gamble across five zones. Each click jumps to a leaf; when the jump ends,
 * the current zone's prize from _gameChances is added to _currentMulti and the zone advances. A
 * zero marks the leaf as lost and closes after two seconds. Four wins in a row lead, two seconds
 * later, to a last jump and the super game. In the super game a win adds the last zone's prize to
 * _secondRoundWinValue and shows it times the coin, and either outcome closes after four seconds.
 */
using SlotCore;
using UnityEngine;

public class RiskFairyLandController : RiskThimblesBaseController
{
    private const int ZONE_AMOUNT = 5;

    private FairyLand2RiskView _riskView;
    private int _currentZone;
    private int _currentLeaf;

    public RiskFairyLandController() : base()
    {
    }

    public override void Initialization(RiskGame type, string NameBaseGame, object[] list)
    {
        Initialization<FairyLand2RiskView>(type, NameBaseGame, list);
        _riskView = (FairyLand2RiskView) _baseRiskView;
    }

    public override void Show(RiskData data, System.Action<RiskResponseData> closeView)
    {
        // The view's leaf layout is set before the base Show, and _currentMulti is reset after it.
        _riskView.InitLeafPositions();
        _riskView.StartGame();

        base.Show(data, closeView);
        _currentZone = 0;
        _currentMulti = 0;
        _riskView.ShowCanvas();
        _riskView.SetActiveZoneLeaf(_currentZone, 2);
        _riskView.DeactivateTouches();
        // Touches open only on the zone ahead of the one the character stands in.
        _riskView.ActivateTouches(_currentZone + 1);
    }

    protected override void ClickThimble(ThimbleItem item)
    {
        var leaf = (FairyLandLeaf) item;
        // Kept so the jump callback and the final jump know which leaf was picked.
        _currentLeaf = leaf.Index;
     
        _riskView.JumpToPosition(_currentZone, leaf.Index, () =>
        {
            OnJumpComplete();
        });

        _riskView.DeactivateTouches();
    }

    private void OnJumpComplete()
    {
        int prize = _gameChances[_currentZone].Prize;
        _currentMulti += prize;
        // The zone advances before the view calls, so the prize label goes on zone _currentZone -
        // 1 while the leaf marks use the new zone.
        _currentZone++;
        _riskView.SetWinPrize(_currentMulti * _currentCoin, null);
        if (prize == 0)
        {
            _riskView.ShowLeafLoose(_currentZone, _currentLeaf);
            _transitionTimer = UTimer.SetTimeout(Close, 2f);
        }
        else
        {
            _riskView.SetActiveZoneLeaf(_currentZone, _currentLeaf);
            _riskView.ShowLeafPrize(_currentZone - 1, _currentLeaf, prize);

            // Zones 0 to 3 are paid in turn, so the fourth win sets _currentZone to 4 and starts
            // the final jump instead of opening new touches.
            if (_currentZone == ZONE_AMOUNT - 1)
            {
                _transitionTimer = UTimer.SetTimeout(OnFinalZone, 2f);
                return;
            }

            _riskView.ActivateTouches(_currentZone + 1);
        }
    }

    private void OnFinalZone()
    {
        _riskView.JumpToPosition(_currentZone, _currentLeaf, OnLastJumpComplete);
    }

    private void OnLastJumpComplete()
    {
        _riskView.StartSuperGame();
    }

    protected override void ClickSecondRoundThimble(SecondRoundRiskItem item)
    {
        base.ClickSecondRoundThimble(item);

        var eyesItem = (FairyLandEyesItem)item;
        _riskView.SetFlashLight(eyesItem.Index);
        _riskView.HidePromo();
    }

    protected override void OnFinalLogicLoose(SecondRoundRiskItem item)
    {
        item.ShowPrize(false, 0);
        DelayedClose();
    }

    protected override void OnFinalLogicWin(SecondRoundRiskItem item)
    {
        // The prize of zone 4 is paid only here, through the super game.
        _secondRoundWinValue += _gameChances[ZONE_AMOUNT - 1].Prize;
        item.ShowPrize(true, _currentCoin * _secondRoundWinValue);
        DelayedClose();
    }

    private void DelayedClose()
    {
        _transitionTimer = UTimer.SetTimeout(Close, 4f);
    }

    public override void Close()
    {
        _riskView.ResetAllItems();
        _riskView.HideCanvas();
        base.Close();
    }
}
