/*
 * Controls the lobby screen. Awake fills in the level and experience display, binds both mini-game
 * buttons to their respawn events and scenes, and starts the lobby music. It also may open the
 * Transfuse popup. The shop, sale and settings buttons and the bonus listeners are added in
 * OnEnable and removed in OnDisable, which also stops the music. Each click handler opens a window
 * through windowControlManager, or opens a link. It then dispatches a "TrackEvent:ButtonClick"
 * event carrying the button's enum name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Purchasing;

public class LobbyView : MonoBehaviour
{
    public Button buttonShop { get { return btnShop; } }
    public Button buttonSale { get { return btnSale; } }
    public Button buttonSound { get { return btnSound; } }

    [SerializeField] Button btnShop;
    [SerializeField] Button btnSale;
    [SerializeField] Button btnSound;
    [SerializeField] Sprite[] FBStateIcons;

    [SerializeField] MiniGameButtonView dailyGameBtn;
    [SerializeField] MiniGameButtonView safeGameBtn;

    [SerializeField] ProgressBar viewProgress;
    [SerializeField] TextMeshPro txtCurrentLevel;
    [SerializeField] TextMeshPro txtExp;
    [SerializeField] string moreGamesLink = "https://play.google.com/store/apps/developer?id=Sample+Studio";

    [SerializeField] Button buttonFreeCoins;
    [SerializeField] Button buttonMoreGames;

    [SerializeField] Animator _bonusBuuttonAmimator;
    [SerializeField] GameObject _bonusButton;


    [Header("Adminka")]
    [SerializeField] Button _userStatsButton;
    [SerializeField] UserStatsView _userStatsView;


    #region Видимая разметка
    void Awake()
    {
        ShowProgress();

        // Each mini-game button gets its own game data, the event that brings its bonus back, and
        // the scene to load on click.
        dailyGameBtn.Activate(GameCore.Instance.User.DailyGame, GameEvents.RESPAWN_FREE_BONUS, Scenes.BonusGame);
        safeGameBtn.Activate(GameCore.Instance.User.StrongBoxGame, GameEvents.RESPAWN_FREE_BONUS_SAFE, Scenes.SafeGame);
        
        GameCore.Instance.gSound.PlayMusic(SoundEnums.MAIN_SOUND);

        TrackService.TrackEnterScene();

        buttonFreeCoins.onClick.AddListener(OnFreeCoinsClick);

        buttonMoreGames.onClick.AddListener(OnMoreGamesClick);

        // Awake runs before OnEnable, so the bonus button shows its correct state before the event
        // listeners that keep it current are added.
        UpdateBonusButton();

        // Compares the time since the popup last appeared with SHOW_INTERVAL. For example, with an
        // interval of 100 and a gap of 150 the popup opens. The stored time then resets, so the
        // next lobby entry waits for another full interval.
        if (TransfuseController.SHOW_INTERVAL <= GameCore.Instance.currentUnixTime - StorageManager.GetLastTransfusePopupShowTime())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.Transfuse).Show();
            StorageManager.UpdateLastTransfusePopupShowTime();
        }
        
        //Admin
        Destroy(_userStatsButton.gameObject);
        Destroy(_userStatsView.gameObject);
    }

    void OnEnable()
    {
        // Added here, not in Awake, because OnDisable removes them.
        btnShop.onClick.AddListener(ClickShop);
        btnSale.onClick.AddListener(ClickSale);
        btnSound.onClick.AddListener(ClickSettings);

        GameEvents.addListener(GameEvents.RESPAWN_BONUS, UpdateBonusButton);
        GameEvents.addListener(GameEvents.BONUS_SET_TIMER, UpdateBonusButton);
    }

    void OnDisable()
    {
        btnShop.onClick.RemoveListener(ClickShop);
        btnSale.onClick.RemoveListener(ClickSale);
        btnSound.onClick.RemoveListener(ClickSettings);

        // Leaving or disabling the lobby stops the music that Awake started.
        GameCore.Instance.gSound.StopMusic();

        GameEvents.removeListener(GameEvents.RESPAWN_BONUS, UpdateBonusButton);
        GameEvents.removeListener(GameEvents.BONUS_SET_TIMER, UpdateBonusButton);
    }

    /// <summary>
    /// data defaults to null, so this method works both as a GameEvents listener and as a direct
    /// call. While EventsManager.BonusTimer exists, the bonus button and its animator are off, and
    /// they are on otherwise.
    /// </summary>
    void UpdateBonusButton(object data = null)
    {
        if (EventsManager.BonusTimer != null)
        {
            _bonusBuuttonAmimator.enabled = false;
            _bonusButton.SetActive(false);
        }
        else
        {
            _bonusButton.SetActive(true);
            _bonusBuuttonAmimator.enabled = true;
        }
    }

    #endregion

    #region More Games
    void OnMoreGamesClick()
    {
        Application.OpenURL(moreGamesLink);
        TrackButtonClick(LobbyButtons.MoreGames);
    }
    #endregion

    #region FreeCoins
    void OnFreeCoinsClick()
    {
        GameCore.Instance.windowControlManager.GetControl(Windows.RewardVideoPurpose).Show(AdvertismentManager.Showpoint.LobbyFreeCoins);
        TrackButtonClick(LobbyButtons.FreeCoins);
    }
    #endregion

    #region Progress&Level
    void ShowProgress()
    {
        txtCurrentLevel.text = GameCore.Instance.User.Level.ToString();
        txtExp.text = GameCore.Instance.User.GetExp();
        viewProgress.SetProcent(GameCore.Instance.User.GetProgress());
    }
    #endregion

    #region Market Payment
    public void CallBackBuy(Product p)
    {
        // Adds a fixed 2000 to the balance, whatever product is passed.
        GameCore.Instance.User.AddBalance(2000);
    }
    #endregion

    #region Popup -ClickButton
    void ClickShop()
    {
        GameCore.Instance.windowControlManager.GetControl(Windows.BANK).Show();
        TrackButtonClick(LobbyButtons.Shop);
    }

    void ClickSale()
    {
        // The offer window opens only with a connection, and the NoInternet window opens
        // otherwise. The click is tracked in both cases.
        if (InternetChecker.IsInternet())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.Offer).Show();
        }
        else
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.NoInternet).Show();
        }
        TrackButtonClick(LobbyButtons.Sale);
    }

    void ClickSettings()
    {
        GameCore.Instance.windowControlManager.GetControl(Windows.Settings).Show(GameCore.Instance.User.Settings, GameCore.Instance.User.Social);
        TrackButtonClick(LobbyButtons.Settings);
    }

    /// <summary>
    /// Toggles the social session: logs out if logged in, otherwise starts a login.
    /// </summary>
    void SocailButtonLogic()
    {
        ISocial social = GameCore.Instance.User.Social;
        if (social.IsLogin)
        {
            social.Logout();
        }
        else
        {
            social.Login();
        }
    }
    #endregion
    void TrackButtonClick(LobbyButtons buttonType)
    {
        // Listeners must subscribe to this exact string to receive button-click tracking.
        string eName = "TrackEvent:ButtonClick";
        ButtonClickContract eData = new ButtonClickContract();
        eData.buttonName = buttonType.ToString();
        GameEvents.Dispatch(eName, eData, true);
    }
}
