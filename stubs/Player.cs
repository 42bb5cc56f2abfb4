// Stand-in for the host: the Unity player that starts the game. It holds the scene table (scene
// name -> the root scripts of that scene, as the scene files would place them), loads the first
// scene and runs the game loop for the given game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Player
{
    static readonly Dictionary<string, Type[]> sceneRoots = new Dictionary<string, Type[]>
    {
        { "Preloader", new[] { typeof(GameCore), typeof(MathConfigLoader), typeof(Preloader) } },
    };

    public static Type[] SceneRoots(string scene)
    {
        return sceneRoots.TryGetValue(scene, out var roots) ? roots : null;
    }

    /// <summary>Loads the scene; the next frame creates its roots.</summary>
    public static void Start(string scene = "Preloader")
    {
        Engine.SceneTable = SceneRoots;
        Engine.LoadScene(scene);
    }

    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Preloader";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
        Start(scene);
        Engine.Run(seconds);
        Engine.Quit();
    }
}
