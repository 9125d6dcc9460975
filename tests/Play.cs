// Test helper: plays the game through the host (example/) as a player would, with its own save folder.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    /// <summary>A first start: an empty save folder.</summary>
    public static void NewGame()
    {
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", saveDir);
        Restart();
    }

    /// <summary>The app started again on the same save: the process's statics are gone.</summary>
    public static void Restart()
    {
        Engine.Reset();
        typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Program.Start();
    }

    /// <summary>A restart on a copy of an earlier save, as if it had just been left (no time away).</summary>
    public static void RestartOn(string savedPrefs)
    {
        File.Copy(savedPrefs, Path.Combine(saveDir, "prefs.json"), true);
        Engine.Reset();
        SecurePlayerPrefs.SetLong("initTicks", DateTime.UtcNow.Ticks);
        Restart();
    }

    /// <summary>Runs host commands; returns what they printed.</summary>
    public static string Do(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        var log = Engine.Log;
        Console.SetOut(output);
        Engine.Log = output;
        try
        {
            foreach (var line in lines) Program.Execute(line);
        }
        finally
        {
            Console.SetOut(console);
            Engine.Log = log;
        }
        return output.ToString();
    }

    /// <summary>Closes the tutorials on screen, as a player taps them away.</summary>
    public static void CloseTutorials()
    {
        while (TutorialManager.instance.isShow) Do("click Canvas/TutorialManager CloseTutorial");
    }

    public static T Get<T>(string path) where T : Component => Engine.Find(path).GetComponent<T>();

    public static DataManager Data => DataManager.instance;
}
