/*
 * Plays one three-round safe game. The first pick draws coins, the second a multiplier, and the
 * third a jackpot outcome that doubles or halves the win. Rounds 2 and 3 are set up by callbacks
 * handed to each item's ShowPrize. The pickup button, offered after the multiplier pick, pays
 * coins times multiplier times the jackpot factor into the game's balance, then raises
 * OnGameComplete. Each StartGame adds click handlers that only CloseGame removes, so a game must
 * reach ClickPickup before the next StartGame.
 */
using SlotCore;
using System;
using System.Collections.Generic;
using UITweener;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SlotCore
{
	public class SafeGameLogic
	{
		private SafeGameView _slotView;
		/// <summary>
		/// Starts with an empty delegate, so ClickPickup can raise it with no subscriber and no
		/// null check.
		/// </summary>
		public event Action OnGameComplete = delegate { };

		private IGame _game;
		private SafePrize type;

		/// <summary>
		/// GetPrize rolls 0 to 99, so chances that sum to 100 cover every roll, while rolls past
		/// the sum fall back to the first entry.
		/// </summary>
		private List<ChanceItem<int>> coinsPrizeList = new List<ChanceItem<int>> (){
			new ChanceItem<int> (30, 100),
			new ChanceItem<int> (40, 250),
			new ChanceItem<int> (20, 500),
			new ChanceItem<int> (8, 750),
			new ChanceItem<int> (2, 1000),
		};

		private List<ChanceItem<int>> multiPrizeList = new List<ChanceItem<int>> (){
			new ChanceItem<int> (30, 1),
			new ChanceItem<int> (40, 2),
			new ChanceItem<int> (20, 3),
			new ChanceItem<int> (8, 4),
			new ChanceItem<int> (2, 5),
		};

		private List<ChanceItem<int>> jackpotPrizeList = new List<ChanceItem<int>> (){
			new ChanceItem<int> (30, 10000),
			new ChanceItem<int> (70, 0),
		};

		private int currentCoin;	
		private int currentMulti;
		/// <summary>
		/// Starts each game at 1 and becomes 2 or 0.5 only in round 3, so a pickup after round 2
		/// pays coins times multiplier unchanged.
		/// </summary>
		private float currentJackpotMultimpier;

		private UTimer _lockSoundTimer;

		// флаг для озвучки
		private bool _superGame;

		private bool _showJackpotOtherDoor;

		public SafeGameLogic (SafeGameView slotView, IGame game)
		{
			_slotView = slotView;
			// Cancels a pending door sound when the view is destroyed.
			_slotView.OnViewDestroy += RemoveLockSoundTimer;

			_game = game;					
		}

		// start game
		public void StartGame ()
		{
			type = SafePrize.COINS;   

			currentCoin = 0;
			currentMulti = 0;
			// currentCoin and currentMulti are each added to once per game, so starting from zero
			// makes them exactly the drawn prizes.
			currentJackpotMultimpier = 1;
			_superGame = false;

			UpLevel();

			_slotView.buttonPickup.gameObject.SetActive(false);
			_slotView.buttonPickup.onClick.AddListener (ClickPickup);

			_slotView.SafeItemsList.ForEach (item =>
			{
				item.AddClickHandler(ClickSafe);
				item.ResetItem();
			});

			// скрываем кнопки, что бы не нажимали во время игры
			_slotView.buttonSpin.gameObject.SetActive(false);
			_slotView.buttonLobby.gameObject.SetActive(false);	

			_slotView.ShowRound ("Round 1");
			_slotView.HideWin ();
			_slotView.PlayWaitAnimation ();

			RestartBlinks ();

			GameCore.Instance.gSound.PlaySound (SoundEnums.BONUS_SAFE_ROUND_START);
		}

		// close game
		public void CloseGame()
		{
			_slotView.SafeItemsList.ForEach (element => 
			{				
				element.RemoveClickHandler(ClickSafe);
			});

			_slotView.buttonPickup.onClick.RemoveListener (ClickPickup);

			_slotView.SafeItemsList.ForEach (item =>
			{
				item.ResetItem();
				item.SetState(false);
			});

			_slotView.HideWin ();

			_slotView.buttonPickup.gameObject.SetActive(false);
			_slotView.buttonLobby.gameObject.SetActive(true);
			_slotView.buttonSpin.gameObject.SetActive(true);			
		}


		private void RestartBlinks()
		{
			_slotView.SafeItemsList.ForEach (item => {
				item.RestartBlink ();
			});
		}


		private void ClickSafe (ThimbleItem item)
		{			
			_slotView.StopWaitAnimation ();
			RemoveLockSoundTimer();

			var sound = _superGame ? SoundEnums.BONUS_SAFE_DOOR_OPEN_2 : SoundEnums.BONUS_SAFE_DOOR_OPEN;
			// Round 3 plays its door sound at once, and earlier rounds play it after one second;
			// any sound still pending was cancelled just above.
			float delay = _superGame ? 0 : 1;

			_lockSoundTimer = UTimer.SetTimeout (() => {
				
				// озвучка открытия двери			
				GameCore.Instance.gSound.PlaySound (sound);

			}, delay);

			SafeBonusItem safe = (SafeBonusItem)item;

			// type advances from COINS to MULTIPLIER to JACKPOT as each pick is handled, so every
			// click plays the next round.
			switch (type)
			{
				case SafePrize.COINS:
					LogicCoins (safe);
					break;

				case SafePrize.MULTIPLIER:
					LogicMultiplier (safe);
					break;

				case SafePrize.JACKPOT:
					LogicJackpot (safe);
					break;
			}				
		}

		private void RemoveLockSoundTimer()
		{
			UTimer.RemoveTimer (_lockSoundTimer);
		}

		private void ClickPickup ()
		{
			// Closing first removes the click handlers, so no safe can be opened while the reward
			// is paid.
			CloseGame ();			

			// луч неба
			_slotView.StartSuperGame(false);

			// Example: 250 coins with multiplier 3 give 750, which becomes 1500 after a jackpot
			// and 375 after a miss; the cast drops any fraction.
			int reward = (int)(currentCoin * currentMulti * currentJackpotMultimpier);

			_game.AddBalance(reward);

			// отправим аналітику об завершении бонусной игры [Stats].Bonus_Complete
			string eventName = "TrackEvent:BonusSafeComplete";			
			var model = new BonusSafeCompleteContract { 
				reward = reward,
				lastEventTime = StorageManager.GetLastBonusSafeTime (),
				availableGames =  GameCore.Instance.User.StrongBoxGame.GetBalance()
			};
			GameEvents.Dispatch (eventName, model, true);	

			// показ popuo с отзывом о приложении
			if(currentJackpotMultimpier > 1 && RateUsController.AllowToSHowPopupOnEvent()){
				// The rate-us popup can appear only after a won jackpot, the one case where the
				// multiplier exceeds 1.
				GameCore.Instance.windowControlManager.GetControl(Windows.RateUs).Show (RateUsOpenPoint.SafeGameJackpot);
			}

			OnGameComplete();
		}

		private void LogicCoins (SafeBonusItem item)
		{			
			int index = GetPrize(coinsPrizeList);
			int coins = coinsPrizeList[index].Prize;

			currentCoin += coins;			
			// Round 2 is set up by OnSecondRoundStart, passed to ShowPrize; this method only
			// records the prize and advances type.
			item.ShowPrize (type, _slotView.GetSprite(type, index), OnSecondRoundStart);

			_slotView.SafeItemsList.ForEach (element => {				
				element.SetState (false);
			});

			type = SafePrize.MULTIPLIER;
			_slotView.ShowWin (currentCoin);
		}

		private void OnSecondRoundStart()
		{
			UpLevel ();
			_slotView.ShowRound ("Round 2");
			_slotView.PlayWaitAnimation ();

			RestartBlinks ();

			GameCore.Instance.gSound.PlaySound (SoundEnums.BONUS_SAFE_ROUND_START);
		}

		private void LogicMultiplier (SafeBonusItem item)
		{			
			int index = GetPrize(multiPrizeList);
			int multiplier = multiPrizeList[index].Prize;

			currentMulti += multiplier;
			item.ShowPrize (type, _slotView.GetSprite(type, index), OnThirdRoundStart);

			_slotView.SafeItemsList.ForEach (element => {				
				element.SetState (false);
			});

			type = SafePrize.JACKPOT;

			_slotView.ShowWin (currentCoin * currentMulti);
			// Pickup stays available from here until the jackpot pick hides it again.
			_slotView.buttonPickup.gameObject.SetActive(true);
		}

		private void OnThirdRoundStart()
		{
			UpLevel ();

			_slotView.SafeItemsList.ForEach (item =>
			{
				item.ThirdRoundMode();
			});
			_superGame = true;

			_slotView.ShowRound ("Round 3");

			// луч неба
			_slotView.StartSuperGame(true);
			
			// инфа в первой игре
			if (!StorageManager.BonusGameSafeInfoDisplayed) {
				GameCore.Instance.windowControlManager.GetControl(Windows.SafeInfo).Show();
				StorageManager.BonusGameSafeInfoDisplayed = true;
			}

			GameCore.Instance.gSound.PlaySound (SoundEnums.BONUS_SAFE_ROUND_START);
		}


		private void LogicJackpot(SafeBonusItem item)
		{						
			int index = GetPrize(jackpotPrizeList);

			int win = jackpotPrizeList[index].Prize;

			Action onShown;
			// A nonzero draw pays out right after the reveal; a zero draw first reveals another
			// door, whose callback then pays out.
			if (win > 0) {
				onShown = ClickPickup;
				currentJackpotMultimpier = 2;
			} else {
				onShown = () => ShowOtherJackpot (item);
				currentJackpotMultimpier = 0.5f;
			}

			item.ShowPrize(type, _slotView.GetSprite(type, index), onShown);

			_slotView.SafeItemsList.ForEach (element => {
				element.SetState (false);
			});

			_slotView.ShowWin ((int)(currentCoin * currentMulti * currentJackpotMultimpier));
			_slotView.buttonPickup.gameObject.SetActive(false);
		}

		private void ShowOtherJackpot(SafeBonusItem item)
		{
			var other = _slotView.GetOtherThirdRoundItem (item);

			// Uses the sprite for jackpot index 0, the index GetPrize returns for the list's first
			// entry.
			other.ShowPrize(SafePrize.JACKPOT, _slotView.GetSprite(SafePrize.JACKPOT, 0), ClickPickup);

			GameCore.Instance.gSound.PlaySound (SoundEnums.BONUS_SAFE_DOOR);
		}

		// credit machine
		private int GetPrize(List<ChanceItem<int>> prizeList)
		{
			// Range(0, 100) for ints excludes 100, so rand lies in 0..99, one value per percent.
			int rand = UnityEngine.Random.Range (0, 100);				

			// chance accumulates so that each entry owns a band of rolls: for chances 30, 40 and
			// 30 the bounds are 30, 70 and 100, and a roll of 75 returns index 2.
			int chance = 0;

			int index = 0;
			foreach (var item in prizeList) {
				chance += item.Chance;

				if (rand < chance) {
					return index;
				}

				index += 1;
			}

			// Reached only when the chances sum to no more than the roll; the first entry is then
			// used.
			return 0;
		}


		void UpLevel()
		{
			_slotView.SafeItemsList.ForEach (item => {
				item.ResetItem();
				// SetState(true) on every item undoes the SetState(false) that each pick applies,
				// so all safes are set again for the next round.
				item.SetState(true);
			});
		}
	}
}
