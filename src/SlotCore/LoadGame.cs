/*
 * Sets up a slot scene. On enable it lays out the reel mask and slot for the screen's aspect
 * ratio. On start it restores the math patterns, builds and starts the slot controller and
 * registers it with GameCore. MathLogicController.CalculatePatterns runs before the controller is
 * built, so the pattern state is loaded when the game starts, and a successful payment reloads the
 * slot.
 */
using SlotCore;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SlotCore
{
    public class LoadGame : MonoBehaviour
    {
        private ScreenMode mode;

        public Transform mask;
        public Transform slot;

        public Vector2 SlotPositionIphone = new Vector2(0, 4.87f);
        public Vector2 SlotPositionIPAD = new Vector2(0, 4.87f);

        public float iPadMask = 9.83f;
        public float iPhoneMask = 8.83f;

        public Scenes currentScenes;

        public RiskGame risk;
        public RiskGame bonusGame;
        public SoundEnums bonusGameSound;

        void OnEnable()
        {
            // Long side over short side, whatever the orientation. For example, 1920×1080 gives
            // 1.78 and takes the first layout, while 2048×1536 gives 1.33 and takes the second.
            var relation = Screen.width <= Screen.height ? (float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;

            if (relation > 1.6f)
            {
                mask.position = new Vector3(-0.05f, iPhoneMask, 0);
                mask.localScale = new Vector3(1.16f, 1.18f, 1); 
                
                slot.position = new Vector3(SlotPositionIphone.x, SlotPositionIphone.y, 0);
                slot.localScale = new Vector3(1.2f, 1.2f, 0);
                
                // Start passes this mode to SlotDataController, and Unity calls Start after
                // OnEnable.
                mode = ScreenMode.IPHONE;
            }
            else
            {
                mask.position = new Vector3(-0.05f, iPadMask, 0);
                mask.localScale = new Vector3(0.97f, 0.97f, 1);
                
                slot.position = new Vector3(SlotPositionIPAD.x, SlotPositionIPAD.y, 0);
                slot.localScale = new Vector3(1f, 1f, 0);
                
                mode = ScreenMode.IPAD;
            }

            Debug.LogWarning("FIX THIS");
            var additionalMask = GameObject.FindObjectOfType<AdditionalSlotView>();
            // Requires an AdditionalSlotView in the scene; it is detached from its parent and
            // placed at the mask's x and y at z -1.
            additionalMask.transform.parent = null;
            additionalMask.transform.localPosition = new Vector3(mask.position.x, mask.position.y, -1);
        }

        void Start()
        {
            MathLogicController.CalculatePatterns();
            
            var controller = new SlotController();
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            var slotModel = new SlotModel()
            {
                MaxLine = 9,
                MinLine = 1,
                BetsList = GameCore.Instance.User.LevelInfo.BetList,
                StepLine = 2
            };

            var slotDataController = new SlotDataController(GameObject.FindObjectOfType<Slot>(), slotModel, GameCore.Instance.User, mode, currentScenes, risk, bonusGame, GameObject.FindObjectOfType<SlotBlurAnimator>());
            controller.Initizalization(slotDataController, GameObject.FindObjectOfType<SlotView>(), sceneName);
            controller.BonusGameSound = bonusGameSound;
            controller.StartGame();
            GameCore.Instance.slotController = controller;

            TrackService.TrackEnterScene();
            StorageManager.SetLastPlayedSlot(sceneName);
            GameEvents.addListener(GameEvents.ON_PAYMENT_SUCCESS, OnPaymentSuccess);
            AdvertismentManager.CasheInterstitial();
        }

        private void OnPaymentSuccess(object data)
        {
            GameCore.ReloadCurrentSlot();
        }

        public void GoToLobby()
        {
            GameCore.Instance.slotController.CloseGame(true);
        }

        void OnDestroy()
        {
            // Removes the payment listener and clears GameCore's controller when this object is
            // destroyed.
            GameEvents.removeListener(GameEvents.ON_PAYMENT_SUCCESS, OnPaymentSuccess);
            GameCore.Instance.slotController = null;
        }
    }
}
