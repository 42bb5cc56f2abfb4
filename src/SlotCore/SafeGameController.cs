/*
 * Controls the safe bonus game screen on a SafeGameView and hands each played game to a
 * SafeGameLogic. Initizalization stores the view and balance, builds the logic and sets the
 * ads-reward tip, which is checked again whenever a game completes. StartGame wires the buttons
 * and the safe-specific bonus events, and CloseGame removes them and can load the lobby scene.
 * Pressing start spends one game and runs the logic when the balance is positive; otherwise it
 * opens the bank, sometimes with a reward-video offer.
 */
using SlotCore;
using UITweener;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.WSA;

namespace SlotCore
{
	public class SafeGameController : BaseSlotController
	{		
		//--------------------------------------------------
		// Privates Properties
		//--------------------------------------------------
		private SafeGameView _slotView;
		/// <summary>
		/// Built from the same view and balance, so the rewards it pays go to the balance this
		/// controller counts games from.
		/// </summary>
		private SafeGameLogic _gamelogic;

		private const int REWARD_VIDEO_PURPOSE_INTERVAL = 86400; // 24 h 

		//--------------------------------------------------
		// Class Methods
		//--------------------------------------------------
		public SafeGameController () {}

		//--------------------------------------------------
		// Implement Methods
		//--------------------------------------------------
		public override void Initizalization (SlotDataController data, object slotView, string sceneName = null)
		{
			_slotView = slotView as SafeGameView;
			_currentBalance = data.balance;
	
			_gamelogic = new SafeGameLogic (_slotView, _currentBalance);
			_gamelogic.OnGameComplete += OnGameComplete;

			// подсказка о показе рекламы при загрузке
			_slotView.OnIntroComplete += OnIntroComplete;
			// Runs at load so the tip matches the balance before any game is played.
			CheckShowAdsTipOrNot ();
		}			

		// окончание бонусной игры(хотю есть еше условия, что бы игра пошла по второму разу)
		private void OnGameComplete()
		{
			CheckShowAdsTipOrNot ();
		}

		#region Listeners
		public override void StartGame ()
		{
			_slotView.buttonSpin.onClick.AddListener (ClickStart);

			_slotView.buttonBank.onClick.AddListener (ClickBank);
			_slotView.buttonLobby.onClick.AddListener (ClickLobby);
			_slotView.buttonTable.onClick.AddListener (ClickTable);

			DailyGame daily = _currentBalance as DailyGame;

			// The balance must be a DailyGame for its BonusTimer to reach the view.
			_slotView.SetTimer (daily.BonusTimer);
			ChangeCountSpin (_currentBalance.GetBalance ());

			// These are the _SAFE variants of the events, so counts and timers sent with the plain
			// bonus events do not reach this screen.
			GameEvents.addListener(GameEvents.RESPAWN_FREE_BONUS_SAFE, SetTimer);
			GameEvents.addListener(GameEvents.START_TIMER_BONUS_SAFE, SetTimer);
			GameEvents.addListener(GameEvents.CHANGE_COUNT_BONUS_SAFE, ChangeCountSpin);
		}

		/// <summary>
		/// Removes the listeners StartGame added; pair one call with each StartGame, since every
		/// StartGame adds them again.
		/// </summary>
		public override void CloseGame(bool redirectToLobby = true)
		{
			_slotView.buttonSpin.onClick.RemoveListener (ClickStart);

			_slotView.buttonBank.onClick.RemoveListener (ClickBank);
			_slotView.buttonLobby.onClick.RemoveListener (ClickLobby);
			_slotView.buttonTable.onClick.RemoveListener (ClickTable);

			GameEvents.removeListener(GameEvents.RESPAWN_FREE_BONUS_SAFE, SetTimer);
			GameEvents.removeListener(GameEvents.START_TIMER_BONUS_SAFE, SetTimer);
			GameEvents.removeListener(GameEvents.CHANGE_COUNT_BONUS_SAFE, ChangeCountSpin);

			if (redirectToLobby) {
				SceneManager.LoadScene (Globals.CurrentLobby.ToString());
			}
		}
		#endregion


		#region Listeners
		private void OnIntroComplete()
		{
			// The spin button is revealed only after the view reports that its intro is complete.
			_slotView.buttonSpin.gameObject.SetActive(true);			
		}

		void ClickStart()
		{
			// Without a game only the bank opens: nothing is played, so nothing is recorded.
			bool available = AvalaibleGame ();
			// available is read before this call because StartGameLogic spends a game: with one
			// game left, a later check would see 0 and the last play would go untracked.
			StartGameLogic ();
			if (!available) {
				return;
			}

			// отправим аналітику про спин [Events].DatePlay
			string eventName = "TrackEvent:BonusSafeStart";			
			// lastEventTime still holds the previous play's time, because UpdateLastBonusSafeTime
			// runs only after the event is dispatched.
			var model = new BonusSafeStartContract { 
				availableGames = GameCore.Instance.User.StrongBoxGame.GetBalance(), 
				lastEventTime = StorageManager.GetLastBonusSafeTime() 
			 };
			GameEvents.Dispatch (eventName, model, true);	

			// маркер последнего времени в бонусной игре
			StorageManager.UpdateLastBonusSafeTime ();

			_slotView.HideAdsTip ();
		}

		void ClickLobby ()
		{
			CloseGame(true);
		}

		void ClickTable ()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.SafeTable).Show();
		}

		void ClickInfo ()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.SafeInfo).Show();
		}

		void ClickBank ()
		{
			if (InternetChecker.IsInternet ()) {
				GameCore.Instance.windowControlManager.GetControl (Windows.BonusBank).Show (_currentBalance);
			} else {
				GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show ();
			}
		}


		void ChangeCountSpin(object data)
		{
			int count = (int)data;

			_slotView.textCountSpin.text = count.ToString();

			DailyGame daily = _currentBalance as DailyGame;
			// Every count change also refreshes the timer from the DailyGame, not only the timer
			// events.
			_slotView.SetTimer (daily.BonusTimer);
		}

		void SetTimer(object data)
		{
			UTimer timer = data as UTimer;

			_slotView.SetTimer (timer);
		}
		#endregion


		//--------------------------------------------------
		//  Path selection logic
		//--------------------------------------------------
		private void StartGameLogic ()
		{
			if (AvalaibleGame ()) {
				// The game is spent before the rounds begin: with 2 games, the balance already
				// reads 1 while round 1 is played.
				_currentBalance.AddGameCount (-1);
				GameEvents.Dispatch (GameEvents.PICK_FREE_BONUS_SAFE, null, true);
				_gamelogic.StartGame ();

			} else {
				if (InternetChecker.IsInternet ()) {
					GameCore.Instance.windowControlManager.GetControl (Windows.BonusBank).Show (_currentBalance);

					// если можно, дополнительное показа видео рекламы
					if (AllowAdsRewardTipShow ()) {
						// The reward-video offer opens on top of the bank only when
						// AllowAdsRewardTipShow holds.
						GameCore.Instance.windowControlManager.GetControl (Windows.RewardVideoPurpose).Show (AdvertismentManager.Showpoint.BonusGame24h);
					}

				} else {
					GameCore.Instance.windowControlManager.GetControl (Windows.NoInternet).Show ();
				}
			}
		}

		// подсказка о показе рекламы
		private void CheckShowAdsTipOrNot()
		{
			if(AllowAdsRewardTipShow()){				
				_slotView.ShowAdsTip ();				
			} else {
				_slotView.HideAdsTip ();
			}
		}

		// условия для повторного показа видео
		private bool AllowAdsRewardTipShow()
		{			
			// Needs no games left and at least 86400 elapsed since the 24h reward-video time: a
			// gap of 86399 hides the tip, and a gap of 86400 shows it.
			return !AvalaibleGame() &&  // сколько игр доступно
				REWARD_VIDEO_PURPOSE_INTERVAL <= (GameCore.Instance.currentUnixTime - StorageManager.GetLast24hBonusGameRewardVideoPurposeTime()); // прошло 24 часа
		}

		private bool AvalaibleGame()
		{
			return _currentBalance.GetBalance() > 0;
		}
	}
}
