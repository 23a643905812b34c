/*
 * Checks the menu's normal, hardest, daily challenge and Halloween modes, plus the values fetched
 * from remote config. Dev builds a start-up action that writes prefs.json and a remote-config.json
 * made of key/value pairs. Remote can rewrite the config mid-test, so a later mode switch sees the
 * new values. Tests move between modes with the menu's Left, Right and Below buttons. They read
 * titles, lock panels and child texts found by name, inactive ones included.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests
{
    /// <summary>
    /// Returns an action that runs on the data folder before start. Single quotes in prefs become
    /// double quotes, so "'A':1" is written as {"A":1}.
    /// </summary>
    static Action<string> Dev(string prefs, params string[] config) => d =>
    {
        File.WriteAllText(Path.Combine(d, "prefs.json"), "{" + prefs.Replace('\'', '"') + "}");
        Remote(d, config);
    };

    /// <summary>
    /// Pairs kv[0] with kv[1], kv[2] with kv[3] and so on into a JSON object. An odd last key is
    /// dropped, an empty call writes {}, and a repeated key makes ToDictionary throw.
    /// </summary>
    static void Remote(string d, params string[] kv) => File.WriteAllText(Path.Combine(d, "remote-config.json"),
        JsonSerializer.Serialize(Enumerable.Range(0, kv.Length / 2).ToDictionary(i => kv[2 * i], i => kv[2 * i + 1])));

    const string Day2 = "DailyLevelButton(Clone)#2";
    static string Lock(int k) => "ChapterLock(Clone)#" + k;
    static bool On(params string[] names) => names.All(Play.Active);
    /// <summary>
    /// Searches inactive children as well; First throws if no child has that name.
    /// </summary>
    static GameObject In(string obj, string child) => Play.Find(obj).GetComponentsInChildren<Transform>(true).First(t => t.name == child).gameObject;
    static string TextIn(string obj, string child) => In(obj, child).GetComponent<Text>().text;

    [Fact] // job 1: the mode buttons switch modes; offline the mode stays; focus offline returns to normal
    public void SwitchModes()
    {
        Play.Start();
        // Switching mode first shows a connection check with its wait text; a second later hardest
        // mode is up.
        Play.Do("press Menu LeftButton");
        Assert.True(On("ConnectionCheckUI"));
        Assert.Equal("请稍等", Play.Text("ConnectionText"));
        Play.Do("wait 1");
        Assert.True(On("HardestTitle", "HardestHolder", "HardestDecor"));
        Assert.False(Play.Active("NormalTitle") || Play.Active("NormalHolder") || Play.Active("NormalDecor"));
        // The header line takes the hardest theme colour, and the hand pointer sits on the hardest
        // level button.
        Assert.Equal(Controller.Instance.themeMaterials[Controller.hardestModeID].color, Play.Get<Image>("HeaderLine").color);
        Assert.Equal("HardestLevelButton(Clone)", HandPointer.Instance.transform.parent.name);
        Assert.Contains("(关卡 1)", Play.Text("PlayButtonText"));
        // Grey 000, then /54.
        Assert.Equal("<color=#C0C0C0>000</color>/54", Play.Text("CurrentLevelText"));
        Play.Do("press Menu RightButton", "wait 1");
        Assert.True(On("ChallengeTitle", "ChallengeHolder"));
        Assert.Contains("(第 1 天)", Play.Text("PlayButtonText"));
        Assert.Equal("DailyLevelButton(Clone)", HandPointer.Instance.transform.parent.name);
        // Offline, the left button leaves challenge mode in place and shows the connection
        // message.
        Play.Do("net off", "press Menu LeftButton", "wait 1");
        Assert.True(On("MsgConnectionPanel", "ChallengeTitle"));
        // Regaining focus while offline returns to normal mode and shows the connection message
        // again.
        Play.Do("press MessagePanel Close", "wait 1", "focus on", "wait 1");
        Assert.True(On("NormalTitle", "NormalHolder", "MsgConnectionPanel"));
        // With no event fetched, Below stays in normal mode and no Halloween button shows.
        Play.Do("press MessagePanel Close", "net on", "press Menu BelowButton", "wait 1");
        Assert.True(On("NormalTitle") && !Play.Active("HalloweenButton"));
    }

    [Fact] // job 2: hardest chapters locked by normal progress; an unlock offers hardest mode
    public void HardestMode()
    {
        // 27 unlocked with level 27 passed. Chapter 1 is open; chapter 2 is locked with a
        // normal-mode button and asks for 28 levels; chapter 3 is locked without that button.
        Play.Start(Dev("'TotalUnlockedLevel_Normal':27,'LevelStar_Normal_27':3"));
        Play.Do("press Menu LeftButton", "wait 1");
        Assert.False(Play.Active(Lock(1)));
        Assert.True(On(Lock(2)) && In(Lock(2), "NormalModeButton").activeSelf);
        Assert.Contains("通过 28 关", TextIn(Lock(2), "LockText"));
        Assert.False(In(Lock(3), "NormalModeButton").activeSelf);
        // 120/1320 comes from the default data when nothing is fetched.
        Assert.Equal("120/1320", TextIn("HardestLevelButton(Clone)#1", "PassedText"));
        Play.Do("press Menu HotStart", "wait 1");
        Play.OpenLevel(GameMode.normal, 28);
        // Passing level 28 meets chapter 2's requirement and opens the confirm panel.
        Play.Do("trigger Star Block", "wait 1");
        Assert.True(On("ConfirmPanel"));
        Assert.Matches("困难模式[\\s\\S]*章节 2[\\s\\S]*解锁了", Play.Text("ConfirmText"));
        // Scrolls the level list away so the check below can show that TryNow brings it back near
        // 0.
        Play.Find("LevelList").transform.localPosition = new Vector3(0, 800, 0);
        Play.Do("press ConfirmPanel TryNow", "wait 2");
        Assert.True(On("Menu", "HardestTitle") && !Play.Active("ConfirmPanel") && !Play.Active("ResultPanel"));
        Assert.True(Play.Find("LevelList").transform.localPosition.y < 1);
        Assert.False(Play.Active(Lock(2)));
    }

    static void Fingers(params TouchPhase[] phases)
    {
        // Rebuilds the touch list on each call, one touch per phase, 99 pixels apart vertically,
        // then runs one frame.
        Input.touchList.Clear();
        foreach (TouchPhase phase in phases) Input.touchList.Add(new Touch { phase = phase, position = new Vector2(300, 600 + 99 * Input.touchList.Count) });
        Host.Frame();
    }

    [Fact] // job 3: day 1 plays (daily passed counts, default on a bad value; a two-finger scroll); once passed, day 2 counts down 24 h
    public void DailyChallenge()
    {
        // player_passed_daily is not a number, so the daily passed text falls back to its default
        // starting with 80/.
        Play.Start(Dev("'TotalUnlockedLevel_Normal':161", "player_passed_daily", "oops"));
        Play.Do("press Menu RightButton", "wait 1");
        Assert.Contains("准备", TextIn("DailyLevelButton(Clone)#1", "StatusText"));
        Assert.StartsWith("80/", TextIn("DailyLevelButton(Clone)#1", "PassedText"));
        Play.OpenLevel(GameMode.challenge, 1);
        Assert.True(On("GameUI"));
        // Two fingers begin, then one moves while the other ends, then all end and none remain.
        // Afterwards the UI must still accept presses.
        Fingers(TouchPhase.Began, TouchPhase.Began);
        Fingers(TouchPhase.Moved, TouchPhase.Ended);
        Fingers(TouchPhase.Ended);
        Fingers();
        Assert.True(GameController.Instance.ui.canPress);
        // Passing day 1 starts a 24-hour wait for day 2. Its timer reads 23:59:5x, and selecting
        // it only shows a message whose body carries the countdown.
        Play.Do("trigger Star Block", "wait 1", "press ResultPanel NextLevel", "wait 2");
        Assert.True(On("Menu") && In(Day2, "TimePanel").activeSelf);
        Assert.StartsWith("23:59:5", TextIn(Day2, "TimeText"));
        Play.Do("press DailyLevelButton(Clone)#2 Select");
        Assert.Equal("这个关卡正在准备中，将在指定时间开启", Play.Text("MsgHeader"));
        Assert.Contains("23:59:5", Play.Text("MsgBody"));
        Assert.False(On("GameUI"));
    }

    [Fact] // job 4: the fetched event shows its button; Halloween's theme, music and levels
    public void Halloween()
    {
        // The fetched event value halloween makes only the Halloween button show.
        Play.Start(Dev("'TotalUnlockedLevel_Normal':161", "event", "halloween"));
        Assert.True(On("HalloweenButton") && !Play.Active("ChristmasButton"));
        Play.ClearLog();
        Play.Do("press Menu BelowButton", "wait 1");
        Assert.True(On("HalloweenTitle", "HalloweenDecor"));
        // The log was cleared just before, so the theme music line comes from entering the mode.
        Assert.Contains("Music plays halloweenTheme", Play.Log);
        Play.OpenLevel(GameMode.halloween, 1);
        Assert.True(On("GameUI"));
        Assert.Equal("万圣节", Play.Text("ModeNameText"));
        Assert.Equal(Controller.Instance.themeMaterials[Controller.halloweenModeID].color, Play.Get<SpriteRenderer>("StartPointer").color);
    }

    [Fact] // job 5: fetched values are saved and applied; a newer version offers the upgrade
    public void FetchedData()
    {
        // unlocked_levels is saved as raw text and sets the chapter thresholds: chapter 2 needs 3,
        // and chapter 4, past the list, shows 10000. player_passed changes the hardest progress
        // text. Version 48 is newer than the build, so the upgrade panel opens.
        Play.Start(Dev("", "unlocked_levels", "[0,3,6]", "player_passed", "[\"7/8\"]", "version", "48"));
        Assert.Equal("[0,3,6]", PlayerPrefs.GetString("LastUnlockedLevelsData"));
        Assert.True(On("UpgradePanel"));
        Assert.Equal("新版本 48 已发布", Play.Text("UpgradeText"));
        Play.Do("press UpgradePanel Close", "press Menu LeftButton", "wait 1");
        Assert.Contains("通过 3 关", TextIn(Lock(2), "LockText"));
        Assert.Contains("通过 10000 关", TextIn(Lock(4), "LockText"));
        Assert.Equal("7/39", TextIn("HardestLevelButton(Clone)#1", "PassedText"));
    }

    [Fact] // job 6: back from level 30 marks the 30 premium threshold only
    public void PremiumThresholds()
    {
        Play.Start(Dev("'TotalUnlockedLevel_Normal':29,'LevelStar_Normal_29':3"));
        Play.OpenLevel(GameMode.normal, 30);
        Play.Do("press GameUI Back", "wait 1");
        Assert.True(On("Menu"));
        // Leaving level 30 sets the 30 flag and leaves the 90 flag at 0.
        Assert.Equal(1, PlayerPrefs.GetInt("DidShowPremiumOnLevel_30"));
        Assert.Equal(0, PlayerPrefs.GetInt("DidShowPremiumOnLevel_90"));
    }

    [Fact] // rule: the hardest phase advances only at its threshold; Later closes
    public void LockThresholds()
    {
        // At phase 1 with 54 levels, passing 55 does not advance the phase. Passing the next level
        // advances it to 2 and announces chapter 3.
        Play.Start(Dev("'TotalUnlockedLevel_Normal':54,'LevelStar_Normal_54':3,'HardestModePhase':1"));
        Play.OpenLevel(GameMode.normal, 55);
        Play.Do("trigger Star Block", "wait 1");
        Assert.False(On("ConfirmPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("HardestModePhase"));
        Play.Do("press ResultPanel NextLevel", "wait 1", "trigger Star Block", "wait 1");
        Assert.Contains("章节 3", Play.Text("ConfirmText"));
        Assert.Equal(2, PlayerPrefs.GetInt("HardestModePhase"));
        // Later closes the panel without going to the menu.
        Play.Do("press ConfirmPanel Later", "wait 1");
        Assert.False(Play.Active("ConfirmPanel") || Play.Active("Menu"));
    }

    [Fact] // rule: the timer reads hh:mm:ss; when it is up the day plays
    public void DailyTimer()
    {
        // NextLevelTime is stored as DateTime.ToBinary text, set 30 s ahead so day 2 is still
        // waiting.
        string next = DateTime.Now.AddSeconds(30).ToBinary().ToString();
        Play.Start(Dev("'TotalUnlockedLevel_Normal':161,'TotalUnlockedLevel_Challenge':1,'LevelStar_Challenge_1':3,'NextLevelTime':'" + next + "'"));
        Play.Do("press Menu RightButton", "wait 1");
        Assert.Matches("^00:00:[0-2][0-9]$", TextIn(Day2, "TimeText"));
        // Pauses for three real seconds. After resuming, the timer must not exceed the real time
        // left plus 1 s, so paused wall time is counted.
        Play.Do("pause on", "frames 2");
        System.Threading.Thread.Sleep(3000);
        Play.Do("pause off", "frames 2", "wait 1");
        Assert.InRange(TimeSpan.Parse(TextIn(Day2, "TimeText")).TotalSeconds, 0, (DateTime.FromBinary(long.Parse(next)) - DateTime.Now).TotalSeconds + 1);
        Play.Do("press DailyLevelButton(Clone)#2 Select");
        Assert.Matches("00:00:[0-2][0-9]", Play.Text("MsgBody"));
        // After 30 s the wait is over: the time panel hides, the status text returns and day 2
        // opens.
        Play.Do("press MessagePanel Close", "wait 30");
        Assert.False(In(Day2, "TimePanel").activeSelf);
        Assert.Contains("准备", TextIn(Day2, "StatusText"));
        Play.OpenLevel(GameMode.challenge, 2);
        Assert.True(On("GameUI"));
    }

    [Fact] // rule: Halloween and daily levels are locked at 160 normal levels
    public void Lock161()
    {
        Play.Start(Dev("'TotalUnlockedLevel_Normal':160"));
        // Sets the event with a menu command instead of a fetch. With only 160 levels, both
        // Halloween and daily levels show a message asking for 161, and the game UI never opens.
        Play.Do("press Menu SetActiveEvent halloween", "press Menu BelowButton", "wait 1");
        Play.OpenLevel(GameMode.halloween, 1);
        Assert.Contains("161 关", Play.Text("MsgHeader"));
        Assert.False(On("GameUI"));
        Play.Do("press MessagePanel Close", "press Menu RightButton", "wait 1");
        Play.OpenLevel(GameMode.challenge, 1);
        Assert.True(On("MessagePanel") && !Play.Active("GameUI"));
    }

    [Fact] // rule: a newer version is offered once; the current one never
    public void RemindOnce()
    {
        Play.Start(Dev("", "version", "48"));
        Assert.True(On("UpgradePanel"));
        // Once closed, 48 is not offered again on the next switch. Fetching 47 shows nothing, and
        // fetching 49 shows the panel with the new number.
        Play.Do("press UpgradePanel Close", "wait 1", "press Menu LeftButton", "wait 1");
        Assert.False(On("UpgradePanel"));
        Remote(Play.Data, "version", "47");
        Play.Do("press Menu RightButton", "wait 1");
        Assert.False(On("UpgradePanel"));
        Remote(Play.Data, "version", "49");
        Play.Do("press Menu LeftButton", "wait 1");
        Assert.True(On("UpgradePanel"));
        Assert.Equal("新版本 49 已发布", Play.Text("UpgradeText"));
    }

    [Fact] // rule: bad fetched values fall back to the default JSON; no values change nothing
    public void BadFetchedValue()
    {
        // The raw unlocked_levels text is still saved, but the lock text and hardest progress use
        // the default data: 28 levels and 120/1320.
        Play.Start(Dev("", "unlocked_levels", "[0,5", "player_passed", "oops"));
        Assert.Equal("[0,5", PlayerPrefs.GetString("LastUnlockedLevelsData"));
        Play.Do("press Menu LeftButton", "wait 1");
        Assert.Contains("通过 28 关", TextIn(Lock(2), "LockText"));
        Assert.Equal("120/1320", TextIn("HardestLevelButton(Clone)#1", "PassedText"));
        // An empty config on the next fetch leaves the saved value as it was.
        Remote(Play.Data);
        Play.Do("press Menu RightButton", "wait 1");
        Assert.Equal("[0,5", PlayerPrefs.GetString("LastUnlockedLevelsData"));
    }
}
