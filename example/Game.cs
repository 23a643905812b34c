using System.IO;
using Firebase.Database;
using Firebase.RemoteConfig;
using UnityEngine;

/// <summary>The device's settings and the start of the game, for the example and the tests.</summary>
public static class Game
{
    /// <summary>
    /// Points the stand-ins at this machine (prefs, cloud save and remote config under the data
    /// folder; the app server on loopback) and loads the scene.
    /// </summary>
    public static void Start(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        PlayerPrefs.UseFile(Path.Combine(dataFolder, "prefs.json"));
        FirebaseDatabase.Folder = Path.Combine(dataFolder, "cloud");
        FirebaseRemoteConfig.File = Path.Combine(dataFolder, "remote-config.json");
        NetworkManager.SERVER_URL = AppServer.Start();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.quitRequested = false;
        Host.LoadScene(Scene.Build);
    }
}
