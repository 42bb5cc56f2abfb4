/*
 * Stats panel for viewing and editing the current user's coins, experience, level and bonus-game
 * counts. A stats button opens it and fills the inputs from the user; saving parses each input and
 * writes back only the ones that parse, then raises OnUpdateUserData and closes the panel. It also
 * cycles through a set of pages, colours a gyro activity readout while enabled, and offers a
 * one-shot force-segment button tied to a PlayerPrefs key.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UserStatsView : MonoBehaviour
{
    [SerializeField]
    protected Button _userStatsButton;

    [SerializeField]
    private TMP_InputField _inputCoins;
    [SerializeField]
    private TMP_InputField _inputExperience;
    [SerializeField]
    private TMP_InputField _inputLevel;
    [SerializeField]
    private TMP_InputField _inputAutomateSpins;
    [SerializeField]
    private TMP_InputField _inputSafeGameRouns;

    [SerializeField]
    private Text _gyroActivityStatus;

    [SerializeField]
    private Button _shakeAndWinButton;

    [SerializeField]
    protected Button _forceSegmentButton;

    [SerializeField]
    protected Text _forceSegmentButtonText;

    [Space]
    [Header("Pages")]
    [SerializeField]
    private Button _previousButton;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private List<RectTransform> _pages;
    /// <summary>
    /// Index of the only page shown, kept within the page list by NextPage and PreviousPage.
    /// </summary>
    private int _currentPageIndex = 0;

    public event Action OnUpdateUserData;

    private void Awake()
    {
       _userStatsButton.onClick.AddListener( OnButtonStatsClick );
       _previousButton.onClick.AddListener( PreviousPage );
       _nextButton.onClick.AddListener( NextPage );
       _shakeAndWinButton.onClick.AddListener( OnShakeAndWinClick );

        // When the key already exists, the button is only highlighted and gets no click handler,
        // so forcing the segment cannot run again from here.
        if (PlayerPrefs.HasKey(AppodealRuler.FORCE_SEGMETT_KEY))
        {
            HighLightForceSegment();
        }
        else
        {
            _forceSegmentButton.onClick.AddListener(OnForceSegmentClick);
        }

        UpdatePage();
        // Starts the readout at "0" in grey before any gyro event arrives.
        OnActivityChange(0);
    }

    private void OnForceSegmentClick()
    {
        // Removing the listener first makes the force a single action even before the key check on
        // the next Awake.
        _forceSegmentButton.onClick.RemoveListener(OnForceSegmentClick);
        HighLightForceSegment();
        AppodealRuler.ForceActivePlayersSegmet();
    }

    private void HighLightForceSegment()
    {
        Color color;
        ColorUtility.TryParseHtmlString("#00A617", out color);
        _forceSegmentButtonText.color = color;
    }

    private void OnShakeAndWinClick()
    {
        OnButtonCloseClick();
        GameCore.Instance.windowControlManager.GetControl(Windows.ShakeAndWin).Show();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a hidden panel gets no gyro updates
    /// and leaves no handler behind on the service.
    /// </summary>
    private void OnEnable()
    {
        GameCore.Instance.gyroService.OnActivityChange += OnActivityChange;
    }

    private void OnDisable()
    {
        GameCore.Instance.gyroService.OnActivityChange -= OnActivityChange;
    }

    private void OnActivityChange(int activityStatus)
    {
        _gyroActivityStatus.text = activityStatus.ToString();

        // Bands: above 5 red, 3–5 yellow, 1–2 green, and 0 or below grey.
        if (activityStatus > 5)
        {
            _gyroActivityStatus.color = Color.red;
        }
        else if (activityStatus > 2)
        {
            _gyroActivityStatus.color = Color.yellow;
        }
        else if (activityStatus > 0)
        {
            _gyroActivityStatus.color = Color.green;
        }
        else
        {
            _gyroActivityStatus.color = Color.gray;
        }
    }

    private void NextPage()
    {
        _currentPageIndex ++;
        // Wraps around: with 3 pages, index 2 moves to 3 and then back to 0.
        _currentPageIndex = _currentPageIndex < _pages.Count ? _currentPageIndex : 0;
        UpdatePage();
    }

    private void PreviousPage()
    {
        _currentPageIndex --;
        // Wraps backwards: with 3 pages, index 0 moves to −1 and then to 2.
        _currentPageIndex = _currentPageIndex >= 0 ? _currentPageIndex : _pages.Count - 1;
        UpdatePage();
    }

    private void UpdatePage()
    {
        // Shows the page at the current index and hides every other page.
        _pages.ForEach(new Action<RectTransform>((page) => {
            page.gameObject.SetActive(_pages.IndexOf(page) == _currentPageIndex);
        }));
    }

    private void OnButtonStatsClick()
    {
        gameObject.SetActive( true );

        _inputCoins.text = GameCore.Instance.User.Coins.ToString();
        // The experience text may carry a percent sign. Stripping it lets the value parse back as
        // a percentage on save.
        _inputExperience.text = GameCore.Instance.User.GetExp().ToString().Replace("%", string.Empty);
        _inputLevel.text = GameCore.Instance.User.Level.ToString();
        _inputAutomateSpins.text = GameCore.Instance.User.DailyGame.CountBonusSpin.ToString();
        _inputSafeGameRouns.text = GameCore.Instance.User.StrongBoxGame.CountBonusSpin.ToString();
    }

    public void OnButtonSaveClick()
    {
        int coins;
        // Each field is applied on its own, so an unparsable input leaves that stat unchanged
        // while the others are still saved.
        if( Int32.TryParse( _inputCoins.text, out coins ) )
        {
            GameCore.Instance.User.Coins = coins;
        }

        float exp;
        if (float.TryParse(_inputExperience.text, out exp))
        {
            // The input is treated as a percent of NeedExp and clamped to 0–100. At 50% with
            // NeedExp 400, CurrentExp becomes 200, and the int cast drops any fraction.
            exp = Mathf.Clamp(exp, 0f, 100f);
            GameCore.Instance.User.CurrentExp = (int) (exp * GameCore.Instance.User.NeedExp / 100f);
        }

        int level;
        if (Int32.TryParse(_inputLevel.text, out level))
        {
            GameCore.Instance.User.Level = level;
        }

        int spin;
        if( Int32.TryParse( _inputAutomateSpins.text, out spin ) )
        {
            GameCore.Instance.User.DailyGame.CountBonusSpin = spin;
        }

        int rounds;
        if( Int32.TryParse( _inputSafeGameRouns.text, out rounds ) )
        {
            GameCore.Instance.User.StrongBoxGame.CountBonusSpin = rounds;
        }

        // Raised only after every field has been written, so listeners read the final values.
        if( OnUpdateUserData != null )
        {
            OnUpdateUserData();
        }

        OnButtonCloseClick();
    }

    public void OnButtonCloseClick()
    {
        gameObject.SetActive( false );
    }

    /// <summary>
    /// Only refills the inputs; nothing reaches the user until OnButtonSaveClick runs.
    /// </summary>
    public void OnButtonResetUserClick()
    {
        _inputCoins.text = "0";
        _inputLevel.text = "1";
        _inputExperience.text = "0";
        _inputAutomateSpins.text = "1";
    }
}
