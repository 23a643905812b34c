using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game and reads commands from a script file (the first argument) or standard input,
/// one a line. Options: --data DIR (where prefs, cloud save and remote config live; default ./save).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string script = null, data = "save";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else script = args[i];
        }
        Game.Start(data);
        TextReader input = script == null ? Console.In : new StringReader(File.ReadAllText(script));
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        PlayerPrefs.Save();
    }
}
