using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test as a fresh start of the game: the game and the tests are loaded anew, so every
/// static starts clean, and PlayerPrefs live in the test's own folder.
/// </summary>
public static class Isolated
{
    static bool inside;

    /// <summary>Call first in a test: outside it runs the test in a new load and returns true.</summary>
    public static bool Redirect()
    {
        if (inside) return false;
        var method = new StackFrame(1).GetMethod();
        DataFolder();
        Run(method.DeclaringType, method.Name);
        return true;
    }

    /// <summary>A new, empty PlayerPrefs folder for the starts that follow.</summary>
    public static void DataFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "slots-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
    }

    /// <summary>One start of the game: runs the method on a new load of the game and the tests.</summary>
    public static void Run(Type type, string method)
    {
        var context = new Start();
        try
        {
            var tests = context.LoadFromAssemblyPath(type.Assembly.Location);
            tests.GetType(typeof(Isolated).FullName).GetField("inside", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var copy = tests.GetType(type.FullName);
            copy.GetMethod(method).Invoke(Activator.CreateInstance(copy), null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    class Start : AssemblyLoadContext
    {
        public Start() : base("start", true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name == "Game" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Game.dll")) : null;
        }
    }

    /// <summary>Starts the game from the Preloader and runs until the lobby is loaded.</summary>
    public static void Boot()
    {
        Player.Start();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == Globals.CurrentLobby.ToString(), 30f), "the lobby did not load");
    }

    /// <summary>Boots into the lobby and launches the slot through the intro loader.</summary>
    public static void EnterSlot(Scenes scene)
    {
        Boot();
        LoaderView.I.ShowIntroLoader(scene);
        Assert.True(Engine.RunUntil(() => Loaded(scene.ToString()), 60f), "the slot did not open");
    }

    /// <summary>The scene is in and the loader gone, which waits for the math worker (real time).</summary>
    public static bool Loaded(string scene)
    {
        System.Threading.Thread.Sleep(1);
        return Engine.ActiveScene == scene && !LoaderView.I.gameObject.activeSelf;
    }

    /// <summary>Reels of 3 and of 4 in turn, which pay nothing, with the bonus scatter 8 on the top row of the first reels.</summary>
    public static int[] Field(int bonusScatters = 0)
    {
        return Enumerable.Range(0, 15).Select(i => i % 3 == 0 && i / 3 < bonusScatters ? 8 : i / 3 % 2 + 3).ToArray();
    }

    /// <summary>
    /// Makes the pattern's next spin show this field, planned to pay `planned` (coins at bet 1 per
    /// line), and presses Spin.
    /// </summary>
    public static void Spin(int[] field, int planned = 0)
    {
        var cast = MathLogicController._currentPatternGeneratedSpins[9][MathLogicController.currentPatternSpinIndex];
        cast.field = field;
        cast.coinsWin = planned;
        Engine.Call(UnityEngine.Object.FindObjectOfType<SlotCore.BotView>().buttonSpin, "OnMouseUp");
    }

    /// <summary>Presses the device's back key for one frame.</summary>
    public static void PressBack()
    {
        Input.KeysDown.Add(KeyCode.Escape);
        Engine.Frame();
    }

    /// <summary>No script threw while the game ran.</summary>
    public static void NoErrors()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
