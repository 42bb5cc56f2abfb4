/*
 * Base controller for thimbles-style risk games: a first round where items are opened one by one,
 * then an optional second round. Show resets state and calls GetSafePrize, which fixes every
 * item's prize in advance so their sum stays within WinValue and leaves the remainder as the
 * second-round value. Each item click goes through LogicMultiplier and OnCompleteLogicMultiplier,
 * which either waits for the next click, starts the item animations or, after the last item, sets
 * _superGame; OnLastItemCompleteAnimation then opens round two or closes. Close reports the stake
 * times the collected multipliers plus the second-round value to the callback passed to Show.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SlotCore
{
    public abstract class RiskThimblesBaseController : RiskBaseController
    {
        /// <summary>
        /// The stake (TotalBet) that every multiplier is applied to.
        /// </summary>
        protected int _currentCoin;
        protected int _currentMulti;
        /// <summary>
        /// Index into _gameChances; reaching _itemsCount ends the first round.
        /// </summary>
        protected int _currentItem;

        protected const int Bonus = 0;
        /// <summary>
        /// The second chance: while set, one zero prize does not end the game.
        /// </summary>
        protected bool _stateBonus;
        protected int _currentMoney;
        protected int _boxRisk;
        protected int _itemsCount;
        protected bool _superGame;

        /// <summary>
        /// Multiplier left over after the first-round prizes, set in GetSafePrize; 0 makes the
        /// second round a loss.
        /// </summary>
        protected int _secondRoundWinValue;

        protected System.Action<RiskResponseData> _closeView;
        protected List<ChanceItem<int>> _gameChances = new List<ChanceItem<int>>();

        protected ThimblesBaseRiskView _baseRiskView;

        /// <summary>
        /// In each of the three default lists the first values add up to 100; subclasses swap lists
        /// through the virtual properties further down.
        /// </summary>
        protected List<ChanceItem<int>> defaultMultiPrizeList = new List<ChanceItem<int>>
        {
            new ChanceItem<int>( 17, 5 ),
            new ChanceItem<int>( 17, 6 ),
            new ChanceItem<int>( 17, 7 ),
            new ChanceItem<int>( 17, 8 ),
            new ChanceItem<int>( 17, 9 ),
            new ChanceItem<int>( 15, 10 ),
        };

        protected List<ChanceItem<int>> defaultFinalPrize = new List<ChanceItem<int>>
        {
            new ChanceItem<int>( 40, 0 ),
            new ChanceItem<int>( 60, 1 ),
        };

        protected List<ChanceItem<int>> defaultSecondRoundWinMultiplier = new List<ChanceItem<int>>
        {
            new ChanceItem<int>( 20, 10 ),
            new ChanceItem<int>( 20, 20 ),
            new ChanceItem<int>( 20, 30 ),
            new ChanceItem<int>( 20, 40 ),
            new ChanceItem<int>( 20, 50 ),
        };

        /// <summary>
        /// Holds only the most recent timeout; OnViewDestroy removes it so a pending transition
        /// does not run after the view is gone.
        /// </summary>
        protected UTimer _transitionTimer;

        public bool ItemsTouchesEnabled { get; protected set; }

        /// <summary>
        /// Must run before Show: it resolves the view, subscribes the click handlers and caches the
        /// item count used to detect the last item.
        /// </summary>
        public void Initialization<TView>( RiskGame type, string NameBaseGame, params object[] list ) where TView : ThimblesBaseRiskView
        {
            base.Initialization( type, NameBaseGame, list );

            _baseRiskView = GetView<TView>();
            _baseRiskView.AddItemsClickHandler( ClickThimble );
            _baseRiskView.AddSecondRoundItemsClickhandler( ClickSecondRoundThimble );
            _baseRiskView.OnViewDestroy += OnViewDestroy;

            _itemsCount = _baseRiskView.ThimbleItemsCount;
            _secondRoundWinValue = 0;
        }

        private void OnViewDestroy()
        {
            UTimer.RemoveTimer( _transitionTimer );
        }

        public override void DisposeController()
        {
            _baseRiskView.RemoveItemsClickHandler( ClickThimble );
            _baseRiskView.RemoveSecondRoundItemsClickhandler( ClickSecondRoundThimble );
        }

        protected virtual void ClickThimble( ThimbleItem item )
        {
            item.SetState( false );
            _baseRiskView.gamePersonage.SetState( false );
            _baseRiskView.HideAllItemPersonages();
            item.SetProtection( _stateBonus );
        }

        protected virtual void ClickSecondRoundThimble( SecondRoundRiskItem item )
        {
            _baseRiskView.DisableAllSecondRoundItems();
            FinalLogic( item );
        }

        public override void Show( RiskData data, System.Action<RiskResponseData> closeView )
        {
            // A null RiskData returns before any reset, so the previous game's state and callback
            // stay in place.
            if ( data == null )
                return;
            
            _superGame = false;

            // The second chance is set anew for each game; subclasses can reset it after calling
            // base.Show.
            _stateBonus = false;
            if ( data.BetPerLine > 0 )
            {
                _stateBonus = true;
            }

            _baseRiskView.StartGame();
            _baseRiskView.SetCredits( GameCore.Instance.User.Coins.ToString() );
            _baseRiskView.SetBet( data.TotalBet.ToString() );
            _baseRiskView.SetWinPrize( "0" );
            _baseRiskView.ResetAllThembleItems();
            _baseRiskView.HideAllItemPersonages();
            _baseRiskView.StartBonus( _stateBonus );

            _currentCoin = data.TotalBet;
            _currentMulti = 0;
            _currentItem = 0;
            _currentMoney = 0;
            _boxRisk = 0;

            _closeView = closeView;

            // Items are reset before the prizes are drawn; GetSafePrize also overwrites
            // _secondRoundWinValue.
            ResetLevel();
            _gameChances = GetSafePrize();
            _baseRiskView.CloseAllSecondRoundItems();

            ItemsTouchesEnabled = true;
        }

        public override void Close()
        {
            if ( _baseRiskView == null )
                return;

            Debug.Log("Close");

            RiskResponseData riskResponseData = new RiskResponseData();
            // Example: stake 10, collected multipliers 18 and second-round value 22 give CountWin
            // 10 * 40 = 400.
            riskResponseData.CountWin = _currentCoin * ( _currentMulti + _secondRoundWinValue );
            riskResponseData.IsWin = true;

            riskResponseData.TypeGame = _type;
            riskResponseData.IsBonusGame = true;
            riskResponseData.SecondRoundWin = _secondRoundWinValue > 0;

            _closeView( riskResponseData );

            // The view is moved to (1000, 1000, 1000) and the handlers are unsubscribed; the view
            // object itself is kept.
            _baseRiskView.transform.localPosition = new Vector3( 1000, 1000, 1000 );

            DisposeController();

            return;
        }

        protected void ResetLevel()
        {
            _baseRiskView.ResetAllItems();
        }

        /// <summary>
        /// Draws one prize per item via GetPrize, keeping the running sum within WinValue: a draw
        /// that would overshoot is replaced by the remainder, and once the sum reaches WinValue the
        /// rest get 0. With WinValue 20, draws 7, 9, 8 become 7, 9, 4 and round two gets 0; with
        /// WinValue 40 they stay 7, 9, 8 and leave 16.
        /// </summary>
        protected List<ChanceItem<int>> GetSafePrize()
        {
            List<ChanceItem<int>> list = new List<ChanceItem<int>>();
            List<ChanceItem<int>> tempList = new List<ChanceItem<int>>();

            // Draws do not remove entries from this copy, so the same prize can repeat.
            tempList.AddRange( MultiPrizeList );

            int cost = 0;

            for ( int i = 0; i < _baseRiskView.ThimbleItemsCount; i++ )
            {
                ChanceItem<int> chance;

                if ( cost < WinValue )
                {
                    chance = tempList[GetPrize( tempList )];

                    if ( cost + chance.Prize > WinValue )
                        chance = new ChanceItem<int>( 0, WinValue - cost );
                }
                else
                {
                    chance = new ChanceItem<int>( 0, 0 );
                }

                cost += chance.Prize;

                list.Add( chance );
            }

            _secondRoundWinValue = WinValue - cost;
            Debug.Log( "_secondRoundWinValue: " + _secondRoundWinValue );

            return list;
        }

        protected virtual List<ChanceItem<int>> MultiPrizeList => defaultMultiPrizeList;

        protected virtual List<ChanceItem<int>> FinalPrize => defaultFinalPrize;

        protected virtual List<ChanceItem<int>> SecondRoundWinMultiplier => defaultSecondRoundWinMultiplier;

        protected int GetSecondRoundPrizeMultiplier()
        {
            int index = GetPrize( SecondRoundWinMultiplier );

            return SecondRoundWinMultiplier[index].Prize;
        }

        protected virtual void LogicMultiplier( ThimbleItem item )
        {
            int tempMulty = _gameChances[_currentItem].Prize;

            _currentMulti += tempMulty;
            ShowWinOrLoose( item, tempMulty );
            OnCompleteLogicMultiplier( item );
        }

        /// <summary>
        /// Decides what follows an opened item. A positive prize, or a zero while the second chance
        /// is held, advances _currentItem; that zero also spends the second chance. After the last
        /// item OnLastItem marks the first round won and the animations start; otherwise touches
        /// return after a timeout of 1. A zero without the second chance goes straight to the
        /// animations with _superGame false, so OnLastItemCompleteAnimation later closes the game.
        /// </summary>
        protected virtual void OnCompleteLogicMultiplier( ThimbleItem item )
        {
            int tempMulty = _gameChances[_currentItem].Prize;

            if ( tempMulty <= 0 && _stateBonus )
            {
                item.SecondChance = false;
                item.ShowPersonageFace();
            }

            if ( tempMulty > 0 || _stateBonus )
            {
                if ( tempMulty == 0 )
                {
                    _stateBonus = false;
                }

                _currentItem++;

                if ( _currentItem == _itemsCount )
                {
                    OnLastItem();
                    PlayWinAnimation();
                }
                else
                {
                    _transitionTimer = UTimer.SetTimeout( () =>
                    {
                        NextThimbleItem();
                    }, 1 );
                }
            }
            else
            {
                PlayWinAnimation();
            }
        }

        protected virtual void PlayWinAnimation()
        {
            // Starts the per-item animation chain at index 0; ShowAnimation overrides step through
            // the rest.
            _baseRiskView.PlayItemAnimation( 0, ShowAnimation );
        }

        protected virtual void ShowWinOrLoose( ThimbleItem item, int tempMulty )
        {
            GameCore.Instance.gSound.PlaySound( tempMulty <= 0 ? SoundEnums.BONUSGAME_ITEM_LOOSE : SoundEnums.BONUSGAME_ITEM_WIN );
        }

        protected virtual void NextThimbleItem()
        {
            ItemsTouchesEnabled = true;
        }

        protected virtual void OnLastItem()
        {
            _superGame = true;
        }

        /// <summary>
        /// The result depends only on _secondRoundWinValue from GetSafePrize, not on which item was
        /// picked: 0 loses, anything else wins.
        /// </summary>
        protected virtual void FinalLogic( SecondRoundRiskItem item )
        {
            int tempMulty = _secondRoundWinValue;

            GameCore.Instance.gSound.PlaySound( tempMulty <= 0 ? SoundEnums.BONUSGAME_ITEM_LOOSE : SoundEnums.BONUSGAME_ITEM_WIN );

            OnFinalLogicIncome();

            if ( tempMulty == 0 )
            {
                _baseRiskView.CloseGame( false );
                OnFinalLogicLoose( item );
            }
            else
            {
                _baseRiskView.CloseGame( true );
                OnFinalLogicWin( item );
            }
        }

        protected virtual void OnFinalLogicIncome()
        {
        }

        /// <summary>
        /// Both outcomes close after a timeout of 2; subclasses add their display before calling
        /// the base.
        /// </summary>
        protected virtual void OnFinalLogicLoose( SecondRoundRiskItem item )
        {
            _transitionTimer = UTimer.SetTimeout( Close, 2 );
        }

        protected virtual void OnFinalLogicWin( SecondRoundRiskItem item )
        {
            _transitionTimer = UTimer.SetTimeout( Close, 2 );
        }

        protected virtual void ShowAnimation( int scale )
        {
        }

        /// <summary>
        /// Reached at the end of the item animation chain. After a fully won first round it resets
        /// the items and starts round two after a timeout of 1, re-enabling touches; otherwise it
        /// closes after the same delay.
        /// </summary>
        protected virtual void OnLastItemCompleteAnimation()
        {
            if ( _superGame )
            {
                _transitionTimer = UTimer.SetTimeout( () =>
                {
                    ResetLevel();

                    _baseRiskView.ShowRound( "Round 2" );
                    _baseRiskView.StartSuperGame();

                    ItemsTouchesEnabled = true;
                }, 1 );
            }
            else
            {
                _transitionTimer = UTimer.SetTimeout( () =>
                {
                    Close();
                }, 1 );
            }
        }

        /// <summary>
        /// Adds the scale value itself to the shown win, whereas the Sweet Life ShowAnimation adds
        /// the stake.
        /// </summary>
        protected virtual void ShowAnimationSecondRoundItem( int scale )
        {
            if ( scale > 0 )
            {
                _currentMoney += scale;
                _baseRiskView.SetWinPrize( _currentMoney.ToString() );
            }
        }

        /// <summary>
        /// Same total that Close reports: stake times (first-round multipliers plus second-round
        /// value).
        /// </summary>
        protected void GetFinalPrize()
        {
            _baseRiskView.SetWinPrize( _currentCoin * _secondRoundWinValue + _currentCoin * _currentMulti, null );
        }

        /// <summary>
        /// Each value is prefixed with ", ", so the logged text begins with a separator.
        /// </summary>
        protected void LogList( List<int> list, string logTag = "LogList" )
        {
            string s = string.Empty;

            foreach ( var v in list )
            {
                s += ", " + v;
            }
            Debug.Log( logTag + " : " + s );
        }
    }
}
