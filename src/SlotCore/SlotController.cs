using UnityEngine;
using UnityEngine.SceneManagement;

namespace SlotCore
{
	/// <summary>
	/// Drives a main slot machine: lines and bet, spins whose fields come from the payout
	/// patterns, paying the kit's wins into the user's coins, big wins, five in a row, free spins,
	/// autospin, the gamble of a win and the bonus game of the slot's scene, and the top and
	/// bottom bars.
	/// </summary>
	public class SlotController : BaseSlotController
	{
		/// <summary>
		/// A spin paying this many times the bet per line or more is a big win; the math keeps
		/// such spins apart for its BIGWIN events.
		/// </summary>
		private const int BIG_WIN_PER_BET = 50;
		private const float NEXT_SPIN_DELAY = 1f;
		private const int REWARD_VIDEO_PURPOSE_INTERVAL = 24 * 60 * 60; // 24 часа
		/// <summary>
		/// Free spins given for 0..5 free-spin scatters.
		/// </summary>
		private static readonly int[] FREE_SPINS = { 0, 0, 0, 10, 15, 20 };

		private SlotView _slotView;
		private TopView _topView;
		private BotView _botView;
		private AdditionalSlotView _additionalView;
		private SlotBlurAnimator _blurAnimator;
		private MathLogicController _mathLogic;
		private string _sceneName;

		private TypeGame _typeGame = TypeGame.STANDART;
		private int _lines;
		private int _betIndex;
		private bool _computed;
		private bool _spinning;
		private bool _waitFiveInRow;
		private bool _waitBigWin;
		private int _lastWin;
		private int _spinId;
		private int _freeSpinsLeft;
		private int _freeSpinsWin;
		private UTimer _nextSpinTimer;
		private RiskGame _risk;
		private RiskGame _bonusGame;
		private IRiskGame _riskGame;
		private bool _riskOffered;
		private bool _bonusPending;
		private int _plannedWin;

		public SoundEnums BonusGameSound { get; set; }

		private int Bet
		{
			get { return _modelGame.BetsList[_betIndex]; }
		}

		private UserInfo User
		{
			get { return GameCore.Instance.User; }
		}

		public override void Initizalization(SlotDataController data, object slotView, string sceneName = null)
		{
			base.Initizalization(data, slotView, sceneName);
			_slotView = slotView as SlotView;
			_botView = _slotView.BotView;
			_topView = Object.FindObjectOfType<TopView>();
			_additionalView = Object.FindObjectOfType<AdditionalSlotView>();
			_blurAnimator = data.blurAnimator;
			_sceneName = sceneName;
			_lines = _modelGame.MaxLine;
			_betIndex = 0;
			_risk = data.risk;
			_bonusGame = data.bonusGame;
		}

		public override void StartGame()
		{
			_botView.buttonSpin.OnClick += ClickSpin;
			_botView.buttonAutoSpin.OnClick += ClickAutoSpin;
			_botView.buttonLines.OnClick += ClickLines;
			_botView.buttonBet.OnClick += ClickBet;
			_botView.buttonMaxBet.OnClick += ClickMaxBet;
			_botView.buttonRisk.OnClick += ClickRisk;
			_topView.buttonShop.OnClick += ClickShop;
			_topView.buttonLobby.OnClick += ClickLobby;
			_topView.buttonSetting.OnClick += ClickSettings;

			Slot.OnAllWinsComputed += OnAllWinsComputed;
			GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, OnComputeComplete);
			GameEvents.addListener(GameEvents.CHANGE_COINS, ShowBank);
			GameEvents.addListener(GameEvents.LEVEL_INFO_CHANGE, OnLevelInfoChange);
			GameEvents.addListener(GameEvents.ON_FIVE_IN_RAW_COMPLETE, OnFiveInRowComplete);
			GameEvents.addListener(GameEvents.ON_BIG_WIN_COMPLETE, OnBigWinComplete);
			GameEvents.addListener(GameEvents.ON_EXTRA_BIG_WIN_REWARD_RECIEVE, OnExtraBigWinReward);

			User.JackpotControl.SetView(_topView.jackpotView);
			ShowBank(null);
			ShowProgress();
			ShowBet();
			_botView.SetWin("0");
			OfferRisk(false);

			_mathLogic = new MathLogicController();
			_mathLogic.SetUpSlot(_mainSlot);
		}

		public override void CloseGame(bool redirectToLobby = true)
		{
			_botView.buttonSpin.OnClick -= ClickSpin;
			_botView.buttonAutoSpin.OnClick -= ClickAutoSpin;
			_botView.buttonLines.OnClick -= ClickLines;
			_botView.buttonBet.OnClick -= ClickBet;
			_botView.buttonMaxBet.OnClick -= ClickMaxBet;
			_botView.buttonRisk.OnClick -= ClickRisk;
			_topView.buttonShop.OnClick -= ClickShop;
			_topView.buttonLobby.OnClick -= ClickLobby;
			_topView.buttonSetting.OnClick -= ClickSettings;

			Slot.OnAllWinsComputed -= OnAllWinsComputed;
			GameEvents.removeListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, OnComputeComplete);
			GameEvents.removeListener(GameEvents.CHANGE_COINS, ShowBank);
			GameEvents.removeListener(GameEvents.LEVEL_INFO_CHANGE, OnLevelInfoChange);
			GameEvents.removeListener(GameEvents.ON_FIVE_IN_RAW_COMPLETE, OnFiveInRowComplete);
			GameEvents.removeListener(GameEvents.ON_BIG_WIN_COMPLETE, OnBigWinComplete);
			GameEvents.removeListener(GameEvents.ON_EXTRA_BIG_WIN_REWARD_RECIEVE, OnExtraBigWinReward);

			UTimer.RemoveTimer(_nextSpinTimer);
			if (_riskGame != null)
				_riskGame.DisposeController();
			_mathLogic.DisposeThread();

			if (redirectToLobby)
			{
				SceneManager.LoadScene(Globals.CurrentLobby.ToString());
				LoaderView.I.ShowOutroLoader(_sceneName);
			}
		}

		#region Buttons

		void ClickSpin()
		{
			if (_typeGame == TypeGame.STANDART)
				Spin();
		}

		void ClickAutoSpin()
		{
			if (_riskGame != null)
				return;
			if (_typeGame == TypeGame.AUTOSPIN)
			{
				_typeGame = TypeGame.STANDART;
				UTimer.RemoveTimer(_nextSpinTimer);
			}
			else if (_typeGame == TypeGame.STANDART)
			{
				PlaySound(SoundEnums.AUTOSPIN);
				_typeGame = TypeGame.AUTOSPIN;
				Spin();
			}
		}

		/// <summary>
		/// Lines go up by StepLine and wrap from MaxLine to MinLine: 1, 3, 5, 7, 9.
		/// </summary>
		void ClickLines()
		{
			if (!CanChangeBet())
				return;
			_lines += _modelGame.StepLine;
			if (_lines > _modelGame.MaxLine)
				_lines = _modelGame.MinLine;
			PlaySound(SoundEnums.LINE1 + (_lines - 1) / 2);
			ShowBet();
		}

		void ClickBet()
		{
			if (!CanChangeBet())
				return;
			_betIndex = (_betIndex + 1) % _modelGame.BetsList.Length;
			PlaySound(SoundEnums.BET);
			ShowBet();
		}

		void ClickMaxBet()
		{
			if (!CanChangeBet())
				return;
			_lines = _modelGame.MaxLine;
			_betIndex = _modelGame.BetsList.Length - 1;
			PlaySound(SoundEnums.MAXBET);
			ShowBet();
		}

		void ClickShop()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.BANK).Show();
		}

		void ClickLobby()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.GoToLobby).Show();
		}

		void ClickSettings()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.Settings).Show(User.Settings, User.Social);
		}

		bool CanChangeBet()
		{
			return _typeGame == TypeGame.STANDART && !_spinning && _riskGame == null;
		}

		#endregion

		#region Spin

		/// <summary>
		/// Plays the field of the current pattern spin; a paid spin takes lines x bet from the
		/// coins and adds as much experience. Nothing happens before the patterns are computed,
		/// while the reels move or while a win is being shown.
		/// </summary>
		void Spin()
		{
			if (!_computed || _spinning || _waitFiveInRow || _waitBigWin || _riskGame != null || !_blurAnimator.IsActionEnable)
				return;

			bool free = _typeGame == TypeGame.FREESPIN;
			int totalBet = _lines * Bet;
			if (!free && _currentBalance.GetBalance() < totalBet)
			{
				CoinsOver();
				return;
			}

			_mainSlot.refs.credits.credits = _currentBalance.GetBalance();
			_mainSlot.refs.credits.betPerLine = Bet;
			_mainSlot.refs.lines.linesPlayed = _lines;
			int[] field = _mathLogic.GetCurrentSpin(_lines);
			if (!_mainSlot.spin(field, free))
				return;
			_plannedWin = MathLogicController.CurrentSlotCast.coinsWin;
			OfferRisk(false);

			_spinning = true;
			_spinId = User.CurrentSpin;
			SendSpin(totalBet, field);
			_mathLogic.StepSpin();
			PlaySound(SoundEnums.SPIN);
			_additionalView.DisableWin();
			for (int i = 0; i < _mainSlot.reels.Length; i++)
				_blurAnimator.PlayReel(i);

			if (free)
			{
				_freeSpinsLeft--;
				_additionalView.ShowFreeSpin(_freeSpinsLeft);
			}
			else
			{
				_currentBalance.AddBalance(-totalBet);
				GameEvents.Dispatch(GameEvents.INC_EXP, totalBet);
				ShowProgress();
			}
		}

		/// <summary>
		/// Out of coins: the shop, and once a day the offer of a video for free coins.
		/// </summary>
		void CoinsOver()
		{
			_typeGame = TypeGame.STANDART;
			GameCore.Instance.windowControlManager.GetControl(Windows.BANK).Show();
			if (REWARD_VIDEO_PURPOSE_INTERVAL <= GameCore.Instance.currentUnixTime - StorageManager.GetLastMainGameCoinsOverRewardVideoPurposeTime())
			{
				GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show(AdvertismentManager.Showpoint.MainGameCoinsOver);
			}
		}

		void OnAllWinsComputed(SlotWinSpin data, int count)
		{
			if (!_spinning)
				return;
			_spinning = false;
			for (int i = 0; i < _mainSlot.reels.Length; i++)
				_blurAnimator.StopReel(i);
			PlaySound(SoundEnums.STOPREEL);

			_lastWin = data.totalWon;
			// The slot's bonus game pays the bonus scatters instead of the kit.
			_bonusPending = _bonusGame != RiskGame.NONE && _mainSlot.refs.wins.bonusScatters >= 3;
			if (_bonusPending)
				_lastWin -= _mainSlot.scatterPays[Mathf.Min(_mainSlot.refs.wins.bonusScatters, _mainSlot.scatterPays.Length - 1)]
					* _mainSlot.refs.credits.betPerLine * _mainSlot.refs.lines.linesPlayed;
			if (_lastWin > 0)
			{
				_currentBalance.AddBalance(_lastWin);
				if (_typeGame == TypeGame.FREESPIN)
					_freeSpinsWin += _lastWin;
				PlaySound(SoundEnums.WIN);
				ShowWin(_lastWin);
				GameEvents.Dispatch("TrackEvent:Win", new WinContract
				{
					slotName = _sceneName,
					spinId = _spinId,
					winCoins = _lastWin,
					userLvl = User.Level,
					userExp = User.CurrentExp
				});
			}

			int fiveSymbol = FiveInRowSymbol();
			_waitFiveInRow = fiveSymbol >= 0;
			_waitBigWin = _lastWin >= BIG_WIN_PER_BET * _mainSlot.refs.credits.betPerLine;
			if (_waitFiveInRow)
				ShowFiveInRow(fiveSymbol);
			else if (_waitBigWin)
				ShowBigWin();
			else
				Continue();
		}

		/// <summary>
		/// After the wins are shown: plays the bonus game of three or more bonus scatters and goes
		/// on when it ends; starts or adds free spins for three or more free-spin scatters, then
		/// plays the next free spin or autospin, or ends the free spins with their total, or
		/// offers the gamble of the win.
		/// </summary>
		void Continue()
		{
			if (_bonusPending)
			{
				StartBonusGame();
				return;
			}

			int matches = _mainSlot.refs.wins.freeSpinScatters;
			if (matches >= 3)
			{
				int freeSpins = FREE_SPINS[Mathf.Min(matches, FREE_SPINS.Length - 1)];
				if (_typeGame != TypeGame.FREESPIN)
				{
					_typeGame = TypeGame.FREESPIN;
					_freeSpinsWin = 0;
				}
				_freeSpinsLeft += freeSpins;
				_additionalView.ShowFreeSpin(_freeSpinsLeft);
				GameEvents.Dispatch("TrackEvent:FreeSpin", new FreeSpinContract { matches = matches, freeSpins = freeSpins });
			}

			if (_typeGame == TypeGame.FREESPIN && _freeSpinsLeft <= 0)
			{
				_typeGame = TypeGame.STANDART;
				GameCore.Instance.windowControlManager.GetControl(Windows.FreeSpin).Show(_freeSpinsWin);
			}
			else if (_typeGame != TypeGame.STANDART)
			{
				UTimer.RemoveTimer(_nextSpinTimer);
				_nextSpinTimer = UTimer.SetTimeout(NextSpin, NEXT_SPIN_DELAY);
			}
			else
			{
				OfferRisk(_lastWin > 0 && _risk != RiskGame.NONE);
			}
		}

		void NextSpin()
		{
			if (_typeGame != TypeGame.STANDART)
				Spin();
		}

		/// <summary>
		/// The symbol of the first played line that shows one symbol on every reel, or -1.
		/// Scatters are not line symbols.
		/// </summary>
		int FiveInRowSymbol()
		{
			int rows = _mainSlot.rows;
			int[] field = _mainSlot.field;
			int lines = Mathf.Min(_mainSlot.refs.lines.linesPlayed, _mainSlot.lines.Length);
			for (int l = 0; l < lines; l++)
			{
				int[] line = _mainSlot.lines[l];
				int symbol = field[line[0]];
				int reel = 1;
				while (reel < _mainSlot.reels.Length && field[reel * rows + line[reel]] == symbol)
					reel++;
				if (reel == _mainSlot.reels.Length && symbol < _mainSlot.payTable.Length)
					return symbol;
			}
			return -1;
		}

		/// <summary>
		/// Shows the five symbols with the icons of the slot's symbol views (child i of the slot
		/// is symbol i).
		/// </summary>
		void ShowFiveInRow(int symbol)
		{
			PlaySound(SoundEnums.FIVE_IN_ROW);
			SlotView[] symbols = _mainSlot.GetComponentsInChildren<SlotView>(true);
			var icons = new Sprite[_mainSlot.reels.Length];
			for (int i = 0; i < icons.Length; i++)
				icons[i] = symbols[symbol].GetMainIcon();
			new GameObject("FiveInRow").AddComponent<FiveInRowView>().Show(icons);
		}

		void ShowBigWin()
		{
			PlaySound(SoundEnums.BIG_WIN);
			GameCore.Instance.windowControlManager.GetControl(Windows.BigWin).Show(_lastWin);
		}

		void OnFiveInRowComplete(object data)
		{
			if (!_waitFiveInRow)
				return;
			_waitFiveInRow = false;
			if (_waitBigWin)
				ShowBigWin();
			else
				Continue();
		}

		void OnBigWinComplete(object data)
		{
			if (!_waitBigWin)
				return;
			_waitBigWin = false;
			Continue();
		}

		/// <summary>
		/// The video added 10 % to the big win (already paid by the window); shows the new total,
		/// which is the win a gamble then stakes.
		/// </summary>
		void OnExtraBigWinReward(object data)
		{
			int[] amounts = (int[])data;
			if (_typeGame == TypeGame.FREESPIN)
				_freeSpinsWin += amounts[0];
			_lastWin = amounts[1];
			ShowWin(amounts[1]);
		}

		void SendSpin(int totalBet, int[] field)
		{
			GameEvents.Dispatch("TrackEvent:Spin", new SpinContract
			{
				slotName = _sceneName,
				lines = _lines,
				userCoins = _currentBalance.GetBalance(),
				userLvl = User.Level,
				userExp = User.CurrentExp,
				totalBet = totalBet,
				maxBet = _lines == _modelGame.MaxLine && _betIndex == _modelGame.BetsList.Length - 1,
				autospin = _typeGame == TypeGame.AUTOSPIN,
				spinId = _spinId,
				patternSpinId = MathLogicController.currentPatternSpinIndex,
				patternId = MathLogicController.CurrentPatternIndex,
				rails = string.Join(",", field)
			});
		}

		#endregion

		#region Risk and bonus games

		/// <summary>
		/// The gamble control of the bottom bar takes clicks only while the last win may be gambled.
		/// </summary>
		void OfferRisk(bool offered)
		{
			_riskOffered = offered;
			_botView.buttonRisk.activate = offered;
		}

		/// <summary>
		/// Gambles the last win, which the coins already hold; the game reports the gain, which
		/// is negative after a loss.
		/// </summary>
		void ClickRisk()
		{
			if (!_riskOffered || _riskGame != null)
				return;
			OfferRisk(false);
			PlayRiskGame(_risk, _lastWin, _lastWin, Bet, 3, result =>
			{
				_currentBalance.AddBalance(result.CountWin);
				_lastWin += result.CountWin;
				ShowWin(_lastWin);
			});
		}

		/// <summary>
		/// The bonus game pays what the pattern planned for this spin (coins at bet 1 per line),
		/// so its stake is the bet per line; then the spin goes on.
		/// </summary>
		void StartBonusGame()
		{
			_bonusPending = false;
			int matches = _mainSlot.refs.wins.bonusScatters;
			PlaySound(BonusGameSound);
			GameEvents.Dispatch("TrackEvent:BonusGamePlay", new BonusGamePlayContract
			{
				slotName = _sceneName,
				userLevel = User.Level,
				userExp = User.CurrentExp,
				spinId = _spinId
			});
			PlayRiskGame(_bonusGame, _plannedWin, Bet, Bet, matches, result =>
			{
				_currentBalance.AddBalance(result.CountWin);
				_lastWin += result.CountWin;
				if (_typeGame == TypeGame.FREESPIN)
					_freeSpinsWin += result.CountWin;
				ShowWin(_lastWin);
				GameEvents.Dispatch("TrackEvent:BonusGameComplete", new BonusGameCompleteContract
				{
					slotName = _sceneName,
					userLevel = User.Level,
					userExp = User.CurrentExp,
					spinId = _spinId,
					winCoins = result.CountWin
				});
				Continue();
			});
		}

		/// <summary>
		/// Shows a risk game over the slot; the slot waits for its result, then the controller is
		/// let go (its view stays in the scene for the next game).
		/// </summary>
		void PlayRiskGame(RiskGame type, int winValue, int totalBet, int betPerLine, int matches, System.Action<RiskResponseData> onResult)
		{
			_riskGame = RiskGameFabric.GetController(type);
			_riskGame.Initialization(type, _sceneName, _slotView);
			_riskGame.WinValue = winValue;
			_riskGame.Show(RiskGameFabric.GetRiskData(type, totalBet, _lines, betPerLine, matches), result =>
			{
				var game = _riskGame;
				_riskGame = null;
				game.DisposeController();
				onResult(result);
			});
		}

		#endregion

		#region Listeners

		void OnComputeComplete(object data)
		{
			_computed = true;
		}

		/// <summary>
		/// A level up brings a new bet list; the bet stays at its place or the list's top.
		/// </summary>
		void OnLevelInfoChange(object data)
		{
			_modelGame.BetsList = ((LevelInfo)data).BetList;
			_betIndex = Mathf.Min(_betIndex, _modelGame.BetsList.Length - 1);
			ShowBet();
			ShowProgress();
		}

		void ShowBank(object data)
		{
			_topView.textBank.text = _currentBalance.GetBalance().ToString();
		}

		void ShowProgress()
		{
			_topView.ShowProgress(User.Level, User.GetProgress());
		}

		void ShowBet()
		{
			_botView.SetBet(_lines, Bet);
			_additionalView.SetBet(Bet.ToString());
		}

		void ShowWin(int win)
		{
			_botView.SetWin(win.ToString());
			_additionalView.ShowWin(win);
		}

		void PlaySound(SoundEnums sound)
		{
			GameCore.Instance.gSound.PlaySound(sound);
		}

		#endregion
	}
}
