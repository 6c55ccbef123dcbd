// Test helpers: a fresh world with the example's scenes, and frames run through the example's runner.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>A fresh world with the scene loaded; the log is collected.</summary>
    public static List<string> Load(string scene)
    {
        var log = new List<string>();
        Scenes.Setup();
        Engine.Log = log.Add;
        Engine.LoadScene(scene);
        return log;
    }

    /// <summary>Runs input-file steps, e.g. Run("30 right", "10 right Fire1").</summary>
    public static void Run(params string[] steps)
    {
        Program.Run(Program.ReadInput(steps), 0, s => { });
    }

    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
}
