using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MathTests
{
    MathLogicController _math;
    Slot _slot;
    int _computes, _expected;

    /// <summary>
    /// Enters a machine as LoadGame and the slot controller do (CalculatePatterns, SetUpSlot) and
    /// waits for the spins of the pattern in play and of the one after it.
    /// </summary>
    void EnterSlot(Action<Slot> kit = null)
    {
        if (_math == null) GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, d => _computes++);
        else
        {
            // The last machine is closed as the slot controller closes it.
            WaitComputes(_expected);
            _math.DisposeThread();
        }
        MathLogicController.CalculatePatterns();
        _slot = new GameObject("Slot").AddComponent<Slot>();
        kit?.Invoke(_slot);
        _math = new MathLogicController();
        _math.SetUpSlot(_slot);
        WaitComputes(_expected = _computes + 2);
    }

    /// <summary>Runs frames, the worker thread working in real time, until that many computes are reported.</summary>
    void WaitComputes(int count)
    {
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return _computes >= count; }, 300f), "no compute");
    }

    static SlotComputeEditor.SlotCast[] Spins(int line) => MathLogicController._currentPatternGeneratedSpins[line];

    /// <summary>One spin as the slot controller plays it: the pattern's field on the kit, then StepSpin. Returns the kit's pay.</summary>
    int Spin(int line)
    {
        if (MathLogicController.currentPatternSpinIndex >= Spins(line).Length) WaitComputes(_expected++);
        _slot.refs.lines.linesPlayed = line;
        Assert.True(_slot.spin(_math.GetCurrentSpin(line), true));
        Assert.True(Engine.RunUntil(() => _slot.state == SlotState.ready, 5f));
        _math.StepSpin();
        return _slot.refs.wins.totalWon;
    }

    /// <summary>
    /// Every event of the buffered pattern but the received ones sits on its drawn spin, the same one
    /// on each line bet (a line bet whose casts had no candidate for it goes without). Returns the spins.
    /// </summary>
    static int[] EventsOnTheirSpins(MathSlotPattern pattern, int received = -1)
    {
        var positions = new int[pattern.Events?.Length ?? 0];
        for (int e = 0; e < positions.Length; e++)
        {
            positions[e] = -1;
            foreach (int line in new[] { 1, 3, 5, 7, 9 })
            {
                var spins = Spins(line);
                Assert.True(spins.Count(s => s.eventIndex == e) <= 1);
                for (int i = 0; i < spins.Length; i++)
                {
                    if (spins[i].eventIndex != e) continue;
                    positions[e] = positions[e] == -1 ? i : positions[e];
                    Assert.Equal(positions[e], i);
                    Assert.Equal(i, spins[i].eventPosition);
                    if (pattern.Events[e].Type == MathSlotEventType.BIGWIN) Assert.InRange(spins[i].coinsWin, 50, 200);
                    else Assert.Equal(pattern.Events[e].Amount, spins[i].coinsWin);
                }
            }
            Assert.Equal(e == received, positions[e] == -1);
        }
        return positions;
    }

    [Fact]
    public void Spins_follow_the_current_pattern_on_every_line_bet()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        int mainThread = Environment.CurrentManagedThreadId, deliveredOn = 0;
        GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, d => deliveredOn = Environment.CurrentManagedThreadId);
        EnterSlot();
        Assert.Equal(mainThread, deliveredOn);
        var pattern = MathLogicController.currentPattern;
        foreach (int line in new[] { 1, 3, 5, 7, 9 })
        {
            var spins = Spins(line);
            Assert.Equal(pattern.SpinAmount, spins.Length);
            Assert.All(spins.Where(s => s.eventIndex == -1), s => Assert.Equal(_slot.refs.compute.computeWins(s.field, line, 1).totalWon, s.coinsWin));
            float target = pattern.SpinAmount * pattern.Conversion / 100f * line;
            Assert.InRange(spins.Where(s => s.eventIndex == -1).Sum(s => s.coinsWin), target * 0.75f, target + 0.5f);
        }
        EventsOnTheirSpins(pattern);
        // A line bet with no spins of its own falls back to the first one that has them.
        Assert.Same(Spins(1)[0].field, _math.GetCurrentSpin(2));
        // The kit pays each field as its cast said, through the whole pattern.
        var casts = Spins(5);
        for (int i = 0; i < casts.Length; i++)
        {
            int paid = Spin(5);
            if (casts[i].eventIndex == -1 || pattern.Events[casts[i].eventIndex].Type == MathSlotEventType.BIGWIN) Assert.Equal(casts[i].coinsWin, paid);
        }
        Isolated.NoErrors();
    }

    [Fact]
    public void Progress_moves_through_the_patterns_and_is_kept()
    {
        Isolated.DataFolder();
        Isolated.Run(GetType(), nameof(PlayBeginnerSetThenPay));
        Isolated.Run(GetType(), nameof(ResumeAndPlayPayerSet));
    }

    public void PlayBeginnerSetThenPay()
    {
        Isolated.Boot();
        EnterSlot();
        Assert.Equal(ConfigType.BEGINNER, MathLogicController.CurrentConfigType);
        foreach (var pattern in MathLogicController.Patterns)
        {
            // From its first spin a pattern is served the spins computed ahead for it, with its events.
            Spin(1);
            Assert.Same(pattern, MathLogicController.currentPattern);
            Assert.Equal(pattern.SpinAmount, Spins(1).Length);
            EventsOnTheirSpins(pattern);
            for (int i = 1; i < pattern.SpinAmount; i++) Spin(1);
        }
        Spin(1);
        Assert.Equal(ConfigType.LOOSER, MathLogicController.CurrentConfigType);
        Assert.Equal(0, MathLogicController.CurrentPatternIndex);
        Assert.Equal(121, GameCore.Instance.User.CurrentSpin);

        MathLogicController.TurnOnPayer();
        Assert.Equal(ConfigType.PAYER, MathLogicController.CurrentConfigType);
        Assert.Equal(0, MathLogicController.CurrentPatternIndex);
        // After a purchase the slot is loaded anew; play on until the first event is received.
        EnterSlot();
        EventsOnTheirSpins(MathLogicController.currentPattern);
        while (StorageManager.LoadPatternData().recievedEvents.Count == 0) Spin(9);
        Assert.Equal(0, MathLogicController.CurrentPatternIndex);
        Isolated.NoErrors();
    }

    public void ResumeAndPlayPayerSet()
    {
        Isolated.Boot();
        var saved = StorageManager.LoadPatternData();
        EnterSlot();
        Assert.Equal(ConfigType.PAYER, MathLogicController.CurrentConfigType);
        Assert.Equal(0, MathLogicController.CurrentPatternIndex);
        Assert.Equal(saved.spinIndex, MathLogicController.currentPatternSpinIndex);
        // The received event is not scheduled again; the other one keeps its saved spin.
        int received = saved.recievedEvents[0];
        Assert.Equal(saved.eventsPositions[1 - received], EventsOnTheirSpins(MathLogicController.currentPattern, received)[1 - received]);
        int left = MathLogicController.Patterns.Sum(p => p.SpinAmount) - saved.spinIndex;
        for (int i = 0; i <= left; i++) Spin(1);
        Assert.Equal(ConfigType.LOOSER, MathLogicController.CurrentConfigType);
        Isolated.NoErrors();
    }

    [Fact]
    public void The_math_config_is_downloaded_kept_and_missed()
    {
        Isolated.DataFolder();
        var bundled = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Json/mathConfig.json"));
        var served = bundled.Replace("{\"s\":30,\"c\":95", "{\"s\":33,\"c\":95");
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
        try
        {
            // No server: the bundled config; then the served one, kept for a start with no server.
            Isolated.Run(GetType(), nameof(BootsWithBeginnerSpins30));
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                new Thread(() =>
                {
                    var body = Encoding.UTF8.GetBytes(served);
                    try { while (true) using (var answer = server.GetContext().Response) answer.OutputStream.Write(body, 0, body.Length); }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                Isolated.Run(GetType(), nameof(BootsWithBeginnerSpins33));
            }
            Isolated.Run(GetType(), nameof(BootsWithBeginnerSpins33));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
        }
    }

    public void BootsWithBeginnerSpins30() => BootsWithBeginnerSpins(30);
    public void BootsWithBeginnerSpins33() => BootsWithBeginnerSpins(33);

    void BootsWithBeginnerSpins(int spins)
    {
        Isolated.Boot();
        Assert.Equal(spins, MathLogicController.ConfigPatternsData.beginnerPatterns[0].SpinAmount);
        if (spins == 33) Assert.Contains("\"s\":33", StorageManager.GetLastLoadedMathConfig());
        Isolated.NoErrors();
    }

    [Fact]
    public void The_ordinary_wins_of_a_pattern_add_up_to_its_conversion_also_when_the_first_cast_wins()
    {
        if (Isolated.Redirect()) return;
        // 10 spins at 50 % pay 5 coins: the first cast wins 2, the next 20 win 1, the rest nothing.
        var casts = Enumerable.Range(0, 50).Select(i => new SlotComputeEditor.SlotCast { coinsWin = i == 0 ? 2 : i <= 20 ? 1 : 0 }).ToArray();
        var pattern = new MathSlotPattern { SpinAmount = 10, Conversion = 50, Variance = 10 };
        MathLogicController.MathLogic(casts, 1, pattern, new System.Collections.Generic.List<int>(), new System.Collections.Generic.List<int>());
        Assert.Equal(5, MathLogicController._nextPatternGeneratedSpins[1].Sum(s => s.coinsWin));
    }

    [Fact]
    public void A_new_config_with_a_shorter_pattern_draws_the_saved_event_positions_anew()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        EnterSlot();
        Spin(1);
        // The player spun under a config whose event sat on spin 25; the new config's pattern has 10 spins.
        var saved = StorageManager.LoadPatternData();
        saved.eventsPositions = new System.Collections.Generic.List<int> { 25 };
        StorageManager.SavePatternData(saved);
        MathLogicController.ConfigPatternsData.beginnerPatterns[0].SpinAmount = 10;
        EnterSlot();
        Assert.Equal(10, Spins(1).Length);
        Assert.InRange(EventsOnTheirSpins(MathLogicController.currentPattern)[0], 0, 9);
        Isolated.NoErrors();
    }

    [Fact]
    public void The_pattern_test_screen_draws_the_set_and_moves_the_player()
    {
        if (Isolated.Redirect()) return;
        Player.Start("MathGraph");
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return UnityEngine.Object.FindObjectOfType<MathGraphView>() != null; }, 30f), "the screen did not show");
        var view = UnityEngine.Object.FindObjectOfType<MathGraphView>();
        T Part<T>(string name) => view.transform.Find(name).GetComponent<T>();
        var graph = Part<MathPatternsGraph>("_graph");
        // Beginner: 30, 40 and 50 spins at 95, 90 and 85 % end 13 coins down.
        Assert.Equal(4, graph.graphLine.positionCount);
        Assert.Equal("120", graph.spinsAmountTxt.text);
        Assert.Equal("1013", graph.maxBalanceTxt.text);
        Assert.Equal("987", graph.minBalanceTxt.text);

        Part<Button>("_looserButton").onClick.Invoke();
        Assert.Equal(Color.green, Part<Button>("_looserButton").image.color);
        Assert.Equal("160", graph.spinsAmountTxt.text);
        Part<Slider>("_slider").value = 0.5f;
        Assert.Equal("1", Part<Text>("_patternIndexText").text);
        Assert.Equal("30/50", Part<Text>("_spinText").text);
        Assert.Equal("75", Part<Text>("_convertionText").text);

        Part<Button>("_saveButton").onClick.Invoke();
        Assert.Equal(8.25f, graph.positionIndicator.GetPosition(0).x, 3);
        // The game then plays on from the saved place.
        Isolated.Boot();
        EnterSlot();
        Spin(1);
        Assert.Equal(ConfigType.LOOSER, MathLogicController.CurrentConfigType);
        Assert.Equal(1, MathLogicController.CurrentPatternIndex);
        Assert.Equal(50, Spins(1).Length);
        EventsOnTheirSpins(MathLogicController.currentPattern);
        for (int i = 0; i < 20; i++) Spin(1);
        Assert.Equal(2, MathLogicController.CurrentPatternIndex);
        Isolated.NoErrors();
    }

    [Fact]
    public void Another_machine_plays_its_own_fields_and_two_big_wins_get_two_casts()
    {
        if (Isolated.Redirect()) return;
        Isolated.Boot();
        var first = MathLogicController.ConfigPatternsData.beginnerPatterns[0];
        first.Events = new[] { new MathSlotEvent { Amount = 100 }, new MathSlotEvent { Amount = 100 } };
        EnterSlot();
        var old = _math;
        // The next machine has no cherries (symbol 0) on its reels.
        EnterSlot(slot => slot.reels = slot.reels.Select(r => r.Select(s => s == 0 ? 1 : s).ToArray()).ToArray());
        old.DisposeThread();
        Assert.All(new[] { 1, 3, 5, 7, 9 }.SelectMany(Spins), s => Assert.DoesNotContain(0, s.field));
        var bigWins = Spins(9).Where(s => s.eventIndex != -1).ToList();
        Assert.Equal(2, bigWins.Count);
        Assert.NotEqual(bigWins[0].eventPosition, bigWins[1].eventPosition);
        EventsOnTheirSpins(first);
        Isolated.NoErrors();
    }
}
