/*
 * Sweet Life variant of the thimbles risk game, built on RiskThimblesBaseController with
 * SweetLifeRiskView and SweetLifeHiveItem. A click passes a touch gate, then the base click
 * handling, then the prize chain. The overrides add personage and prize displays and an item
 * animation chain that ends in the base step that either opens round two or closes the game.
 */
using SlotCore;
using UnityEngine;
using DG.Tweening;

public class RiskSweetLifeController : RiskThimblesBaseController
{
    /// <summary>
    /// The base _baseRiskView, cast once in Initialization so the Sweet Life view members can be
    /// reached.
    /// </summary>
    private SweetLifeRiskView _riskView;

    public RiskSweetLifeController() : base()
    {
    }

    public override void Initialization( RiskGame type, string NameBaseGame, object[] list )
    {
        base.Initialization<SweetLifeRiskView>( type, NameBaseGame, list );
        _riskView = ( SweetLifeRiskView )_baseRiskView;
    }

    public override void Show( RiskData data, System.Action<RiskResponseData> closeView )
    {
        base.Show( data, closeView );

        _riskView.gamePersonage.SetState( true );
        // Runs after base.Show, so the second chance that a positive BetPerLine switches on there
        // is always off in this game.
        _stateBonus = false;
        _riskView.ShowCanvas();
        _riskView.ShowPersonage();
    }

    protected override void ClickThimble( ThimbleItem item )
    {
        if ( !ItemsTouchesEnabled ) return;

        // Cleared first so clicks during the reveal are ignored; NextThimbleItem or the round-two
        // start enables them again.
        ItemsTouchesEnabled = false;
        base.ClickThimble( item );
        SweetLifeHiveItem riskHiveItem = ( SweetLifeHiveItem )item;

        riskHiveItem.SecondChance = _stateBonus;
        riskHiveItem.ShowPersonageFace();
        riskHiveItem.SetPersonageState( true );
        _riskView.HideAllItemPersonages();
        LogicMultiplier( riskHiveItem );
        _riskView.HidePersonage();
    }

    protected override void ClickSecondRoundThimble( SecondRoundRiskItem item )
    {
        if ( !ItemsTouchesEnabled ) return;

        ItemsTouchesEnabled = false;

        base.ClickSecondRoundThimble( item );
        _riskView.HideArrows();
    }

    /// <summary>
    /// Unlike the base version this does not call OnCompleteLogicMultiplier itself; ShowWinOrLoose
    /// below does, so the prize chain still advances.
    /// </summary>
    protected override void LogicMultiplier( ThimbleItem item )
    {
        int tempMulty = _gameChances[_currentItem].Prize;
        _currentMulti += tempMulty;
        ShowWinOrLoose( item, tempMulty );
    }

    /// <summary>
    /// Callback for PlayItemAnimation. A positive scale adds one stake to the shown win; otherwise
    /// the next item animation plays, and after index ThimbleItemsCount - 1 (2 with three items)
    /// control passes to OnLastItemCompleteAnimation.
    /// </summary>
    protected override void ShowAnimation( int scale )
    {
        if ( scale > 0 )
        {
            _currentMoney += _currentCoin;
            _riskView.SetWinPrize( _currentMoney.ToString() );
        }
        else
        {
            if ( _boxRisk == _riskView.ThimbleItemsCount - 1 )
            {
                OnLastItemCompleteAnimation();
            }
            else
            {
                _boxRisk++;
                _riskView.PlayItemAnimation( _boxRisk, ShowAnimation );
            }
        }
    }

    protected override void ShowWinOrLoose( ThimbleItem item, int tempMulty )
    {
        base.ShowWinOrLoose( item, tempMulty );

        SweetLifeHiveItem SweetLifeItem = item as SweetLifeHiveItem;
        SweetLifeItem.ShowPrize( tempMulty );

        if ( SweetLifeItem == null ) return;

        SweetLifeItem.SecondChance = _stateBonus;

        if ( tempMulty == 0 )
            SweetLifeItem.ShowLoose();
        else
            SweetLifeItem.ShowWin();

        OnCompleteLogicMultiplier( item );
    }

    protected override void OnFinalLogicLoose( SecondRoundRiskItem item )
    {
        item.ShowPrize( false, 0 );
        base.OnFinalLogicLoose( item );
    }

    protected override void OnFinalLogicWin( SecondRoundRiskItem item )
    {
        GetFinalPrize();

        // Shows the round-two amount alone, e.g. stake 10 and _secondRoundWinValue 22 give 220,
        // while GetFinalPrize above shows the combined total.
        item.ShowPrize( true, _currentCoin * _secondRoundWinValue );

        base.OnFinalLogicWin( item );
    }
}
