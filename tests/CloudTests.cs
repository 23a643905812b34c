/*
 * Drives the game through the Play harness to check cloud save and restore, and the app-server
 * request made at start-up. Each test restarts the game with Play.Start and may seed prefs or
 * files under the data folder first. It then sends scripted commands with Play.Do and asserts on
 * active panels, UI text, PrefInfo values and the shared Play.Log. Saves land as JSON files under
 * the cloud folder of Play.Data, so a restore test can copy or write that folder before start.
 * AppServer.reply is static and shared, so a test that changes it puts the old value back in a
 * finally block.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

public class CloudTests
{
    /// <summary>
    /// Opens Settings and presses Save, with a one-second wait after each press. With the network
    /// on this leads to sign-in and the cloud saving panel. Offline it leads to the connection
    /// message.
    /// </summary>
    static readonly string[] login = { "press Settings Active", "wait 1", "press Settings Save", "wait 1" };


    /// <summary>
    /// Polls the log up to 100 times, sleeping 50 ms and stepping one host frame each round. It
    /// gives up after about five seconds without failing, so the caller's own asserts decide the
    /// result.
    /// </summary>
    static void Until(string text)
    {
        for (int i = 0; i < 100 && !Play.Log.Contains(text); i++) { Thread.Sleep(50); Host.Frame(); }
    }

    [Fact] // Job 1: offline Save shows the connection message; online it signs in and stores the snapshot
    public void SaveToCloud()
    {
        // Seeds normal level 1 with 3 stars and level 2 with 1 star, plus 7 hints, 2 skips and the
        // fan-page flag. The asserts further down read these same values back from the saved JSON.
        Play.Start(Play.Prefs("\"LevelStar_Normal_1\":3,\"LevelStar_Normal_2\":1,\"TotalHint\":7,\"TotalSkip\":2,\"LikeFanPage\":1"));
        Play.Do("net off");
        Play.Do(login);
        Assert.True(Play.Active("MsgConnectionPanel") && !Play.Active("CloudSavingPanel"));
        // Closes the connection message before turning the network on and logging in again.
        Play.Do("press MessagePanel Close", "wait 1", "net on");
        Play.Do(login);
        Assert.Contains("[Facebook] LogInWithReadPermissions public_profile, email", Play.Log);
        Assert.True(Play.Active("CloudSavingPanel"));
        // The signed-in player name is expected to be the machine's user name.
        Assert.Equal(Environment.UserName, Play.Text("PlayerText"));
        Play.Do("press CloudSavingPanel Save", "wait 1");
        // Assert.Single fails unless exactly one JSON file exists anywhere under the cloud folder.
        string[] files = Directory.GetFiles(Path.Combine(Play.Data, "cloud"), "*.json", SearchOption.AllDirectories);
        JsonElement save = JsonDocument.Parse(File.ReadAllText(Assert.Single(files))).RootElement;
        // Entries follow level order: index 0 is level 1 with 3 stars, and index 1 is level 2 with
        // 1 star.
        JsonElement levels = save.GetProperty("levelDatas_Normal");
        Assert.Equal(2, levels.GetArrayLength());
        Assert.Equal(3, levels[0].GetProperty("totalStar").GetInt32());
        Assert.Equal(1, levels[1].GetProperty("totalStar").GetInt32());
        Assert.Equal((7, 2), (save.GetProperty("totalHint").GetInt32(), save.GetProperty("totalSkip").GetInt32()));
        // isUsingAds is expected to be true although no ad pref was seeded, so the default ad
        // state is what gets saved.
        Assert.True(save.GetProperty("likeFanpage").GetBoolean() && save.GetProperty("isUsingAds").GetBoolean());
        // After closing, the sign-in Save path must bring the saving panel back.
        Play.Do("press CloudSavingPanel Close", "wait 1", "press SignIn Save", "wait 1");
        Assert.True(Play.Active("CloudSavingPanel"));
    }

    [Fact] // Job 2: nothing saved gives the failure message; a save is applied, announced, and shown after reload
    public void RestoreFromCloud()
    {
        // First half is a fresh start with no cloud file. Restore must fail and leave the default
        // counts untouched: 3 hints, 3 skips and 0 normal stars.
        Play.Start();
        Play.Do(login);
        Play.Do("press CloudSavingPanel Restore", "wait 1");
        Assert.Equal("无法获取数据", Play.Text("MsgBody"));
        Assert.Equal((3, 3, 0), (PrefInfo.GetTotalHint(), PrefInfo.GetTotalSkip(), PrefInfo.GetTotalStar(GameMode.normal)));

        string user = Environment.UserName;
        // Second start writes a cloud file named after the machine user, holding one 3-star normal
        // level, 9 hints and 4 skips.
        Play.Start(d =>
        {
            Directory.CreateDirectory(Path.Combine(d, "cloud", "users"));
            File.WriteAllText(Path.Combine(d, "cloud", "users", "local-" + user + ".json"), "{\"id\":\"local-" + user + "\",\"userName\":\"" + user +
                "\",\"levelDatas_Normal\":[{\"level\":1,\"mode\":0,\"totalStar\":3,\"hint\":false,\"didReceiveFreeHint\":false,\"multipleHint\":-1}]," +
                "\"totalHint\":9,\"totalSkip\":4,\"isUsingAds\":true}");
        });
        // The file alone changes nothing at start; medals still read 0 until Restore.
        Assert.Equal("0", Play.Text("TotalMedalText"));
        Play.Do(login);
        Play.Do("press CloudSavingPanel Restore", "wait 1");
        Assert.Equal("恢复成功", Play.Text("MsgHeader"));
        Assert.False(Play.Active("CloudSavingPanel"));
        // Clearing the log makes the LoadLevel check match only the reload caused by closing the
        // success message.
        Play.ClearLog();
        Play.Do("press MessagePanel Close", "wait 3");
        Assert.Contains("[Application] LoadLevel 1", Play.Log);
        Assert.Equal("3", Play.Text("TotalMedalText"));
        Assert.Equal((9, 4), (PrefInfo.GetTotalHint(), PrefInfo.GetTotalSkip()));
    }

    [Fact] // Job 3: the app server gets the app's fields on loopback, its reply is logged, then network time
    public void AppServerCheck()
    {
        Play.Start();
        // Waits until the cross-promotion result line appears, because it shows up only after some
        // frames have run.
        Until("alex:1:cross");
        Assert.StartsWith("http://127.0.0.1:", NetworkManager.SERVER_URL);
        // The request goes to loopback with the app name, platform, language and channel as form
        // fields.
        Assert.Contains("[AppServer] POST /appserver/app/cross appName=cutit&platform=android&language=chinese&channel=offical", Play.Log);
        Assert.Contains("alex 返回数据" + AppServer.reply, Play.Log);
        Assert.Contains("alex:1:cross", Play.Log);
        // Network time is expected to fail here. The log must show the fallback message and
        // today's date from the local clock, in yyyy-MM-dd form and in the short date form.
        Assert.Contains("fell back to the machine clock", Play.Log);
        Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd") + "\n", Play.Log);
        Assert.Contains("alex:网络" + DateTime.Now.ToShortDateString(), Play.Log);
    }

    [Fact] // Rule: a save restored on an empty device gives the same medals, hints, skips and flags
    public void SnapshotRoundTrip()
    {
        Play.Start(Play.Prefs("\"LevelStar_Normal_1\":3,\"LevelStar_Normal_2\":2,\"LevelHint_Normal_2\":1,\"LevelStar_Hardest_1\":1," +
            "\"LevelStar_Challenge_1\":3,\"LevelStar_Halloween_1\":2,\"TotalHint\":8,\"TotalSkip\":5,\"HardestModePhase\":2," +
            "\"LikeFanPage\":1,\"ShareGame\":1,\"InviteGame\":1,\"UsingAd\":0"));
        Play.Do(login);
        Play.Do("press CloudSavingPanel Save", "wait 1");
        string cloud = Path.Combine(Play.Data, "cloud");
        Play.Start(d =>
        {
            foreach (string f in Directory.GetFiles(cloud, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(d, "cloud", Path.GetRelativePath(cloud, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
        });
        Play.Do(login);
        Play.Do("press CloudSavingPanel Restore", "wait 1", "press MessagePanel Close", "wait 3");
        Assert.Equal((3, 2, 1), (PrefInfo.GetTotalStarForLevel(1, GameMode.normal), PrefInfo.GetTotalStarForLevel(2, GameMode.normal), PrefInfo.GetTotalStar(GameMode.hardest)));
        Assert.Equal((3, 2), (PrefInfo.GetTotalStar(GameMode.challenge), PrefInfo.GetTotalStar(GameMode.halloween)));
        Assert.True(PrefInfo.IsHintUsedForThisLevel(2, GameMode.normal) && !PrefInfo.IsHintUsedForThisLevel(1, GameMode.normal));
        Assert.Equal((8, 5, 2), (PrefInfo.GetTotalHint(), PrefInfo.GetTotalSkip(), PrefInfo.GetHardestModePhase()));
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("LikeFanPage", 0), PlayerPrefs.GetInt("ShareGame", 0), PlayerPrefs.GetInt("InviteGame", 0)));
        Assert.False(PrefInfo.IsUsingAd());
    }

    [Fact] // Rule: a reply with a failing resultCode is logged and its ad state is not taken
    public void FailingResultCode()
    {
        // Every later test reads this static reply, so the failing reply is restored in finally
        // even if start-up throws.
        string old = AppServer.reply;
        AppServer.reply = "{\"resultCode\":\"1\",\"adState\":\"0\",\"key1\":\"fail\"}";
        // Putting the old reply back right after the failing one is logged is enough, because the
        // request has already been answered.
        try { Play.Start(); Until("alex 返回数据{\"resultCode\":\"1\""); }
        finally { AppServer.reply = old; }
        Until("alex:网络");
        Assert.Contains("alex 返回数据{\"resultCode\":\"1\"", Play.Log);
        // The line built from adState and key1 (0 and fail) must not appear, which shows the
        // failing reply's values were not applied.
        Assert.DoesNotContain("alex:0:fail", Play.Log);
        Assert.Empty(Host.Exceptions);
    }
}
