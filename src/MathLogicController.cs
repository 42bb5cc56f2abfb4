/*
 * Prepares a fixed sequence of spin results for a slot, one pattern at a time, and hands the
 * results out one spin at a time. LoadLines starts a worker thread that runs Compute, which draws
 * candidate casts from SlotComputeEditor for each line bet and passes them to MathLogic. MathLogic
 * picks winning, event and zero-win casts to meet the pattern's target sum and writes one sequence
 * per line bet into _nextPatternGeneratedSpins. When the compute-complete event arrives and no
 * current spins exist, that buffer becomes current and the following pattern is computed ahead.
 * GetCurrentSpin reads the current buffer at currentPatternSpinIndex and switches to the ahead
 * buffer once the pattern runs out. Pattern, spin index, config type and event lists are static
 * and shared by every instance, and StepSpin and the pattern setters save them through
 * StorageManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using SlotCore;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class MathLogicController
{
    #region Variables
    public static event Action OnLoadConfig;
    /// <summary>
    /// The pattern whose spins are being handed out; GetCurrentSpin moves it on when its sequence
    /// is used up.
    /// </summary>
    public static MathSlotPattern currentPattern;
    /// <summary>
    /// Position of the next spin in the current pattern's sequence; StepSpin advances it and
    /// GetCurrentSpin resets it to 0 when the pattern changes.
    /// </summary>
    public static int currentPatternSpinIndex;
    public static ConfigType CurrentConfigType
    {
        get => _currentConfigType;
        // Changing the config type swaps the pattern set and starts new lists of received events
        // and event positions, so indexes from the old set are never reused and a running compute
        // keeps the lists it was given.
        set
        {
            _currentConfigType = value;
            Patterns = ConfigPatternsData.GetConfigByType(value);
            currentRecievedEvents = new System.Collections.Generic.List<int>();
            currentEventPositions = new System.Collections.Generic.List<int>();
        }
    }
    static ConfigType _currentConfigType;
    public static ConfigPatternsData ConfigPatternsData { get; set; }
    public static MathSlotPattern[] Patterns { get; set; }
    /// <summary>
    /// Index of currentPattern in the active set, or -1 when it is not in the set, in which case
    /// NextPattern returns the set's first pattern.
    /// </summary>
    public static int CurrentPatternIndex => Array.IndexOf(Patterns, currentPattern);
    public static SlotComputeEditor.SlotCast CurrentSlotCast { get; private set; }

    /// <summary>
    /// Makes the random picks for MathLogic and the helpers below.
    /// </summary>
    static System.Random _random = new System.Random();
    int _slotGenerationAmount;
    Thread _mathThread;
    /// <summary>
    /// The worker reads this flag before each line bet, so it is volatile: a value set on another
    /// thread is then seen.
    /// </summary>
    volatile bool _disposed;
    /// <summary>The controller of the slot in play: its compute listener is the one registered.</summary>
    static MathLogicController _active;
    /// <summary>
    /// Event positions that LoadLines draws for the pattern computed ahead; GetCurrentSpin adopts
    /// them when that pattern becomes current.
    /// </summary>
    static System.Collections.Generic.List<int> _nextEventPositions;

    SlotComputeEditor _editor;
    Slot _slot;
    /// <summary>
    /// Spin sequences of the pattern in play, keyed by line bet (1, 3, 5, 7 or 9), each holding
    /// SpinAmount casts.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]> _currentPatternGeneratedSpins = new System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]>();
    /// <summary>
    /// MathLogic fills this one line bet at a time; ComputeComplete or GetCurrentSpin then makes it
    /// current.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]> _nextPatternGeneratedSpins = new System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]>();
    /// <summary>
    /// Candidate casts per line bet, which Compute keeps adding to until its targets are met.
    /// </summary>
    System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]> _cacheSlot = new System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]>();
    /// <summary>
    /// The line bets that are computed, in order.
    /// </summary>
    int[] _lines = new int[] { 1, 3, 5, 7, 9 };
    /// <summary>
    /// LoadLines restarts this and Compute stops it, so the reported time covers one compute.
    /// </summary>
    System.Diagnostics.Stopwatch _stopWatch = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// Indexes into the current pattern's Events for events already played; MathLogic skips these,
    /// so a recompute does not place them again.
    /// </summary>
    static System.Collections.Generic.List<int> currentRecievedEvents = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Spin index of each event of the current pattern, in the order of Events.
    /// </summary>
    static System.Collections.Generic.List<int> currentEventPositions = new System.Collections.Generic.List<int>();

    #endregion

    /// <summary>
    /// Stops the worker: it checks the flag before each line bet and ends without reporting
    /// (Thread.Abort is not supported on .NET).
    /// </summary>
    public void DisposeThread()
    {
        _disposed = true;
    }

    /// <summary>
    /// Binds the controller to a slot, replaces the previous controller as listener for compute
    /// completion, and starts computing spins.
    /// </summary>
    public void SetUpSlot(Slot slot)
    {
        _slot = slot;
        _editor = slot.gameObject.AddComponent<SlotComputeEditor>();
        _editor.SetSlot(slot);

        // Another machine starts from empty buffers, and the last machine's controller stops listening.
        _currentPatternGeneratedSpins.Clear();
        _nextPatternGeneratedSpins.Clear();
        if (_active != null) GameEvents.removeListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, _active.ComputeComplete);
        _active = this;
        GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, ComputeComplete);
        // Both buffers are empty at this point, so this computes the current pattern rather than
        // the one ahead.
        LoadLines();
    }

    /// <summary>
    /// Runs after each finished compute. After a first compute or a reset, the current buffer is
    /// empty, so the new sequences become current and LoadLines, which now sees current spins,
    /// computes the next pattern ahead. After an ahead compute, the result stays in the next buffer
    /// until GetCurrentSpin needs it.
    /// </summary>
    private void ComputeComplete(object data)
    {
        if (_currentPatternGeneratedSpins == null || _currentPatternGeneratedSpins.Count == 0)
        {
            _currentPatternGeneratedSpins = _nextPatternGeneratedSpins;
            _nextPatternGeneratedSpins = new System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]>();
            LoadLines();
        }

        // Reports the finished calculation, with the active scene's name, under a tracking event.
        string eventName = "TrackEvent:MathPatternCalc";
        var contract = new MathPatternCalcContract()
        {
            slotName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
        };
        GameEvents.Dispatch(eventName, contract, true);
    }

    /// <summary>
    /// Accepts a cast as an ordinary win that counts toward Compute's sum. The cast must be under
    /// 50 coins, no higher than the scaled variance, start no bonus game and have fewer than 3
    /// free-spin scatters. These are the same checks, in the same order, that MathLogic uses to
    /// fill winStatistics.
    /// </summary>
    bool SlotCastCalcFilter(SlotComputeEditor.SlotCast slotCast, float variance)
    {
        if (50 <= slotCast.coinsWin)
        {
            return false;
        }

        if (variance < (slotCast.coinsWin))
        {
            return false;
        }

        if (ScatterType.BonusGame == slotCast.scatterData.scatterType)
        {
            return false;
        }

        if (ScatterType.FreeSpin == slotCast.scatterData.scatterType &&
            slotCast.scatterData.count >= 3) //DBP-6157 ставим > 2, так как фриспины выдаются с 3 и выше фриспинов, а тут выдает 3 как выигрышный спин.
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// For each line bet, draws casts until the ordinary-win sum reaches the target and enough
    /// zero-win spins exist, then builds the spin sequence. The arguments, named as the statics they
    /// stand for, are the pattern being computed: the current one or the one after it.
    /// </summary>
    void Compute(MathSlotPattern currentPattern, List<int> currentEventPositions, List<int> currentRecievedEvents)
    {
        foreach (int line in _lines)
        {
            // Stops before the next line bet and sends no completion event, so line bets that
            // already finished stay only in the next buffer.
            if (_disposed)
            {
                return;
            }
            var spinAmount = Math.Max(currentPattern.SpinAmount, 100); // Если кол-во спинов маленькое получаем мало данных из-за Независимости между событиями
            _cacheSlot[line] = _editor.GetCacheSlot(spinAmount, _slot, line);
            int sum = 0;
            var cacheSlotLine = _cacheSlot[line];
            // Wins above Variance times the line bet are left out; for example, Variance 4 at line
            // bet 5 allows wins up to 20.
            float variance = currentPattern.Variance * line;

           
            int countZero = 0;
            for (int i = 0; i < cacheSlotLine.Length; i++)
            {
                var s = cacheSlotLine[i];
                if (SlotCastCalcFilter(s, variance))
                {
                    sum += s.coinsWin;
                    if (s.coinsWin == 0)
                    {
                        countZero++;
                    }
                }
            }


            var total = (int)(1.2f*currentPattern.SpinAmount*currentPattern.Conversion/100f*line );
            // Keeps drawing batches of a quarter of SpinAmount until the ordinary wins reach the
            // target and the filtered zero-win casts number at least 95% of SpinAmount (190 for
            // 200 spins). MathLogic fills the remaining spins of each sequence from those zero-win
            // casts.
            while (total > sum ||(countZero<currentPattern.SpinAmount*0.95f))
            {
                var cacheSlot = _editor.GetCacheSlot(currentPattern.SpinAmount/4, _slot, line);

                var count = cacheSlotLine.Length;
                var countAdd = cacheSlot.Length;
                // The existing casts keep their indexes, and each new batch is added after them.
                Array.Resize(ref cacheSlotLine, count + countAdd);
               
                int sumAdd = 0;
                for (int i = 0; i < countAdd; i++)
                {
                    var s = cacheSlot[i];
                    cacheSlotLine[count + i] = s;
                    if (SlotCastCalcFilter(s, variance))
                    {
                        sumAdd += s.coinsWin;
                        if (s.coinsWin == 0)
                        {
                            countZero++;
                        }
                        
                    }
                }
                sum += sumAdd;
            }

            _cacheSlot[line] = cacheSlotLine;
            // MathLogic writes this line bet's sequence into the next buffer.
            MathLogic(_cacheSlot[line], line, currentPattern, currentEventPositions, currentRecievedEvents);
        }

        _stopWatch.Stop();
        TimeSpan ts = _stopWatch.Elapsed;
        string elapsedTime = String.Format("{0:00}:{1:00}", ts.Seconds, ts.Milliseconds / 10);
        Debug.Log(elapsedTime); 
        var contract = new MathPatternCalcContract()
        {
            calcDuration = (float)ts.TotalSeconds
        };
        // The completion event carries the compute time in seconds, and ComputeComplete handles
        // it.
        GameEvents.Dispatch(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, contract, false);
    }
    /// <summary>
    /// Replaces one cached candidate with a newly drawn cast for the same line bet.
    /// </summary>
    void UpdateElementInLine(int line, int index)
    {
        _cacheSlot[line][index] = _editor.GetCacheSlot(1, _slot, line).First();
    }

    /// <summary>
    /// Returns the reel field of the next spin for the line bet, and moves to the next pattern when
    /// the current sequence is used up.
    /// </summary>
    public int[] GetCurrentSpin(int line)
    {
        // A line bet without spins falls back to the first of 1, 3, 5, 7, 9 that has them; if none
        // has spins, the dictionary lookup below throws.
        if (!_currentPatternGeneratedSpins.ContainsKey(line))
        {
            var lines = new int[] {1, 3, 5, 7, 9};
            for (int i = 0; i < lines.Length; i++)
            {
                if (_currentPatternGeneratedSpins.ContainsKey(lines[i]))
                {
                    line = lines[i];
                    break;
                }
            }
        }

        // The sequence is used up, so play moves to the next pattern, which is the same one
        // NextPattern chose when LoadLines computed it ahead.
        if (currentPatternSpinIndex >= _currentPatternGeneratedSpins[line].Count())
        {
            int patternInd = Array.IndexOf(Patterns, currentPattern);
            patternInd++;

            if (patternInd >= Patterns.Length)
            {
                patternInd = 0;

                // After the last pattern of a beginner or payer set, play moves on to the looser
                // set. Setting the type swaps Patterns, so index 0 below is the looser set's first
                // pattern, while a looser set starts over at its own first pattern.
                if (CurrentConfigType == ConfigType.BEGINNER || _currentConfigType == ConfigType.PAYER)
                {
                    CurrentConfigType = ConfigType.LOOSER;
                    
                }
            }
            currentPattern = Patterns[patternInd];
            // The new pattern starts with no received events and takes the positions that were
            // drawn for it ahead.
            currentRecievedEvents.Clear();
            currentEventPositions = _nextEventPositions;

            // Makes the ahead sequences current, then computes the pattern after the new one.
            _currentPatternGeneratedSpins = _nextPatternGeneratedSpins;
            _nextPatternGeneratedSpins = new System.Collections.Generic.Dictionary<int, SlotComputeEditor.SlotCast[]>();
            currentPatternSpinIndex = 0;
            LoadLines();
        }

        CurrentSlotCast = _currentPatternGeneratedSpins[line][currentPatternSpinIndex];
        Debug.Log("currentConfigType:: " + _currentConfigType + "  currentPatternSpinIndex:: " + currentPatternSpinIndex);
        // A cast that MathLogic matched to an event carries that event's index. Recording the
        // index keeps a recompute of this pattern from placing the event again, and StepSpin saves
        // the list.
        if (CurrentSlotCast.eventIndex != -1)
        {
            currentRecievedEvents.Add(CurrentSlotCast.eventIndex);
        }

        return CurrentSlotCast.field;
    }

    /// <summary>
    /// Fraction of the current set's spins already played, or 0 when the set is empty or the type
    /// is not the current one. For example, SpinAmounts 100, 200 and 100, with the second pattern
    /// current at spin 50, give (100 + 50) / 400 = 0.375.
    /// </summary>
    public static float GetNormalizedSpinPosition(ConfigType type)
    {
        if (Patterns == null || Patterns.Length == 0 || type != _currentConfigType)
        {
            return 0;
        }
        var spinsBefore = 0;
        var total = 0;
        for (int i = 0; i < Patterns.Length; i++)
        {
            var pattern = Patterns[i];
            if (i < Array.IndexOf(Patterns, currentPattern))
            {
                spinsBefore += pattern.SpinAmount;
            }
            total += pattern.SpinAmount;
        }

        spinsBefore += currentPatternSpinIndex;
        return spinsBefore / (1f * total);
    }

    /// <summary>
    /// Switches to the payer set, starts its first pattern at spin 0 with new event positions, and
    /// saves that state.
    /// </summary>
    public static void TurnOnPayer()
    {
        CurrentConfigType = ConfigType.PAYER;
        // The slot is loaded anew after a purchase (GameCore.ReloadCurrentSlot), which computes the spins.
        currentPattern = Patterns[0];
        currentEventPositions = CalcEventsPotisions(currentPattern);
        StorageManager.PatternData data = new StorageManager.PatternData();
        data.patternIndex = 0;
        data.spinIndex = 0;
        data.configType = _currentConfigType;
        StorageManager.SavePatternData(data);
        currentPatternSpinIndex = 0;
    }

    /// <summary>
    /// Advances to the next spin and saves the pattern index, spin index, config type and both
    /// event lists, so play resumes here after a restart.
    /// </summary>
    public void StepSpin()
    {
        currentPatternSpinIndex++;
        GameCore.Instance.User.CurrentSpin++;
        StorageManager.PatternData data = new StorageManager.PatternData();
        data.patternIndex = Array.IndexOf(Patterns, currentPattern);
        data.spinIndex = currentPatternSpinIndex;
        data.configType = _currentConfigType;
        data.recievedEvents = currentRecievedEvents;
        data.eventsPositions = currentEventPositions;
        StorageManager.SavePatternData(data);
    }

    /// <summary>
    /// Restores the saved position and raises OnLoadConfig. It falls back to the beginner set when
    /// no type was saved, and to pattern 0 when the saved index is out of range.
    /// </summary>
    public static void CalculatePatterns()
    {
        // This only guards against an empty config; the setter below replaces Patterns with the
        // saved type's set.
        Patterns = ConfigPatternsData.beginnerPatterns;

        if (Patterns == null || Patterns.Length == 0)
        {
            Debug.LogError("Loaded empty math config!");
            return;
        }

        var patternData = StorageManager.LoadPatternData();
        // Setting the type also loads that type's set into Patterns, so the saved index is checked
        // against that set.
        CurrentConfigType = patternData.configType == ConfigType.NONE ? ConfigType.BEGINNER : patternData.configType;
        if (patternData.patternIndex >= Patterns.Length || patternData.patternIndex < 0)
        {
            patternData.patternIndex = 0;
        }
        currentPattern = Patterns[patternData.patternIndex];
        // The saved lists replace the new empty ones that the setter created.
        currentRecievedEvents = patternData.recievedEvents;
        currentEventPositions = patternData.eventsPositions;
        // Event positions are drawn only when none were saved or the saved ones do not fit the
        // pattern (a new config), so they stay fixed across restarts.
        if (currentEventPositions.Count != (currentPattern.Events?.Length ?? 0) || currentEventPositions.Any(p => p >= currentPattern.SpinAmount))
        {
            currentEventPositions = CalcEventsPotisions(currentPattern);
        }
        currentPatternSpinIndex = patternData.spinIndex;
        OnLoadConfig?.Invoke();
    }

    /// <summary>
    /// Jumps to the given type, pattern and spin, draws new event positions and saves the state. An
    /// out-of-range pattern index is clamped, so 7 in a set of 5 becomes 4.
    /// </summary>
    public static void SetCurrentPatternData(StorageManager.PatternData data)
    {
        CurrentConfigType = data.configType;
        data.patternIndex = Mathf.Clamp(data.patternIndex, 0, Patterns.Length - 1);
        currentPattern = Patterns[data.patternIndex];
        currentRecievedEvents.Clear();
        currentEventPositions = CalcEventsPotisions(currentPattern);
        currentPatternSpinIndex = data.spinIndex;
        StorageManager.SavePatternData(data);
        // The slot in play computes the new pattern's spins; they become current on completion.
        _currentPatternGeneratedSpins.Clear();
        _active?.LoadLines();
    }

    /// <summary>
    /// The pattern after the current one: the next of the set, or after the last the first of the
    /// set GetCurrentSpin wraps to.
    /// </summary>
    static MathSlotPattern NextPattern()
    {
        int index = CurrentPatternIndex + 1;
        if (index < Patterns.Length)
        {
            return Patterns[index];
        }
        bool toLooser = _currentConfigType == ConfigType.BEGINNER || _currentConfigType == ConfigType.PAYER;
        // Reads the looser set directly from the config, because Patterns still holds the current
        // set.
        return toLooser ? ConfigPatternsData.GetConfigByType(ConfigType.LOOSER)[0] : Patterns[0];
    }


    /// <summary>
    /// With no current spins the current pattern is computed; otherwise the pattern after it, with
    /// its own event positions, so a pattern change finds its spins ready.
    /// </summary>
    public void LoadLines()
    {
        // If current spins exist, the current pattern is ready, so the compute runs one pattern
        // ahead.
        bool ahead = _currentPatternGeneratedSpins.Count > 0;
        var pattern = ahead ? NextPattern() : currentPattern;
        // Positions for the ahead pattern are kept in _nextEventPositions for GetCurrentSpin to
        // adopt later.
        var positions = ahead ? _nextEventPositions = CalcEventsPotisions(pattern) : currentEventPositions;
        // The ahead pattern has received no events yet, while the current pattern passes its own
        // list so that played events are skipped.
        var recieved = ahead ? new List<int>() : currentRecievedEvents;
        _stopWatch.Restart();
        // Each call starts its own thread. The lambda captures the pattern and lists chosen above,
        // so reassigning the statics later does not change what it computes.
        _mathThread = new Thread(() => Compute(pattern, positions, recieved));
        _mathThread.Start();
    }

    /// <summary>
    /// Places each event of the pattern on a distinct spin index drawn from 0 to SpinAmount-1
    /// without repeats, for the given pattern.
    /// </summary>
    static List<int> CalcEventsPotisions(MathSlotPattern currentPattern)
    {
        var currentEventPositions = new System.Collections.Generic.List<int>();
        if (currentPattern.Events != null && currentPattern.Events.Length > 0)
        {
            // Pool of free spin indexes; each draw removes its pick, so no two events share a
            // spin. For example, with 5 spins and 2 events, drawing slot 3 of [0,1,2,3,4] takes 3,
            // and then slot 3 of [0,1,2,4] takes 4. A pattern needs no more events than spins for
            // every draw to find a free index.
            var spinIndexes = new System.Collections.Generic.List<int>();
            for (int i = 0; i < currentPattern.SpinAmount; i++)
            {
                spinIndexes.Add(i);
            }

            for (int i = 0; i < currentPattern.Events.Length; i++)
            {
                var eventSpinIndex = UnityEngine.Random.Range(0, spinIndexes.Count);
                currentEventPositions.Add(spinIndexes[eventSpinIndex]);
                spinIndexes.RemoveAt(eventSpinIndex);
            }
        }

        string posList = string.Empty;
        currentEventPositions.ForEach(position => posList += " " + position);
        Debug.Log("Events amount: " + (currentPattern.Events?.Length ?? 0));
        Debug.Log("Event positions: " + posList);
        return currentEventPositions;
    }

    //Генерация страйка выигрышных спинов
    #region LogicMath

    public static void MathLogic(SlotComputeEditor.SlotCast[] data, int lineBet, MathSlotPattern currentPattern, List<int> currentEventPositions, List<int> currentRecievedEvents)
    {
        // Ordinary wins grouped by coin value, each with the indexes of its casts; the value 0
        // holds the zero-win casts.
        var winStatistics = new SortedList<int, List<int>>();
        List<int> bigWinSpins = new List<int>();
        List<int> bonusGameSpins = new List<int>();
        List<int> freeSpinSpins = new List<int>();

        int sum = 0;
        int spinAmount = currentPattern.SpinAmount;
        float conversion = currentPattern.Conversion / 100f;
        float variance = currentPattern.Variance * lineBet;

        for (int i = 0; i < data.Length; i++)
        {
            var slotCase = data[i];
            var winValue = slotCase.coinsWin;
            // Wins of 50 and above never count as ordinary wins; only those up to 200 that start no
            // bonus game are big-win candidates.
            if (50 <= winValue)
            {
                if (winValue <= 200 && ScatterType.BonusGame != slotCase.scatterData.scatterType)
                {
                    bigWinSpins.Add(i);
                }
                continue;
            }
            else if (variance < (winValue))
            {
                continue;
            }

            var scatterData = slotCase.scatterData;

            if (ScatterType.BonusGame == scatterData.scatterType)
            {
                bonusGameSpins.Add(i);
                continue;
            }

            if (ScatterType.FreeSpin == scatterData.scatterType &&
                scatterData.count >= 3)
            {
                freeSpinSpins.Add(i);
                continue;
            }

            if (!winStatistics.ContainsKey(winValue))
            {
                winStatistics[winValue] = new List<int>();
            }

            winStatistics[winValue].Add(i);
            // The sum of all ordinary wins, which is used below to scale how many casts of each
            // value are picked.
            sum += winValue;
        }

        winStatistics.OrderBy(key => key.Key);

        // Goal for the sequence's ordinary wins; for example, SpinAmount 200, Conversion 50 and
        // line bet 3 give 300.
        int resultSpinSum = (int)Mathf.Round(spinAmount * conversion * lineBet);
        int totalWins = 0;
        foreach (var key in winStatistics.Keys)
        {
            totalWins += winStatistics[key].Count();
        }

        var events = currentPattern.Events;
        int winningSpinCount = 0;
        var lineSetup = new int[spinAmount];
        var setupDataMatches = new List<SlotComputeEditor.SlotCast>();

        try
        {
            if (events != null)
            {
                foreach (var e in events)
                {
                    int index = -1;
                    int eventIndex = Array.IndexOf(events, e);
                    // Events already played in this pattern are not placed again.
                    if (currentRecievedEvents.Contains(eventIndex))
                    {
                        continue;
                    }
                    switch (e.Type)
                    {
                        case MathSlotEventType.BIGWIN:
                            index = GetNearestBigWin(bigWinSpins, e.Amount, data);
                            break;
                        // Bonus-game and free-spin casts have their win overwritten with the
                        // event's amount, so the event pays what the pattern specifies.
                        case MathSlotEventType.BONUSGAME:
                            index = GetRandomIndexFromList(bonusGameSpins);
                            if (index != -1)
                            {
                                data[index].scatterData.winAmount = e.Amount;
                                data[index].coinsWin = e.Amount;
                            }

                            break;
                        case MathSlotEventType.FREESPIN:
                            index = GetRandomIndexFromList(freeSpinSpins);
                            if (index != -1)
                            {
                                data[index].scatterData.winAmount = e.Amount;
                                data[index].coinsWin = e.Amount;
                            }

                            break;
                    }

                    if (index != -1)
                    {
                        var slotCastMatch = data[index];
                        // slotCastMatch refers to the same object as data[index], so the tags are
                        // set on the cast itself; eventPosition is where the event goes in the
                        // sequence.
                        slotCastMatch.eventIndex = eventIndex;
                        slotCastMatch.eventPosition =  currentEventPositions[eventIndex];
                        setupDataMatches.Add(slotCastMatch);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        int winningSpinSum = 0;
        for (int i = 0; i < winningSpinCount; i++)
        {
            winningSpinSum += data[lineSetup[i]].coinsWin;
        }

        float winMultiplier = (float)resultSpinSum / sum; // Множитель минимального выигрыша для вычисления выигрышных спинов.
        int addedRandomSpins = 0;
        bool needBreak = false;
        // Works from the highest value down, and each value's count is scaled by winMultiplier.
        // For example, a goal of 300 over a pool summing to 600 gives 0.5, so 6 casts of 20 become
        // 3.
        foreach (var winStat in winStatistics.Keys.Reverse())
        {
            var winCount = (int)Math.Round(winStatistics[winStat].Count() * winMultiplier);
            winCount = winCount == 0 ? 1 : winCount; //если значения округлились до нуля, то берем 1 заранее обработанную слот выдачу с таким выигрышем.
            // Zero-win casts are kept for the fill at the end.
            if (winStat == 0)
            {
                continue;
            }

            for (int j = 0; j < winCount; j++)
            {
                int index = GetRandomIndexFromList(winStatistics[winStat]);
                if (index == -1)
                {
                    continue;
                }
                winningSpinSum += data[index].coinsWin;

                // A pick that would overshoot the goal is taken back out of the sum and ends this
                // value, and the cast stays out of its pool.
                if (winningSpinSum > resultSpinSum)
                {
                    winningSpinSum -= data[index].coinsWin;
                    break; //с этим выигрышем закончили
                }

                try
                {
                    // Выходим, если закончили.
                    if (winningSpinCount >= lineSetup.Length)
                    {
                        needBreak = true;
                        break;
                    }

                    lineSetup[winningSpinCount] = index;
                    winningSpinCount++;
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }

            if (needBreak)
            {
                break;
            }
        }

        try
        {
            //  Также нужно находить минимальный выигрыш из statistic, использовать его для добивки
            int winningSpinDiff = resultSpinSum - winningSpinSum;
            // The smallest ordinary win still in the pools, or 10000 when none is left, in which
            // case the pools are logged.
            int minWin = GetMinWin(winStatistics);
            int addRandomSpinLimit = 10; //ограничитель добавлений спинов случайными значениями
            if (minWin == 10000)
            {
                string winStatisticsData = string.Empty;
                foreach (var i in winStatistics.Keys)
                {
                    winStatisticsData +=
                        $"{i}÷{winStatistics[i].Count}÷{winStatistics[i].Count.ToString("0.00")}%|";
                }
                Debug.Log("MinWin. winStatistics.: " + winStatisticsData);
            }

            // Fills the remaining gap with the smallest win, at most 10 times, finding the
            // smallest win again after each pick because picks empty the pools. For example, a gap
            // of 14 with 5 as the smallest win adds two casts of 5 and leaves 4.
            while (winningSpinDiff >= minWin && addRandomSpinLimit > 0)
            {
                int index = GetRandomIndexFromList(winStatistics[minWin]);
                winningSpinSum += data[index].coinsWin;
                lineSetup[winningSpinCount] = index;
                winningSpinCount++;
                addedRandomSpins++;
                winningSpinDiff = resultSpinSum - winningSpinSum;
                minWin = GetMinWin(winStatistics);
                addRandomSpinLimit--;
            }
        }
        catch (Exception ex)
        {
            // A failure here, such as a full sequence, is logged, and the fill below still runs.
            Debug.LogWarning(ex.Message);
        }

        // The remaining spins are zero-win casts, which Compute drew enough of before calling this
        // method.
        for (; winningSpinCount < spinAmount; winningSpinCount++)
        {
            lineSetup[winningSpinCount] = GetRandomIndexFromList(winStatistics[0]);
        }

        var randomSlotCases = new List<SlotComputeEditor.SlotCast>();
        for (int i = 0; i < spinAmount; i++)
        {
            var slotCast = data[lineSetup[i]];
            randomSlotCases.Add(slotCast);
        }

        var result = new SlotComputeEditor.SlotCast[spinAmount];

        // Events are not in lineSetup, so each placed event takes the place of one zero-win cast
        // and the total stays at SpinAmount.
        for (int i = 0; i < setupDataMatches.Count; i++)
        {
            result[setupDataMatches[i].eventPosition] = setupDataMatches[i];
            var setupDataMatch = randomSlotCases.FirstOrDefault(sc => sc.coinsWin == 0);
            if (setupDataMatch != null)
                randomSlotCases.Remove(setupDataMatch);

        }
        
        // Each open slot takes a random remaining cast, which spreads the wins among the zero-win
        // spins.
        for (int i = 0; i < spinAmount; i++)
        {
            if (result[i] != null) continue;

            result[i] = GetRandomSlotCastFromList(randomSlotCases);
        }
        // Written from the worker thread, one line bet per call.
        _nextPatternGeneratedSpins[lineBet] = result;
    }

    /// <summary>
    /// Takes the big-win candidate whose win is closest to the amount out of the list and returns its
    /// index, or -1 when there are none.
    /// </summary>
    static int GetNearestBigWin(List<int> bigWinSpins, int amount, SlotComputeEditor.SlotCast[] data)
    {
        var bigWinInd = -1;
        if (bigWinSpins.Count > 0)
        {
            var winValues = new List<int>();
            // Distance of each candidate's win from the amount; for example, amount 150 with wins
            // 60, 140 and 190 gives 90, 10 and 40, so the 140 cast is picked.
            bigWinSpins.ForEach(winIndex => winValues.Add(Mathf.Abs(data[winIndex].coinsWin - amount)));
            bigWinInd = bigWinSpins[winValues.IndexOf(winValues.Min())];
            bigWinSpins.Remove(bigWinInd);
            Debug.Log("GetNearestBigWin index: " + data[bigWinInd].coinsWin);
        }
        return bigWinInd;
    }

    /// <summary>
    /// Smallest positive win value that still has casts, or 10000 when none does.
    /// </summary>
    static int GetMinWin(SortedList<int, List<int>> winStatistics)
    {
        int minWin = 10000;
        var winValues = winStatistics.Where(pair => (pair.Key > 0) && (pair.Value.Count > 0));
        if (winValues != null && winValues.Count() > 0)
        {
            minWin = winValues.Min(pair => pair.Key);
        }
        else
        {
            Debug.LogWarning("No wins > 0 left");
        }

        return minWin;
    }

    /// <summary>
    /// Takes a random entry out of the list and returns it, or returns -1 for a null or empty list;
    /// removing the entry keeps later draws from repeating it.
    /// </summary>
    static int GetRandomIndexFromList(List<int> list)
    {
        if (list == null || list.Count == 0)
        {
            return -1;
        }
        int index = _random.Next(0, list.Count);
        int result = list[index];
        list.RemoveAt(index);
        return result;
    }

    /// <summary>
    /// Same draw for casts; the list must not be empty.
    /// </summary>
    static SlotComputeEditor.SlotCast GetRandomSlotCastFromList(List<SlotComputeEditor.SlotCast> list)
    {
        int index = _random.Next(0, list.Count);
        var result = list[index];
        list.RemoveAt(index);
        return result;
    }

    /// <summary>
    /// Picks a zero-win or a winning cast by a correction value. Above 1 it always takes a zero-win
    /// cast, below -1 always a winning one, and otherwise it picks at random, weighted by the sizes
    /// of the two lists.
    /// </summary>
    private static SlotComputeEditor.SlotCast GetSlotCastByCorrection(float correction, List<SlotComputeEditor.SlotCast> valueList, List<SlotComputeEditor.SlotCast> zeroList)
    {
        List<SlotComputeEditor.SlotCast> correctedList; // Список, уже скорректированный по закону.
        float correctionThreshold = 1f; // Предел, при котором главный закон подействует на 100%
        if (correction > correctionThreshold)
        {
            correctedList = zeroList; // Возвращаем рандомный Zero
        }
        else if (correction < -correctionThreshold)
        {
            correctedList = valueList; // Возвращаем рандомный Non-Zero
        }
        else
        {
            // For example, 30 winning and 60 zero casts give 0.5, so each list is chosen about
            // half the time. When there are at least as many winning casts as zero ones, the
            // winning list is always chosen, and an empty zero list gives an even chance.
            float normalDistribution = zeroList.Count <= 0 ? 0.5f : (float)valueList.Count / zeroList.Count; // вычисляем в случайной величине шансы выпадения Zero / non-zero
            correctedList = _random.NextDouble() > normalDistribution ? zeroList : valueList;   // Возвращаем рандомно из обоих списков.
        }

        // Если наш список так выбранный пуст.
        if (correctedList.Count == 0)
        {
            // An empty choice falls back to the other list.
            correctedList = correctedList != valueList ? valueList : zeroList;
        }
        return GetRandomSlotCastFromList(correctedList);
    }
    #endregion LogicMath
}
