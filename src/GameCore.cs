using UnityEngine;
using UnityEngine.SceneManagement;
using SlotCore;

/// <summary>
/// Root of the game, kept across scenes: loads the saved user, starts the managers and saves the
/// user again whenever one of its values changes.
/// </summary>
public class GameCore : MonoBehaviour
{
    public static GameCore Instance;

    public SoundManager gSound;
    public GyroService gyroService;
    public WindowLogicView windowLogicView;
    public WindowControlManager windowControlManager;
    public NotificacionSheduller notificacionSheduller;

    private UserInfo _user;
    private IAnalyticsSubscriber _analytics;
    private int _sessionId;
    private bool _userChanged;

    public UserInfo User
    {
        get { return _user; }
    }

    public int SessionId
    {
        get { return _sessionId; }
    }

    /// <summary>
    /// Seconds since 1970 UTC; read from the math thread too, so it uses no engine API.
    /// </summary>
    public int currentUnixTime
    {
        get { return Globals.GetUnixTime(); }
    }

    public BaseSlotController slotController { get; set; }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        StorageManager.UpSessionID();
        _sessionId = StorageManager.GetSessionID();

        _user = StorageManager.LoadUserInfo();
        EventsManager.Install();
        EventsManager.Initialization();

        _analytics = new AppMetricaSubscriber()
            .Subscribe<EnterSceneContract>("TrackEvent:EnterScene")
            .Subscribe<IAPAttemptContract>("TrackEvent:IAPAttempt")
            .Subscribe<IAPFailContract>("TrackEvent:IAPFail")
            .Subscribe<IAPSuccesContract>("TrackEvent:IAPSucces")
            .Subscribe<SpinContract>("TrackEvent:Spin")
            .Subscribe<WinContract>("TrackEvent:Win")
            .Subscribe<FreeSpinContract>("TrackEvent:FreeSpin")
            .Subscribe<LevelUpContract>("TrackEvent:LevelUp")
            .Subscribe<MathPatternCalcContract>("TrackEvent:MathPatternCalc")
            .Subscribe<Reward1HourlyContract>("TrackEvent:Reward1Hourly")
            .Subscribe<StartingTouchesContract>("TrackEvent:StartingTouches")
            .Subscribe<TransfuseContract>("TrackEvent:Transfuse")
            .Subscribe<ButtonClickContract>("TrackEvent:ButtonClick")
            .Subscribe<RateUsContract>("TrackEvent:RateUs")
            .Subscribe<RateUsPopupOpenContract>("TrackEvent:RateUsPopupOpen")
            .Subscribe<RateUsPopupCloseContract>("TrackEvent:RateUsPopupClose")
            .Subscribe<RewardVideoPopupShowContract>("TrackEvent:RewardVideoPopupShow")
            .Subscribe<RewardVideoPopupAgreeContract>("TrackEvent:RewardVideoPopupAgree")
            .Subscribe<RewardVideoPopupDenyContract>("TrackEvent:RewardVideoPopupDeny")
            .Subscribe<RiskGameContract>("TrackEvent:RiskGame")
            .Subscribe<BonusGamePlayContract>("TrackEvent:BonusGamePlay")
            .Subscribe<BonusGameCompleteContract>("TrackEvent:BonusGameComplete")
            .Subscribe<BonusSafeStartContract>("TrackEvent:BonusSafeStart")
            .Subscribe<BonusSafeCompleteContract>("TrackEvent:BonusSafeComplete");
        gSound.Initialization(_user.Settings);
        notificacionSheduller.Initizalization(_user.Settings);
        windowControlManager = new WindowControlManager(windowLogicView);

        string[] changes = { GameEvents.CHANGE_COINS, GameEvents.INC_EXP, GameEvents.UNLOCK_GAME, GameEvents.BONUS_SET_TIMER, GameEvents.RESPAWN_BONUS,
            GameEvents.CHANGE_COUNT_BONUS, GameEvents.CHANGE_COUNT_BONUS_SAFE, GameEvents.START_TIMER_BONUS, GameEvents.START_TIMER_BONUS_SAFE };
        foreach (string change in changes)
        {
            GameEvents.addListener(change, OnUserChange);
        }
        _user.Settings.eChangeStateSound += state => _userChanged = true;
        _user.Settings.eChangeStateMusic += state => _userChanged = true;
        _userChanged = true;
    }

    void OnUserChange(object data)
    {
        _userChanged = true;
    }

    /// <summary>
    /// The device's back key: in the lobby it asks to leave the game, in a game to go back to the lobby.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool inLobby = SceneManager.GetActiveScene().name == Globals.CurrentLobby.ToString();
            windowControlManager.GetControl(inLobby ? Windows.LeaveGame : Windows.GoToLobby).Show();
        }
    }

    void LateUpdate()
    {
        if (_userChanged)
        {
            _userChanged = false;
            StorageManager.SaveUserInfo(_user);
        }
    }

    void OnApplicationQuit()
    {
        StorageManager.SaveUserInfo(_user);
        OnApplicationPause(true);
    }

    /// <summary>
    /// In the background the player is reminded of each running timer when it ends; back in the
    /// game the reminders are cleared.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        notificacionSheduller.ClearAll();
        if (!pause)
        {
            return;
        }
        PostNotification(Notification.HourBonus, EventsManager.BonusTimer);
        if (_user.DailyGame.CountBonusSpin <= 0)
        {
            PostNotification(Notification.BonusSlotGame, _user.DailyGame.BonusTimer);
        }
        if (_user.StrongBoxGame.CountBonusSpin <= 0)
        {
            PostNotification(Notification.BonusSafeGame, _user.StrongBoxGame.BonusTimer);
        }
        PostNotification(Notification.Offer48, _user.offer48Timer);
        PostNotification(Notification.Offer24, _user.offer24Timer);
        PostNotification(Notification.Offer1, _user.offer1Timer);
        PostNotification(Notification.ShakeAndWin, _user.shakeAnWinTimer);
    }

    void PostNotification(Notification type, UTimer timer)
    {
        if (timer != null && timer.leftTime > 0)
        {
            notificacionSheduller.PostNotification(type, (int)System.Math.Ceiling(timer.leftTime));
        }
    }

    /// <summary>In a slot machine, whose patterns are computed anew after a purchase (not the safe game).</summary>
    public bool IsInSlot()
    {
        return slotController is SlotCore.SlotController;
    }

    /// <summary>
    /// Loads the open slot anew, so its patterns are computed again after a purchase.
    /// </summary>
    public static void ReloadCurrentSlot()
    {
        Scenes scene = (Scenes)System.Enum.Parse(typeof(Scenes), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Instance.slotController.CloseGame(false);
        LoaderView.I.ShowIntroLoader(scene);
    }
}
