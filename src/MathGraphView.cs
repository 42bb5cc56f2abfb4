/*
 * Shows the patterns of one of three config types on a graph and lets a slider scrub through all
 * their spins laid end to end. It shows the stats of the pattern under the slider, and it saves
 * that position as a pattern index plus a spin index. The type buttons and the input fields both
 * lead to DrawGraph, which parses the inputs, passes the patterns to the graph, totals their spins
 * and moves the slider to the position the controller reports. That total is what
 * GetCurrentPattern scales the slider by, so DrawGraph must run before a slider lookup can land on
 * a pattern.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MathGraphView : MonoBehaviour
{
    [SerializeField] private MathPatternsGraph _graph;
    [SerializeField] private Slider _slider;
    [SerializeField] private Text _patternIndexText;
    [SerializeField] private Text _spinText;
    [SerializeField] private Text _convertionText;
    [SerializeField] private Text _varianceText;
    [SerializeField] private Text _riskText;
    [SerializeField] private Button _saveButton;

    [SerializeField] private InputField _startBalanceInput;
    [SerializeField] private InputField _linesInput;
    [SerializeField] private InputField _betPerLineInput;

    [Header("Config type")]
    [SerializeField] private Button _beginnerButton;
    [SerializeField] private Button _looserButton;
    [SerializeField] private Button _payerButton;
    
    public Color selectedConfigTypeColor;
    public Color unselectedConfigTypeColor;

    /// <summary>
    /// Sum of SpinAmount over the current config's patterns. It is written by DrawGraph and used by
    /// GetCurrentPattern to turn the slider's 0..1 value into a spin count.
    /// </summary>
    private int _patternsSummaryLength;
    private ConfigType _currentConfigType;

    /// <summary>
    /// These defaults hold only until DrawGraph first runs, because int.TryParse writes 0 to its
    /// out value when parsing fails. An empty or non-numeric field therefore gives 0, not the
    /// default.
    /// </summary>
    private int _startBalance = 1000;
    private int _lines = 1;
    private int _betPerLine = 1;
    
    private void OnEnable()
    {
        _slider.onValueChanged.AddListener(OnSliderValueChanged);
        _saveButton.onClick.AddListener(OnSaveButtonClicked);

        _startBalanceInput.onEndEdit.AddListener(OnEndInputEdit);
        _linesInput.onEndEdit.AddListener(OnEndInputEdit);
        _betPerLineInput.onEndEdit.AddListener(OnEndInputEdit);
        
        _beginnerButton.onClick.AddListener(OnBeginnerButtonClick);
        _looserButton.onClick.AddListener(OnLooserButtonClick);
        _payerButton.onClick.AddListener(OnPayerButtonClick);
        
        // Patterns are calculated first because SetCurrentConfigType reaches DrawGraph, which
        // reads ConfigPatternsData.
        MathLogicController.CalculatePatterns();
        SetCurrentConfigType(MathLogicController.CurrentConfigType);
    }

    private void OnDisable()
    {
        // Removes the same handlers OnEnable adds, so that enabling the component again does not
        // attach each handler a second time.
        _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
        _saveButton.onClick.RemoveListener(OnSaveButtonClicked);

        _startBalanceInput.onEndEdit.RemoveListener(OnEndInputEdit);
        _linesInput.onEndEdit.RemoveListener(OnEndInputEdit);
        _betPerLineInput.onEndEdit.RemoveListener(OnEndInputEdit);

        _beginnerButton.onClick.RemoveListener(OnBeginnerButtonClick);
        _looserButton.onClick.RemoveListener(OnLooserButtonClick);
        _payerButton.onClick.RemoveListener(OnPayerButtonClick);
    }

    private void OnPayerButtonClick()
    {
        SetCurrentConfigType(ConfigType.PAYER);
    }

    private void OnLooserButtonClick()
    {
        SetCurrentConfigType(ConfigType.LOOSER);
    }

    private void OnBeginnerButtonClick()
    {
        SetCurrentConfigType(ConfigType.BEGINNER);
    }

    private void SetCurrentConfigType(ConfigType type)
    {
        // All three buttons are reset before one is highlighted. A value matching none of the
        // cases leaves all three unselected, but it is still stored and drawn.
        _beginnerButton.image.color = unselectedConfigTypeColor;
        _looserButton.image.color = unselectedConfigTypeColor;
        _payerButton.image.color = unselectedConfigTypeColor;

        switch (type)
        {
            case ConfigType.BEGINNER:
                _beginnerButton.image.color = selectedConfigTypeColor;
                break;
            
            case ConfigType.LOOSER:
                _looserButton.image.color = selectedConfigTypeColor;
                break;
            
            case ConfigType.PAYER:
                _payerButton.image.color = selectedConfigTypeColor;
                break;
        }

        _currentConfigType = type;
        DrawGraph();
    }

    private void OnEndInputEdit(string text)
    {
        DrawGraph();
    }

    private void OnSaveButtonClicked()
    {
        
        _graph.SetPositionIndicator(_slider.normalizedValue);
        
        var currentPattern = GetCurrentPattern(_slider.normalizedValue, out var spinIndex);
        
        var campaignPatterns = MathLogicController.ConfigPatternsData.GetConfigByType(_currentConfigType);
        
        // If GetCurrentPattern returned null, Array.IndexOf gives -1, and that value is what gets
        // stored.
        var currentPatternIndex = Array.IndexOf(campaignPatterns, currentPattern);
        
        var data = new StorageManager.PatternData
        {
            patternIndex = currentPatternIndex,
            spinIndex = spinIndex,
            configType = _currentConfigType
        };

        MathLogicController.SetCurrentPatternData(data);
    }

    private void DrawGraph()
    {
        int.TryParse(_startBalanceInput.text, out _startBalance);
        int.TryParse(_linesInput.text, out _lines);
        int.TryParse(_betPerLineInput.text, out _betPerLine);

        var campaignPatterns = MathLogicController.ConfigPatternsData.GetConfigByType(_currentConfigType);
        _graph.SetData(campaignPatterns.ToList(), _betPerLine, _startBalance, _lines);
        _patternsSummaryLength = 0;
        foreach (var pattern in campaignPatterns)
        {
            _patternsSummaryLength += pattern.SpinAmount;
        }

        // Assigning normalizedValue raises onValueChanged when the value differs, so
        // OnSliderValueChanged refreshes the text fields.
        var position = MathLogicController.GetNormalizedSpinPosition(_currentConfigType);
        _slider.normalizedValue = position;
        _graph.SetPositionIndicator(position);
    }

    private void OnSliderValueChanged(float normalizedValue)
    {
        print("OnSliderValueChanged: " + _slider.normalizedValue);

        var currentPattern = GetCurrentPattern(_slider.normalizedValue, out var spinIndex);
        
        // Null means no running total reached the slider's spin, for example when the config has
        // no patterns. The texts then keep their previous values.
        if (currentPattern == null)
        {
            return;
        }

        var campaignPatterns = MathLogicController.ConfigPatternsData.GetConfigByType(_currentConfigType);

        _patternIndexText.text = Array.IndexOf(campaignPatterns, currentPattern).ToString();
        // Shows the spin within its pattern over that pattern's length, e.g. "14/20".
        _spinText.text = spinIndex + "/" + currentPattern.SpinAmount;
        _convertionText.text = currentPattern.Conversion.ToString();
        _varianceText.text = currentPattern.Variance.ToString();
        _riskText.text = currentPattern.RiskChance.ToString();
    }

    private MathSlotPattern GetCurrentPattern(float position, out int currentSpinInPattern)
    {
        var cachedPatternsSpin = 0;

        var campaignPatterns = MathLogicController.ConfigPatternsData.GetConfigByType(_currentConfigType);
        
        foreach (var pattern in campaignPatterns)
        {
            cachedPatternsSpin += pattern.SpinAmount;

            // The target spin is the slider value times the total, truncated to an int. The first
            // pattern whose running total reaches the target is returned. For example, with
            // SpinAmounts 10, 20 and 30 (total 60) and position 0.4, the target is 24. The first
            // pattern gives delta -14, and the second gives delta 6, so the spin is 20-6=14.
            // Position 0.5 gives delta 0 on the second pattern, which yields spin 20 there rather
            // than 0 in the third.
            var delta = cachedPatternsSpin - (int)(position * _patternsSummaryLength);
            
            if (delta >= 0)
            {
                currentSpinInPattern = pattern.SpinAmount - delta;
                return pattern;
            }
        }

        // Reached only when no running total reaches the target, as with an empty config.
        currentSpinInPattern = 0;
        
        return null;
    }
}
