// Runs the game through the host's own code (example/), in a fresh data folder for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    // The first cut on Title; the cut of 1_1's rod under Ball_A, which then falls onto Ball_B.
    protected const string CutStartPart = "swipe 5 6 5 -6", CutRod = "swipe -3 14 -3 6";

    protected readonly List<string> Log = new List<string>();
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Game.Output = Log.Add;
        Game.Boot(Data);
    }

    // Sets these prefs, closes the game as the player does (quitting writes the prefs), then starts it again from the Title scene.
    protected void Restart(params (string key, object value)[] prefs)
    {
        foreach (var (key, value) in prefs)
        {
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else PlayerPrefs.SetString(key, (string)value);
        }
        Application.Quit();
        Log.Clear();
        Game.Boot(Data);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) Assert.True(Game.Run(line), line);
    }

    protected static GameObject Obj(string name) { return Game.Find(name); }
    protected static T Get<T>(string name) where T : class { return Game.Find<T>(name); }
    protected static string Text(string name) { return Get<UnityEngine.UI.Text>(name).text; }
    protected static UserStageManager Usm { get { return UserStageManager.Instance; } }
    protected bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

    // Runs frames until the condition holds (at most the given seconds); returns whether it did.
    protected static bool Until(Func<bool> done, float seconds = 5)
    {
        for (float t = 0; t < seconds; t += Game.Dt) { if (done()) return true; Game.Frame(); }
        return done();
    }

    public void Dispose()
    {
        Game.Output = Console.WriteLine;
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}

public abstract class PlayTest : GameTest
{
    // Title: the first cut, then about 3 s to the first level (or Home when 1_1 is cleared).
    protected void Start() { Run(CutStartPart, "wait 4"); }

    protected void Clear() { Run(CutRod, "wait 6"); Assert.Equal("Cleared", Game.Scene); }

    protected static SpriteSlicer2DDemoManager Demo { get { return SpriteSlicer2DDemoManager.Instance; } }
    protected static int Count(string prefix) { return Game.All().Count(go => go.name.StartsWith(prefix)); }
}
