using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game on a new device (its own data folder) and plays it through the host's commands.</summary>
public static class Play
{
    static StringWriter log;

    public static string Data { get; private set; }

    /// <summary>New device, optional files put in its data folder first, the scene loaded and the menu in.</summary>
    public static void Start(Action<string> prepare = null)
    {
        Data = Path.Combine(Path.GetTempPath(), "cut-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        if (prepare != null) prepare(Data);
        log = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(log));
        Host.Exceptions.Clear();
        Input.SetMouse(Vector3.zero, false);
        Game.Start(Data);
        Host.Wait(3);
    }

    /// <summary>A device whose saved prefs are these JSON members: for Start.</summary>
    public static Action<string> Prefs(string json) => d => File.WriteAllText(Path.Combine(d, "prefs.json"), "{" + json + "}");

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    /// <summary>Everything printed since the start (or the last Clear).</summary>
    public static string Log => log.ToString();

    /// <summary>How many printed lines contain the text.</summary>
    public static int Count(string text) => Log.Split('\n').Count(l => l.Contains(text));

    public static void NoErrors() => Assert.Empty(Host.Exceptions);

    public static void ClearLog() { log.GetStringBuilder().Clear(); }

    public static GameObject Find(string name) => Commands.Find(name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Active(string name) => Find(name).activeInHierarchy;

    /// <summary>Opens a level from its menu button and runs until the game screen is in.</summary>
    public static void OpenLevel(GameMode mode, int level)
    {
        MenuController.Instance.levelButtonManager.buttons[(int)mode][level - 1].Select();
        Host.Wait(1);
    }
}
