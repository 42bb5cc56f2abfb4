/*
 * Holds the player's profile: coins, login counters, level and experience, unlocked game ids,
 * settings, two DailyGame bonus games and offer timers. The constructor subscribes to OPEN_GAMES
 * and INC_EXP, builds both DailyGame objects with this instance as their owner, and sets the first
 * experience goal; ClearUser disposes the games and removes those listeners. The IBalance methods
 * route through Coins, so every balance change dispatches CHANGE_COINS.
 */
using System.Collections.Generic;

public class UserInfo : IBalance, IGame
{
    private int _countLoginDemo;
    private int _countLoginCasino;
    private int _countLoginThisDay;
    private int _currentDayOfYear;
    private int _currentSpin;
    private int needExp;
    private int currentExp;
    private string _installDate = string.Empty;
    private ISocial _social = FabricSocial.GetSocial();
    private ISettins _settings = new UsersSettings();
    private int _coins = 1000;
    private List<int> _openGamesIds = new List<int>();
    private DailyGame _dailyGame;
    private DailyGame _strongBoxGame;
    private int _timeClickBonus = -1;
    private JackpotController _jackpotController;
    public UTimer offer48Timer;
    public UTimer offer24Timer;
    public UTimer offer1Timer;
    public UTimer offerEndsTimer;
    public UTimer shakeAnWinTimer;
    private int level = 1;
    private string _registerURL = string.Empty;

    public UserInfo()
    {
        GameEvents.addListener(GameEvents.OPEN_GAMES, new GameEvents.EventData(OpenGames));
        GameEvents.addListener(GameEvents.INC_EXP, new GameEvents.EventData(AddExp));
        // The two games differ only in the period passed in and the event names they use, so each
        // reacts only to its own events.
        _dailyGame = new DailyGame(this, 14400, GameEvents.PICK_FREE_BONUS, GameEvents.RESPAWN_FREE_BONUS, GameEvents.START_TIMER_BONUS, GameEvents.CHANGE_COUNT_BONUS);
        _strongBoxGame = new DailyGame(this, 86400, GameEvents.PICK_FREE_BONUS_SAFE, GameEvents.RESPAWN_FREE_BONUS_SAFE, GameEvents.START_TIMER_BONUS_SAFE, GameEvents.CHANGE_COUNT_BONUS_SAFE);

        // Runs after level has its default of 1, so needExp starts at the first table entry.
        MathExp();

        LocalJackpotLogic localJackpotLogic = new LocalJackpotLogic();
        localJackpotLogic.Initialization();
        this._jackpotController = new JackpotController(localJackpotLogic);
    }

    public string InstallDate
    {
        get { return _installDate; }
        set { _installDate = value; }
    }

    public ISocial Social
    {
        get { return _social; }
    }

    public ISettins Settings
    {
        get { return _settings; }
    }

    public int Coins
    {
        get { return _coins; }
        // Every set, including the += in AddBalance, dispatches CHANGE_COINS with the new total
        // and then raises eChangeCount if it has subscribers.
        set
        {
            _coins = value;

            GameEvents.Dispatch(GameEvents.CHANGE_COINS, _coins);

            if (eChangeCount != null)
                eChangeCount();
        }
    }

    public LevelInfo LevelInfo
    {
        get
        {
            List<LevelInfo> levels = JsonLoader.GetLevelsInfo();
            // Levels past the list's end use the last entry. Example: with 10 entries, Level 12
            // gives index 10, i.e. levels[9].
            int index = Level <= levels.Count ? level : levels.Count;
            return levels[index - 1];
        }
    }

    public List<int> OpenGamesIds
    {
        get { return _openGamesIds; }
        set { _openGamesIds = value; }
    }

    public int CountLoginDemo
    {
        get { return _countLoginDemo; }
        set { _countLoginDemo = value; }
    }

    public int CountLoginCasino
    {
        get { return _countLoginCasino; }
        set { _countLoginCasino = value; }
    }

    public int CountLoginThisDay
    {
        get { return _countLoginThisDay; }
        set { _countLoginThisDay = value; }
    }

    public int CurrentDayOfYear
    {
        get { return _currentDayOfYear; }
        set { _currentDayOfYear = value; }
    }

    public int TimeClickBonus
    {
        get { return _timeClickBonus; }
        set { _timeClickBonus = value; }
    }

    public int CurrentSpin
    {
        get { return _currentSpin; }
        set { _currentSpin = value; }
    }

    public void KillOfferTimer()
    {
        UTimer.RemoveTimer(offerEndsTimer);
        offerEndsTimer = null;
    }

    public int NeedExp
    {
        get { return needExp; }
    }

    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            MathExp();
        }
    }

    public int CurrentExp
    {
        get { return currentExp; }
        set { currentExp = value; }
    }

    public string RegisterURL
    {
        get { return this._registerURL; }
        set { this._registerURL = value; }
    }

    public DailyGame DailyGame
    {
        get { return _dailyGame; }
    }

    public DailyGame StrongBoxGame
    {
        get { return this._strongBoxGame; }
    }

    public JackpotController JackpotControl
    {
        get { return this._jackpotController; }
    }

    public event System.Action eChangeCount;

    public void ClearUser()
    {
        _dailyGame.Dispose();
        _strongBoxGame.Dispose();
        GameEvents.removeListener(GameEvents.OPEN_GAMES, new GameEvents.EventData(OpenGames));
        GameEvents.removeListener(GameEvents.INC_EXP, new GameEvents.EventData(AddExp));
    }

    public int GetBalance()
    {
        return Coins;
    }
    /// <summary>
    /// A negative count subtracts; SyncManager charges with -cost.
    /// </summary>
    public void AddBalance(int count)
    {
        Coins += count;
    }
    public void AddGameCount(int count)
    {
        AddBalance(count);
    }

    private void AddExp(object data)
    {
        int value = (int)data;
        if (currentExp + value >= needExp)
        {
            currentExp = 0;
            // The Level setter reruns MathExp, so needExp already holds the new goal when the
            // events go out. Leftover experience is dropped: needExp 100, currentExp 90 and value
            // 30 leave currentExp 0, not 20, and one call gains at most one level.
            Level += 1;
            GameCore.Instance.gSound.PlaySound(SoundEnums.UP_LEVEL);
            GameEvents.Dispatch(GameEvents.LEVEL_INFO_CHANGE, LevelInfo);
            GameEvents.Dispatch(GameEvents.LEVEL_UP, level);
        }
        else
        {
            currentExp += value;
        }
    }

    private void OpenGames(object info)
    {
        int id = (int)info;

        // Repeated ids are ignored, so the list holds each id once.
        if (!OpenGamesIds.Contains(id))
        {
            OpenGamesIds.Add(id);
        }
    }

    private void MathExp()
    {
        // Levels beyond the table reuse its last goal. Example: with 5 entries, level 7 gives
        // index 4.
        int index = level <= Globals.LevelExp.Length ? level - 1 : Globals.LevelExp.Length - 1;
        needExp = Globals.LevelExp[index];
    }

    public float GetProgress()
    {
        // Unlike GetExp, there is no check for needExp 0; float division then gives NaN or
        // infinity instead of throwing.
        return (float)currentExp / (float)needExp;
    }

    public string GetExp()
    {
        if (needExp == 0)
            return string.Empty;
        else
            return System.Math.Round((float)currentExp / (float)needExp * 100f, 2) + "%";
    }
}
