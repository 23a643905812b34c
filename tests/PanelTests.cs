/*
 * Drives the menu panels through Play's scripted commands and checks the visible UI, the saved
 * PlayerPrefs and the printed log after each step. Each test begins with Play.Start, which gives a
 * fresh data folder and a new captured log, so prefs and log lines belong to that test alone. The
 * "wait" steps let the game run frames before the asserts. Process-wide state is put back in
 * finally blocks: the test-mode flag, the TZ variable and the HTTP default proxy. Play's assembly
 * attribute runs the tests one at a time, so a leaked value would reach the next test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Http = System.Net.Http.HttpClient;

public class PanelTests
{
    /// <summary>
    /// Sign-in days are told apart by sprite name: "bg_finished" for a claimed day, "bg_finishing"
    /// for the claimable one and "bg_unfinish" for a locked one.
    /// </summary>
    static string Sprite(string day) => Play.Get<Image>(day).sprite.name;

    [Fact] // Job 1: settings shows, toggles and saves; store unpaid; fan page; Test reloads
    public void Settings()
    {
        Play.Start();
        // The wait lets the panel finish showing before its texts are read.
        Play.Do("press Settings Active", "wait 1");
        Assert.Contains("LOG SETTINGS", Play.Log);
        Assert.Equal("Version " + Application.version, Play.Text("SettingsVersionText"));
        // A new device starts with sound and music on and the kid mode button hidden.
        Assert.True(Play.Active("SettingsUnmuteObj") && Play.Active("SettingsUnmuteMusicObj"));
        Assert.False(Play.Active("SettingsKidModeButton"));
        Assert.Equal("¥12.00 ¥30.00", Play.Text("SettingsRemoveAdPRiceTExt") + " " + Play.Text("SettingsPremiumPriceText"));
        Play.Do("press Settings Sound", "press Settings Music");
        // The default of 1 passed to GetInt means this passes only if the presses actually stored
        // 0.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("SoundOn", 1), PlayerPrefs.GetInt("MusicOn", 1)));
        Assert.True(Play.Active("SettingsMuteObj") && Play.Active("SettingsMuteMusicObj"));
        PlayerPrefs.SetString("KidModeActivated", "YES");
        // Init makes the panel read the KidModeActivated pref again, so the kid mode button is
        // visible before it is pressed.
        Play.Do("press Settings Init", "press Settings KidMode");
        Assert.True(Play.Active("SettingsKidModeButton") && Play.Active("SettingsKidModeOnObj"));
        Assert.Equal(1, PlayerPrefs.GetInt("KidMode", 0));
        Play.Do("press Settings ToStore");
        // The log line and the OpenURL line must appear together in this order, with ToStore
        // opening the fan page link.
        Assert.Contains("LOG fanpage\n[Application] OpenURL " + Controller.fanpageLink, Play.Log);
        Play.Do("press Settings RemoveAd", "wait 1");
        // With no payment made, the purchase ends in the message panel rather than removing ads.
        Assert.True(Play.Log.Contains("[Store] Purchase noads") && Play.Text("MsgBody") == "购买未完成");
        Play.Do("press MessagePanel Close", "wait 1", "press Settings Active", "press Settings Restore", "wait 1");
        Assert.Contains("[Store] Restore", Play.Log);
        // Ads stay on after a restore because nothing was bought.
        Assert.True(Play.Active("MessagePanel") && PrefInfo.IsUsingAd());
        try
        {
            Play.Do("press Settings Test", "wait 1");
            Assert.True(Controller.TEST_MODE && !Play.Active("Settings"));
            Assert.Contains("[Application] LoadLevel 0", Play.Log);
        }
        finally { Controller.TEST_MODE = false; }
    }

    [Fact] // Job 2: sign-in: offline message; day 1 rewards, marks, counts down; again refused, till the local tomorrow
    public void SignInDayOne()
    {
        // A zone whose date is not UTC's now: the time server is unreachable here, so the fallback clock counts.
        string zone = Environment.GetEnvironmentVariable("TZ");
        // The zone is chosen so the local date always differs from the UTC date. At 15:00 UTC,
        // GMT-14 (UTC+14) is 05:00 the next day; at 03:00 UTC, GMT+12 (UTC-12) is 15:00 the day
        // before.
        Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour >= 10 ? "Etc/GMT-14" : "Etc/GMT+12");
        // Without clearing the cache, DateTime.Today would keep using the local zone read earlier.
        TimeZoneInfo.ClearCachedData();
        try { SignInDayOneHere(); }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            // The cache is cleared again so the restored zone takes effect.
            TimeZoneInfo.ClearCachedData();
        }
    }

    static void SignInDayOneHere()
    {
        Play.Start();
        // With the network off, the connection message appears in place of the sign-in panel.
        Play.Do("net off", "press Controller OpenSignPanel", "wait 1");
        Assert.True(Play.Active("MsgConnectionPanel") && !Play.Active("SignIn"));
        Play.Do("press MessagePanel Close", "wait 1", "net on", "press Controller OpenSignPanel", "wait 1", "press SignIn SignButtonTapped 1", "wait 1");
        // Day 1 adds one hint to the three a new device starts with, and the next day becomes
        // claimable.
        Assert.Equal(("给你1个提示道具", 4, "bg_finished"), (Play.Text("MsgBody"), PrefInfo.GetTotalHint(), Sprite("Day1")));
        Assert.True(Sprite("Day2") == "bg_finishing" && Play.Get<Button>("Day2").interactable);
        // An inactive countdown yields an empty string, which fails the hh:mm:ss pattern.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", Play.Active("SignInDateText") ? Play.Text("SignInDateText") : "");
        DateTime next = DateTime.Today.AddDays(1);
        // The saved time is midnight of the local tomorrow, as written by DateTime.ToString in the
        // current culture.
        Assert.Equal(next.ToString(), PlayerPrefs.GetString("SavedTime", ""));
        Play.Do("press MessagePanel Close", "wait 1", "press SignIn SignButtonTapped 2", "wait 1");
        // Tapping day 2 on the same day is refused with a message naming the local tomorrow's
        // year, month and day.
        Assert.Equal(string.Format("将在{0}年{1}月{2}日开启", next.Year, next.Month, next.Day), Play.Text("MsgBody"));
        // The refused tap leaves the counts unchanged, still 4 hints and 3 skips.
        Assert.Equal((4, 3), (PrefInfo.GetTotalHint(), PrefInfo.GetTotalSkip()));
    }

    [Fact] // Job 3: five stars: store, thanks; fewer: feedback; exit quits
    public void RateAndExit()
    {
        Play.Start();
        Play.Do("press Rate Active false", "wait 1", "focus on", "wait 1");
        // A Rate value of 0 means no rating has been recorded yet.
        Assert.True(Play.Active("Rate") && PlayerPrefs.GetInt("Rate", 0) == 0);
        Play.Do("press Rate SelectStar 4");
        Assert.True(Play.Active("RateRatePanel") && !Play.Active("RateExitPanel"));
        Assert.Equal("EXCELLENT!!!", Play.Text("RateRateText"));
        // The log is cleared so the OpenURL check matches only the submit.
        Play.ClearLog();
        Play.Do("press Rate Submit");
        Assert.Contains("[Application] OpenURL " + Controller.GetStoreLink(), Play.Log);
        Thread.Sleep(2100);
        Play.Do("focus on", "wait 1");
        // After the pause and the return of focus, the rating is stored as 1, the thanks header
        // shows and the panel is closed.
        Assert.Equal((1, "感谢你的评分", false), (PlayerPrefs.GetInt("Rate", 0), Play.Text("MsgHeader"), Play.Active("Rate")));
        Play.Do("press MessagePanel Close", "wait 1", "press Rate Active false", "wait 1", "focus on", "wait 1");
        // Opening it again shows no message.
        Assert.True(Play.Active("Rate") && !Play.Active("MessagePanel"));
        Play.Do("press Rate SelectStar 1", "press Rate Submit");
        Assert.True(Play.Active("RateFeedbackPanel") && !Play.Active("RateRatePanel"));
        Play.Do("toggle ReviewToggle3", "press Rate SubmitReview", "wait 1");
        // Toggle 3 logs index 2.
        Assert.Contains("LOG reivew 2", Play.Log);
        Assert.Equal("提交完成", Play.Text("MsgHeader"));
        Play.Do("press MessagePanel Close", "wait 1");
        // Closing the submit message also closes the Rate panel.
        Assert.False(Play.Active("Rate"));
        Play.Do("press Rate Active true", "wait 1");
        // Passing true opens the exit panel rather than the rating one.
        Assert.True(Play.Active("RateExitPanel") && Play.Text("RateExitText") == "退出");
        Play.Do("press Rate Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact] // Job 4: back key closes the panel, then asks the SDK and quits
    public void BackKey()
    {
        Play.Start();
        // The first Escape only closes the open panel.
        Play.Do("press Settings Active", "wait 1", "key Escape", "wait 1");
        Assert.False(Play.Active("Settings"));
        Assert.False(Application.quitRequested);
        // With no panel open, Escape calls the SDK's exit and then quits.
        Play.Do("key Escape", "wait 1");
        Assert.Contains("[U8SDK] SDKExit", Play.Log);
        Assert.True(Application.quitRequested);
    }

    [Fact] // Job 5: connects at start when online; submits normal medals and shows
    public void LeaderBoard()
    {
        // Port 0 lets the system choose a free loopback port, which is read back when the proxy
        // URL is built.
        TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        new Thread(() =>
        {
            try
            {
                // The loop serves one connection at a time. Once proxy.Stop runs, AcceptTcpClient
                // throws and the catch ends the background thread.
                while (true) using (NetworkStream s = proxy.AcceptTcpClient().GetStream())
                {
                    // The request header is read up to the blank line. A null from ReadLine at end
                    // of stream also ends the loop, because the pattern fails on null.
                    for (StreamReader r = new StreamReader(s); r.ReadLine() is { Length: > 0 };) { }
                    // Any request gets a 200 reply with the two-byte body "ok", and the connection
                    // is then closed.
                    s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"));
                }
            }
            catch { }
        }) { IsBackground = true }.Start();
        IWebProxy old = Http.DefaultProxy;
        // Every HttpClient now goes through the fake proxy, so the online check gets a reply
        // without a real network; the true argument bypasses the proxy for local addresses.
        Http.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port, true);
        // Polls up to 100 frames, 50 ms apart (about five seconds), for the leaderboard line.
        try { Play.Start(Play.Prefs("\"LevelStar_Normal_1\":3,\"LevelStar_Normal_2\":2,\"LevelStar_Hardest_1\":3")); for (int i = 0; i < 100 && !Play.Log.Contains("LEADERBOARD"); i++) { Thread.Sleep(50); Host.Frame(); } }
        finally { Http.DefaultProxy = old; proxy.Stop(); }
        Assert.Contains("LEADERBOARD CONNECTED: True", Play.Log);
        Play.Do("press Menu ShowLeaderBoard");
        // The classic score is 3 + 2 = 5: only the Normal medals count, and the Hardest level's 3
        // is left out.
        Assert.Equal(5, Social.scores["classic"]);
        Assert.Contains("SUBMIT SCORE: True", Play.Log);
        Assert.Contains("[Social] ShowLeaderboardUI", Play.Log);
    }

    [Fact] // Rule: day rewards, day 7 removes interstitials, a missed day resets
    public void SignInRewardsAndReset()
    {
        Play.Start();
        // Expected bodies for days 2 to 7, indexed by day - 2.
        string[] body = { "给你2个提示道具", "给你3个提示道具", "给你3个跳过道具", "给你5个提示道具", "给你5个跳过道具", "插屏广告已经移除\n开始玩游戏吧" };
        for (int day = 2; day <= 7; day++)
        {
            // The state is set as if days 1 to day-1 were claimed and today is the allowed day:
            // last claim today, next allowed tomorrow.
            PlayerPrefs.SetInt("SignIn", day - 1);
            PlayerPrefs.SetString("SavedTime", DateTime.Today.ToString());
            PlayerPrefs.SetString("SavedTime1", DateTime.Today.AddDays(1).ToString());
            Play.Do("press Controller OpenSignPanel", "wait 1", "press SignIn SignButtonTapped " + day);
            Assert.Equal(body[day - 2], Play.Text("MsgBody"));
            Play.Do("press MessagePanel Close", "press SignIn Close", "wait 1");
        }
        // Both totals start from the 3 a new device has: hints 3 + 2 + 3 + 5 = 13 from days 2, 3
        // and 5, and skips 3 + 3 + 5 = 11 from days 4 and 6.
        Assert.Equal((3 + 2 + 3 + 5, 3 + 3 + 5), (PrefInfo.GetTotalHint(), PrefInfo.GetTotalSkip()));
        Assert.Equal((7, 1), (PlayerPrefs.GetInt("SignIn", 0), PlayerPrefs.GetInt("SignInFinished", 0)));
        Play.ClearLog();
        Play.OpenLevel(GameMode.normal, 1);
        // With SignInFinished set, opening a level shows no interstitial.
        Assert.DoesNotContain("SHOW INTER", Play.Log);

        Play.Start();
        PlayerPrefs.SetInt("SignIn", 3);
        // The next allowed day being yesterday means a day was missed.
        PlayerPrefs.SetString("SavedTime", DateTime.Today.AddDays(-2).ToString());
        PlayerPrefs.SetString("SavedTime1", DateTime.Today.AddDays(-1).ToString());
        Play.Do("press Controller OpenSignPanel", "wait 1");
        // A default of -1 makes sure the reset actually wrote 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SignIn", -1));
        Assert.True(Sprite("Day1") == "bg_finishing" && Play.Get<Button>("Day1").interactable);
        // After the reset, day 1 is claimable and later days are locked.
        Assert.True(Sprite("Day4") == "bg_unfinish" && !Play.Get<Button>("Day4").interactable);
    }

    [Fact] // Rule: saved sound/music off are honoured; switching on plays
    public void SoundSwitches()
    {
        Play.Start(Play.Prefs("\"SoundOn\":0,\"MusicOn\":0"));
        AudioSource sfx = Play.Get<AudioSource>("SFX"), music = Play.Get<AudioSource>("Music");
        // Music saved off does not start with the game.
        Assert.False(music.isPlaying);
        Play.Do("press Settings Active", "wait 1");
        // With sound off, opening the panel plays no click.
        Assert.Empty(sfx.played);
        Assert.True(Play.Active("SettingsMuteObj") && Play.Active("SettingsMuteMusicObj"));
        Play.Do("press Settings Sound", "press Settings Music");
        // Only the switch to sound-on plays a clip, and exactly one.
        Assert.Equal(new[] { "soundOn" }, sfx.played);
        Assert.True(music.isPlaying);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SoundOn", 0), PlayerPrefs.GetInt("MusicOn", 0)));
        Play.Do("press Settings Music");
        // Turning music off pauses it rather than stopping it, so turning it on again resumes it.
        Assert.True(!music.isPlaying && music.isPaused);
        Play.Do("press Settings Music");
        Assert.True(music.isPlaying);
    }

    [Fact] // Rule: key goes to the top panel, waits for its close, skips closed ones
    public void BackKeyStack()
    {
        Play.Start();
        // Rate sits on top of Settings. Two Escapes in one frame close only Rate: the second waits
        // for that close instead of reaching Settings.
        Play.Do("press Settings Active", "press Rate Active false", "wait 1", "key Escape", "key Escape", "wait 1");
        Assert.False(Play.Active("Rate"));
        Assert.True(Play.Active("Settings"));
        Play.Do("press Settings Close", "wait 1");
        Assert.False(Play.Active("Settings"));
        Assert.False(Application.quitRequested);
        // With Settings already closed by its button, the key skips it and quits.
        Play.Do("key Escape", "wait 1");
        Assert.True(Application.quitRequested);
    }
}
