/*
 * Drives the daily bonus scene around a SimpleSlotController, using the user's DailyGame as the
 * spin balance. Start resets the win display and hooks the slot's win and spin events, the buttons
 * and the global bonus events. Each reported spin spends one game and dispatches the pick event.
 * Each win is credited to the user's main balance and added to the running total on screen. The
 * count event enables spinning and swaps in the purchase button at zero, and the ads-reward tip
 * shows only when no spins remain and a day has passed since the last reward-video offer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SlotCore
{
	public class LoadBonusGame : MonoBehaviour
	{
		private ScreenMode mode;

		[SerializeField] private SimpleSlotController _slotController;
		[SerializeField] private FluentText _txtWinPrize;
		[SerializeField] private Text _txtSpinAmount;

		[SerializeField] private Button _buttonLobby;
		[SerializeField] private Button _buttonPrizeTable;
		[SerializeField] private Button _buttonAddSpins;
		[SerializeField] private Button _purchaseButton;

		[SerializeField] private GameObject _adsRewardTip;

		/// <summary>
		/// Compared in AllowAdsRewardPurpose with the time elapsed since the stored reward-video
		/// offer.
		/// </summary>
		private const int REWARD_VIDEO_PURPOSE_INTERVAL = 86400; // 24 h 

		int _currentWin;
		private IGame _dailyGame;


		void Start()
		{
			_currentWin = 0;
			_txtWinPrize.SetTextValue(0);

			_slotController.OnWin += OnSlotWin;
			_slotController.OnSpin += OnSpin;
			_slotController.AvailableSpin = true;

			_buttonPrizeTable.onClick.AddListener(OnTableButtonClick);
			_buttonLobby.onClick.AddListener(OnButtonLobbyClick);
			_buttonAddSpins.onClick.AddListener(OnBttonAddSpinsClick);
			_purchaseButton.onClick.AddListener(OnPurchaseButtonClick);

			_dailyGame = GameCore.Instance.User.DailyGame;

			// Runs the count handler once, so the text and buttons match the balance before any
			// event arrives.
			ChangeCountSpin(_dailyGame.GetBalance());

			GameEvents.addListener(GameEvents.RESPAWN_FREE_BONUS, SetTimer);
			GameEvents.addListener(GameEvents.START_TIMER_BONUS, SetTimer);
			GameEvents.addListener(GameEvents.CHANGE_COUNT_BONUS, ChangeCountSpin);

			TrackService.TrackEnterScene(); // сохраняем анал о всех запусках бонусной игры

			AdvertismentManager.CasheInterstitial(); // готовим сохраненный банер к выводу
			CheckShowAdsTipOrNot(); // проверяем, нужно ли показать подсказку посмотреть ролик

		}

		// подсказка о показе рекламы
		private void CheckShowAdsTipOrNot()
		{
			if(AllowAdsRewardPurpose()){				
				ShowAdsRewardTip ();			
			} else {				
				HideAdsRewardTip ();
			}
		}
		private void ShowAdsRewardTip()
		{					
			_adsRewardTip.SetActive (true);			
		}

		private void HideAdsRewardTip()
		{
			_adsRewardTip.SetActive (false);			
		}



		#region Listeners

		void ChangeCountSpin(object data)
		{
			int count = (int)data;

			_txtSpinAmount.text = count.ToString();
			// Spinning is enabled only for a positive count; at 0 or below, the purchase button
			// appears instead.
			_slotController.AvailableSpin = (count > 0);

			_purchaseButton.gameObject.SetActive (count <= 0);
		}

		void SetTimer(object data)
		{
		}

		void OnDisable()
		{
			// Removes the global listeners added in Start, so a disabled scene no longer reacts to
			// bonus events.
			GameEvents.removeListener(GameEvents.RESPAWN_FREE_BONUS, SetTimer);
			GameEvents.removeListener(GameEvents.START_TIMER_BONUS, SetTimer);
			GameEvents.removeListener(GameEvents.CHANGE_COUNT_BONUS, ChangeCountSpin);

			GameCore.Instance.gSound.StopSound ();
		}

		void OnSlotWin(int winPrize)
		{
			// The prize goes to the user's main balance, not to the DailyGame; _currentWin only
			// feeds the animated total.
			GameCore.Instance.User.AddBalance( winPrize);
			_currentWin += winPrize;
			_txtWinPrize.PlayFluent(_currentWin);

			CheckShowAdsTipOrNot (); // победа показ рекламы
		}

		void OnSpin()
		{
			// Decrements on every spin reported by the slot controller; AvailableSpin is expected
			// to block spins at zero. The pick after the last game starts the cooldown.
			_dailyGame.AddGameCount (-1);
			GameEvents.Dispatch (GameEvents.PICK_FREE_BONUS, null, true);				
		}


		void OnPurchaseButtonClick()
		{
			// When offline the bank is skipped without any no-internet window, but the tip is
			// hidden either way.
			if (InternetChecker.IsInternet ()) {
				GameCore.Instance.windowControlManager.GetControl(Windows.BonusBank).Show(_dailyGame);

				// если можно, дополнительное показа видео рекламы в BonusBank окне
				if (AllowAdsRewardPurpose ()) {				
					GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show (AdvertismentManager.Showpoint.BonusGame4h);
				}
			}

			HideAdsRewardTip(); // при нажатии купить прячем подсказку
		}

		// условия для повторного показа видео
		private bool AllowAdsRewardPurpose()
		{			
			// True only when no spins are left and at least 86400 has elapsed: with now at 200000
			// and a stored time of 100000, the gap is 100000, so the offer is allowed.
			return !AvalaibleSpin() &&  // сколько игр доступно
				REWARD_VIDEO_PURPOSE_INTERVAL <= (GameCore.Instance.currentUnixTime - StorageManager.GetLast4hBonusGameRewardVideoPurposeTime()); // прошло 24 часа           
		}

		void OnBttonAddSpinsClick()
		{
			if (InternetChecker.IsInternet ()) {
				GameCore.Instance.windowControlManager.GetControl(Windows.BonusBank).Show(_dailyGame);
			} else {
				GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show ();
			}
		}

		void OnTableButtonClick()
		{
			GameCore.Instance.windowControlManager.GetControl(Windows.BonusTable).Show();
		}

		void OnButtonLobbyClick()
		{
			SceneManager.LoadScene (Globals.CurrentLobby.ToString());
		}

		#endregion


		void OnDestroy()
		{
			// Clears the global controller reference when this scene object is destroyed.
			GameCore.Instance.slotController = null;
		}



		private bool AvalaibleSpin()
		{
			return _dailyGame.GetBalance () > 0;
		}

		public void GoToLobby ()
		{		
			// The lobby scene load is requested before the ad rule counter is updated and the
			// interstitial is played.
			OnButtonLobbyClick();

			AppodealRuler.UpdateRuleCounter (AppodealRuler.Rule.BackToLobby);
			AdvertismentManager.PlayInterstitial (AdvertismentManager.Showpoint.BackToLobby);
		}
	}
}
