using SlotCore;
using UnityEngine;

namespace SlotCore
{
	/// <summary>
	/// Scene entry for the safe game: builds the controller from the user's StrongBoxGame balance
	/// and registers it globally.
	/// </summary>
	public class LoadSafeGame : MonoBehaviour
	{
		//--------------------------------------------------
		// Privates Properties
		//--------------------------------------------------
		private UTimer _introSoundTimer;

		//--------------------------------------------------
		// MonoBehaviour Methods
		//--------------------------------------------------
		void Start()
		{					
			SafeGameController slotController = new SafeGameController();
			SlotDataController slotDataController = new SlotDataController (null, null, GameCore.Instance.User.StrongBoxGame, ScreenMode.IPHONE);

			slotController.Initizalization(
				slotDataController,
				FindObjectOfType<SafeGameView>()
			);

			slotController.StartGame();

			// Registered so GoToLobby can close it; OnDestroy clears it again.
			GameCore.Instance.slotController = slotController;

			// слушаем событие при инициализации, потому что иначе, оно воспроизводится по ошибке (до загрузки)
			_introSoundTimer = UTimer.SetTimeout(() => {
				GameCore.Instance.gSound.PlaySound(SoundEnums.BONUS_SAFE_INTRO);
			}, 1f);

			TrackService.TrackEnterScene(); // сохраняем анал о всех запусках бонусной игры

			AdvertismentManager.CasheInterstitial(); // готовим сохраненный банер к выводу

		}
			
		void OnDestroy() {
			UTimer.RemoveTimer (_introSoundTimer);
			GameCore.Instance.slotController = null;
		}



		// Backing Button
		public void GoToLobby ()
		{
			var slotController = GameCore.Instance.slotController;
			if (slotController != null)
			{
				// CloseGame loads the lobby by default, so the interstitial below starts during
				// the scene change.
				slotController.CloseGame();
			}

			AppodealRuler.UpdateRuleCounter (AppodealRuler.Rule.BackToLobby);
			AdvertismentManager.PlayInterstitial (AdvertismentManager.Showpoint.BackToLobby); 
		}
	}
}
