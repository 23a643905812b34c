/*
 * Drives the game through the Play harness and checks the menu after start, while browsing and
 * with saved progress. Each test first calls Play.Start, optionally seeding files in the start
 * directory, then issues scripted actions through Play.Do and reads log lines, texts, component
 * state and PlayerPrefs. The static helpers look up level buttons, read image alpha and compare
 * colors. Each test ends by asserting that Host.Exceptions is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Levels are 1-based but each mode's list is 0-based and picked by casting GameMode to int, so
    /// level 1 is index 0.
    /// </summary>
    static LevelButton Button(GameMode mode, int level) => MenuController.Instance.levelButtonManager.buttons[(int)mode][level - 1];
    static float Alpha(string name) => Play.Get<Image>(name).color.a;
    /// <summary>
    /// Sums absolute RGB differences and ignores alpha; the tests accept totals under 0.01.
    /// </summary>
    static float Diff(Color a, Color b) => Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b);
    /// <summary>
    /// Passing true includes inactive children, so hidden Mark objects are still found; First
    /// throws if no child has the name.
    /// </summary>
    static GameObject Child(Transform t, string name) => t.GetComponentsInChildren<Transform>(true).First(c => c.name == name).gameObject;

    // Job 1: the start opens the normal menu (ads, bundle check, music, daily challenge, language).
    [Fact]
    public void StartOpensTheMenu()
    {
        Play.Start();
        Assert.Contains("[U8SDK] InitAds", Play.Log);
        Assert.Contains("OpenURL " + Controller.storeLink, Play.Log);
        Assert.Contains("Music plays theme", Play.Log);
        Assert.Contains("CurrentLanguage = Chinese", Play.Log);
        Assert.True(Play.Active("Menu") && Play.Active("Title"));
        Assert.Equal("<color=#C0C0C0>000</color>/560", Play.Text("CurrentLevelText"));
        Assert.Contains("开始", Play.Text("PlayButtonText"));
        Assert.Contains("(关卡 1)", Play.Text("PlayButtonText"));
        // The first list holds 560 buttons, matching the "/560" total shown in the level text.
        Assert.Equal(new[] { 560, 54, 18, 32 }, Enumerable.Range(0, 4).Select(m => MenuController.Instance.levelButtonManager.buttons[m].Count));
        Assert.True(Button(GameMode.normal, 1).gameObject.activeInHierarchy);
        // Level 113 (28 * 4 + 1) stays inactive while the list is at the top, and becomes active
        // after the scroll in BrowseTheMenu.
        Assert.False(Button(GameMode.normal, 28 * 4 + 1).gameObject.activeSelf);
        Assert.Same(Button(GameMode.normal, 1).transform, Play.Find("HandPointer").transform.parent);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalUnlockedLevel_Normal", -1));
        Assert.True(PlayerPrefs.HasKey("NextLevelTime"));
        // Counting first makes the check independent of banners already shown at start: exactly
        // one more must appear after 45 seconds.
        int banners = Play.Count("[U8SDK] ShowBannerAds");
        Play.Do("wait 45");
        Assert.Equal(banners + 1, Play.Count("[U8SDK] ShowBannerAds"));
        Assert.Empty(Host.Exceptions);
    }

    // Job 2: the menu's buttons and scrolling move the level list, show nearby chapters and fade the background.
    [Fact]
    public void BrowseTheMenu()
    {
        Play.Start();
        Transform list = Play.Find("LevelList").transform;
        Assert.True(Alpha("BackToTOpImage") < 1 && Alpha("ToBottomImage") == 1 && Alpha("ToLevelImage") == 1);
        Play.Do("press Menu GoToBottom", "wait 2");
        // 360 + 525 * 19 = 10335, checked to one decimal place; the background then matches color
        // index 19.
        Assert.Equal(360f + 525 * 19, list.localPosition.y, 1);
        Assert.True(Button(GameMode.normal, 560).gameObject.activeInHierarchy);
        Assert.False(Button(GameMode.normal, 1).gameObject.activeSelf);
        Assert.True(Alpha("BackToTOpImage") == 1 && Alpha("ToBottomImage") < 1);
        Play.Do("wait 1");
        Assert.True(Diff(Controller.Instance.backGroundColors[19], Play.Get<Image>("BackGroundImage").color) < 0.01f);
        Play.Do("press Menu ToCurrent", "wait 2");
        // The current level is 1, so ToCurrent returns to 360, the same offset the bottom position
        // starts from.
        Assert.Equal(360f, list.localPosition.y, 1);
        Assert.True(Alpha("ToLevelImage") < 1);
        Play.Do("press Menu BackToTop", "wait 2");
        Assert.Equal(0f, list.localPosition.y, 1);
        Assert.True(Alpha("BackToTOpImage") < 1 && Alpha("ToLevelImage") == 1);
        // Moving the list directly bypasses the buttons, so 150 frames are run for scroll handling
        // to refresh buttons and background.
        list.localPosition = new Vector3(list.localPosition.x, 2500);
        Play.Do("frames 150");
        Assert.True(Button(GameMode.normal, 28 * 4 + 1).gameObject.activeInHierarchy);
        Assert.False(Button(GameMode.normal, 1).gameObject.activeSelf);
        Assert.True(Diff(Controller.Instance.backGroundColors[4], Play.Get<Image>("BackGroundImage").color) < 0.01f);
        Assert.Empty(Host.Exceptions);
    }

    // Job 3: passed levels saved in the prefs file show at the next start.
    [Fact]
    public void ProgressKept()
    {
        // prefs.json is written before the game loads, giving levels 1 to 3 three, two and one
        // stars.
        Play.Start(dir => File.WriteAllText(Path.Combine(dir, "prefs.json"),
            "{\"LevelStar_Normal_1\":3,\"LevelStar_Normal_2\":2,\"LevelStar_Normal_3\":1}"));
        Assert.Equal("<color=#C0C0C0>00</color>3/560", Play.Text("CurrentLevelText"));
        // 3 + 2 + 1 stars give 6 medals.
        Assert.Equal("6", Play.Text("TotalMedalText"));
        Assert.Contains("(关卡 4)", Play.Text("PlayButtonText"));
        Assert.Equal(3, PlayerPrefs.GetInt("TotalUnlockedLevel_Normal", -1));
        for (int level = 1; level <= 4; level++)
        {
            Transform b = Button(GameMode.normal, level).transform;
            Assert.Equal(level < 4 ? "LevelFinished" : "LevelDefault", Child(b, "Panel").GetComponent<Image>().sprite.name);
            // Level 1 expects 3 marks, level 2 expects 2, level 3 expects 1 and level 4 expects 0,
            // matching the seeded stars.
            Assert.Equal(Math.Max(0, 4 - level), Enumerable.Range(1, 3).Count(k => Child(b, "Mark" + k).activeSelf));
        }
        Assert.Same(Button(GameMode.normal, 4).transform, Play.Find("HandPointer").transform.parent);
        Assert.Empty(Host.Exceptions);
    }
}
