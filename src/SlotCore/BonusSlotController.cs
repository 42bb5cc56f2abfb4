/*
 * Runs a daily bonus slot on a SafeGameView. Initizalization copies the slot, model and balance
 * from the data controller. StartGame wires the buttons, the slot's win event and the global bonus
 * events, and CloseGame removes the same listeners and can load the lobby scene. Each spin the
 * slot accepts spends one game from the balance, and each nonzero win is multiplied by ten and
 * credited to that balance. Count changes from outside arrive through CHANGE_COUNT_BONUS and go
 * into the slot's credits and the counter text.
 */
using UnityEngine;
using SlotCore;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UITweener;

namespace SlotCore
{
	public class BonusSlotController : BaseSlotController
	{
		private SafeGameView _slotView;
		private int _currentWin;


		public BonusSlotController ()
		{
		}

		//--------------------------------------------------
		// Implement Methods
		//--------------------------------------------------

		public override void Initizalization(SlotDataController data, object slotView, string sceneName = null)
		{
			_mainSlot = data.slot;
			_modelGame = data.modelGame;
			_slotView = slotView as SafeGameView;
			_currentBalance = data.balance;

			// The slot starts on the first bet in the model's list, and its credits are seeded
			// with the current game count.
			_mainSlot.refs.credits.betPerLine = data.modelGame.BetsList[0];
			_mainSlot.refs.credits.depositCredits(_currentBalance.GetBalance());
		}

		//--------------------------------------------------
		// Overriden Methodes
		//--------------------------------------------------

		public override void StartGame()
		{
			_slotView.buttonBank.onClick.AddListener (ClickBank);
			_slotView.buttonLobby.onClick.AddListener (ClickLobby);
			_slotView.buttonTable.onClick.AddListener (ClickTable);

			// The balance must be a DailyGame here, since its BonusTimer is what feeds the view's
			// timer.
			DailyGame daily = _currentBalance as DailyGame;

			_slotView.SetTimer (daily.BonusTimer);
			ChangeCountSpin (_currentBalance.GetBalance ());

			// This is a static event, so CloseGame must unsubscribe or a closed controller keeps
			// receiving wins.
			Slot.OnAllWinsComputed += OnAllWinsComputed;

			GameEvents.addListener (GameEvents.RESPAWN_FREE_BONUS, SetTimer);
			GameEvents.addListener (GameEvents.START_TIMER_BONUS, SetTimer);
			GameEvents.addListener (GameEvents.CHANGE_COUNT_BONUS, ChangeCountSpin);
		}
			
		public override void CloseGame (bool redirectToLobby = true)
		{
			_slotView.buttonBank.onClick.RemoveListener (ClickBank);
			_slotView.buttonLobby.onClick.RemoveListener (ClickLobby);
			_slotView.buttonTable.onClick.RemoveListener (ClickTable);

			Slot.OnAllWinsComputed -= OnAllWinsComputed;

			GameEvents.removeListener (GameEvents.RESPAWN_FREE_BONUS, SetTimer);
			GameEvents.removeListener (GameEvents.START_TIMER_BONUS, SetTimer);
			GameEvents.removeListener (GameEvents.CHANGE_COUNT_BONUS, ChangeCountSpin);

			if (redirectToLobby) {
				SceneManager.LoadScene (Globals.CurrentLobby.ToString ());
			}
		}

		#region Listeners

		void ClickSpin ()
		{
			Spin ();
		}

		void ClickLobby ()
		{
			CloseGame (true);
		}

		void ClickTable ()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.BonusTable).Show();
		}

		void ClickBank ()
		{
			if (InternetChecker.IsInternet ()) {
				GameCore.Instance.windowControlManager.GetControl (Windows.BonusBank).Show (_currentBalance);
			} else {
				GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show ();
			}
		}


		void OnAllWinsComputed(SlotWinSpin data, int count)
		{
			// A spin without a win plays no sound and leaves both the balance and the win display
			// as they were.
			if (data.totalWon == 0) {
				return;
			}
				
			// Example: a total of 15 credits 150.
			_currentWin = data.totalWon * 10;
			_currentBalance.AddBalance (_currentWin);

			if (GameCore.Instance.gSound != null) {
				GameCore.Instance.gSound.PlaySound (SoundEnums.WIN);
			}

			_slotView.ShowWin (_currentWin);
		}

		void ChangeCountSpin(object data)
		{
			// The payload is unboxed as an int, so the event must carry a boxed int.
			int count = (int)data;

			_mainSlot.refs.credits.depositCredits (count);
			_slotView.textCountSpin.text = count.ToString();
		}

		void SetTimer(object data)
		{
			UTimer timer = data as UTimer;

			_slotView.SetTimer (timer);
		}



		#endregion


		void Spin()
		{
			if (AvalaibleSpin ()) {
				// A game is spent and the pick event sent only when the slot accepts the spin; a
				// refused spin stops the current sound instead.
				if (_mainSlot.spin (null, false)) {
					GameEvents.Dispatch (GameEvents.PICK_FREE_BONUS, null, true);
					_currentBalance.AddGameCount (-1);

					if (GameCore.Instance.gSound != null) {
						GameCore.Instance.gSound.PlaySound (SoundEnums.BARABAN);
					}
				} else if (GameCore.Instance.gSound != null) {
					GameCore.Instance.gSound.StopSound ();
				}
			} else {
				// With no games left, the spin opens the bonus bank, or the no-internet window
				// when offline.
				if (InternetChecker.IsInternet ()) {
					GameCore.Instance.windowControlManager.GetControl(Windows.BonusBank).Show (_currentBalance);
				} else {
					GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show ();
				}
			}
		}

		bool AvalaibleSpin()
		{
			// A zero or negative balance both count as no spins.
			if (_currentBalance.GetBalance () > 0) {
				return true;
			}

			return false;
		}
	}
}
