/*
 * Plays levels from the menu with simulated swipes, trigger events and frame waits, then checks
 * piece counts, masses, on-screen counters, saved medals and unlock progress. Passed writes a
 * prefs.json marking normal levels 1 to upTo with one medal count, so a test starts with chosen
 * progress. The helpers read the current level's Block children and round their masses. Win is the
 * usual path: close the opening message, cut once across at y = 1, let the star hit the block and
 * wait for the result. Each test ends with NoErrors, which fails on any exception the host
 * recorded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Passed(2, 3) writes {"LevelStar_Normal_1":3,"LevelStar_Normal_2":3}. Extra goes after the
    /// last member, so callers start it with a comma.
    /// </summary>
    static Action<string> Passed(int upTo, int medals, string extra = "") => dir => File.WriteAllText(Path.Combine(dir, "prefs.json"),
        "{" + string.Join(",", Enumerable.Range(1, upTo).Select(l => "\"LevelStar_Normal_" + l + "\":" + medals)) + extra + "}");
    /// <summary>
    /// Each piece left by a cut is its own Block under the selected level map.
    /// </summary>
    static Block[] Pieces => GameController.Instance.levelGenerator.selectedLevelMap.GetComponentsInChildren<Block>();
    /// <summary>
    /// Rounding to three places and sorting make comparisons ignore float noise and piece order.
    /// </summary>
    static float[] Masses => Pieces.Select(p => (float)Math.Round(p.rigidbody.mass, 3)).OrderBy(m => m).ToArray();
    static int Unlocked => PlayerPrefs.GetInt("TotalUnlockedLevel_Normal");
    static void Open(int level) => Play.OpenLevel(GameMode.normal, level);
    static int Star(int level) => PlayerPrefs.GetInt("LevelStar_Normal_" + level);
    static void Is(string expected, string name) => Assert.Equal(expected, Play.Text(name));
    static readonly string[] Close = { "press MessagePanel Close", "wait 1" }, Back = { "press GameUI Back", "wait 1" };
    static readonly string[] Win = { Close[0], Close[1], "swipe -3 1 3 1", "trigger Star Block", "wait 2.5" };
    /// <summary>
    /// Exactly medals of the three medal objects must be active, and the congratulation text must
    /// come from row medals - 1; for 2 medals that is row 1's five entries.
    /// </summary>
    static void Result(int medals)
    {
        Assert.True(Play.Active("ResultPanel"));
        Assert.Equal(medals, Enumerable.Range(1, 3).Count(i => Play.Active("ResultMedal" + i)));
        Assert.Contains(Play.Text("CongratText"), Enumerable.Range(0, 5).Select(i => Controller.congratTexts[medals - 1, i]));
    }
    /// <summary>
    /// Each call runs one frame, so the game sees every finger position and press state separately.
    /// </summary>
    static void Finger(float x, float y, bool down)
    {
        Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector2(x, y)), down);
        Host.Frame();
    }

    // Job 1: an open level starts; a locked one does not; events are locked; the slice-limit tutorial shows once.
    [Fact]
    public void OpenLevel()
    {
        Play.Start(Passed(1, 3));
        // With only level 1 passed, level 3 stays locked: the menu stays up and the open sound is
        // not played.
        Open(3);
        Assert.True(Play.Active("Menu"));
        Assert.DoesNotContain("SFX plays openGame", Play.Log);
        Play.OpenLevel(GameMode.halloween, 1);
        Assert.True(Play.Active("Menu") && Play.Active("MessagePanel"));
        // The event level is refused with a header mentioning level 161.
        Assert.Contains("161 关", Play.Text("MsgHeader"));
        Play.Do(Close);
        Open(1);
        Assert.False(Play.Active("Menu"));
        // Level numbers are padded to three digits, with the padding zeros in grey.
        Is("<color=#878787>00</color>1", "LevelNumberText");
        Is("普通", "ModeNameText");
        Is("0/1", "TotalSliceText");
        Is("0/1", "TotalStarText");
        foreach (string p in new[] { "StartPointer", "EndPointer" }) Assert.Equal(Controller.Instance.themeMaterials[0].color, Play.Get<SpriteRenderer>(p).color);
        Play.Do(Close.Concat(Back).ToArray());
        Open(2);
        // The slice-limit tutorial appears on level 2's first opening, and the second opening
        // shows no message.
        Assert.True(Play.Active("MsgTutPanel"));
        Is("0/1", "MsgSliceText");
        Play.Do(Close.Concat(Back).ToArray());
        Open(2);
        Is("<color=#878787>00</color>2", "LevelNumberText");
        Assert.False(Play.Active("MessagePanel"));
        Play.NoErrors();
    }

    // Job 2: the pointers follow the finger; release splits the block; a miss is no cut.
    [Fact]
    public void Cut()
    {
        Play.Start();
        Open(1);
        // A swipe at y = -3 misses the block, so nothing is cut and the count stays 0.
        Play.Do(Close.Append("swipe -3 -3 3 -3").ToArray());
        Assert.Single(Pieces);
        Is("0/1", "TotalSliceText");
        Play.ClearLog();
        Finger(-3, 1, true);
        Finger(0, 1, true);
        bool shown = Play.Active("StartPointer") && Play.Active("EndPointer");
        // Positions are sampled mid-drag, with the finger at x = 0.
        float start = Play.Find("StartPointer").transform.localPosition.x, end = Play.Find("EndPointer").transform.localPosition.x;
        int pieces = Pieces.Length;
        Finger(3, 1, true);
        Finger(3, 1, false);
        // The values taken before release show one piece with the pointers at the start and the
        // current finger, so the split happens only on release.
        Assert.True(shown && pieces == 1 && start == -3f && Math.Abs(end) < 1e-3f);
        Assert.False(Play.Active("StartPointer") || Play.Active("EndPointer"));
        Assert.Equal(2, Pieces.Length);
        Assert.All(Pieces, p => Assert.NotNull(p.GetComponent<PolygonCollider2D>()));
        Assert.Equal(1, Play.Count("SFX plays slice"));
        Is("1/1", "TotalSliceText");
        Play.NoErrors();
    }

    // Job 3: a popped star ends a star level, boxes staying a second in their zones a box level; progress saved.
    [Fact]
    public void Finish()
    {
        Play.Start();
        Open(1);
        Play.Do(Win);
        Result(3);
        Assert.Equal(3, Star(1));
        // In both cases the saved unlocked count equals the number of the finished level.
        Assert.Equal(1, Unlocked);
        Play.NoErrors();

        Play.Start(Passed(3, 1));
        Open(4);
        // Level 4 is a box level; the vertical swipe frees the box and its trigger puts it in its
        // zone.
        Play.Do("swipe 0 1 0 -1", "trigger StarBox ZoneArea", "wait 0.5");
        Is("0/2", "TotalMassText");
        Play.Do("wait 0.7");
        // At 0.5 s the box is not counted and by 1.2 s it is, so it must stay about a second.
        Is("1/2", "TotalMassText");
        Play.Do("trigger StarBox2 Zone2Area", "wait 3");
        Is("2/2", "TotalMassText");
        Result(3);
        Assert.Equal(3, Star(4));
        Assert.Equal(4, Unlocked);
        Play.NoErrors();
    }

    // Job 4: next level, retry, back to the menu with the new progress; interstitials unless signed-in away.
    [Fact]
    public void GoOn()
    {
        Play.Start();
        Open(1);
        Play.Do(Win);
        Play.ClearLog();
        Play.Do("press ResultPanel NextLevel", "wait 1");
        Is("<color=#878787>00</color>2", "LevelNumberText");
        // The log was cleared after the win, so the interstitial line comes from NextLevel.
        Assert.Contains("SHOW INTER IS", Play.Log);
        Play.Do(Close.Append("swipe -3 1 3 1").ToArray());
        Assert.Equal(2, Pieces.Length);
        PlayerPrefs.SetInt("SignInFinished", 1);
        Play.ClearLog();
        Play.Do("press GameUI Retry", "wait 1");
        // With sign-in finished, Retry shows no interstitial.
        Assert.DoesNotContain("SHOW INTER IS", Play.Log);
        Assert.Single(Pieces);
        // Retry restores the single block and a zero slice count.
        Is("0/1", "TotalSliceText");
        Play.Do("press GameUI Back", "wait 2");
        Assert.True(Play.Active("Menu"));
        // The menu shows level 1 of 560 and the 3 medals earned.
        Is("<color=#C0C0C0>00</color>1/560", "CurrentLevelText");
        Is("3", "TotalMedalText");
        // The hand pointer sits on the second normal level button, the next one to play.
        Assert.Same(MenuController.Instance.levelButtonManager.buttons[0][1].transform, Play.Find("HandPointer").transform.parent);
        Play.NoErrors();
    }

    // Rule: a level left while its result is to come (the stuck panel's skip) drops that result.
    [Fact]
    public void LeftLevelDropsItsResult()
    {
        Play.Start();
        Open(1);
        // A minute idle comes before the cut. Skipping 0.3 s after the star hits, sooner than the
        // 2.5 s result wait used elsewhere, moves on to level 2 and the result is never shown.
        Play.Do(Close[0], "wait 61", "swipe -3 1 3 1", "trigger Star Block", "wait 0.3", "press HintPanelStuck Skip", "wait 2");
        Is("<color=#878787>00</color>2", "LevelNumberText");
        Assert.False(Play.Active("ResultPanel"));
        Play.NoErrors();
    }

    // Job 5: first star and collector levels show their tutorial once; tutorial-list levels show their hint.
    [Fact]
    public void Tutorials()
    {
        Play.Start(Passed(6, 3));
        Open(1);
        Assert.True(Play.Active("MsgMode1TutPanel"));
        Play.Do(Close);
        // After the tutorial closes, the pointer has moved off the origin.
        Assert.NotEqual(Vector3.zero, Play.Find("Pointer").transform.localPosition);
        Play.Do("press GameUI Retry", "wait 1");
        Assert.False(Play.Active("MessagePanel"));
        Play.Do(Back);
        Open(3);
        Assert.True(Play.Active("MsgMode2TutPanel"));
        // The collector tutorial shows the 50 percent target.
        Is("0/50", "MsgMassText");
        Play.Do(Close.Concat(new[] { "press GameUI Retry", "wait 1" }).ToArray());
        Assert.False(Play.Active("MessagePanel"));
        Play.Do(Back);
        Open(7);
        // Level 7 gets no hint, so the pointer stays at the origin.
        Assert.Equal(Vector3.zero, Play.Find("Pointer").transform.localPosition);
        Play.NoErrors();
    }

    // Rule: cuts within the target 3 medals, one over 2, more 1; the best is kept.
    [Fact]
    public void MedalCounting()
    {
        Play.Start();
        Open(1);
        Play.Do("press MessagePanel Close", "wait 1", "swipe -0.5 3 -0.5 -1", "swipe 0.5 3 0.5 -1", "trigger Star Block", "wait 2.5");
        Is("2/1", "TotalSliceText");
        // Two cuts against a target of 1 is one over, giving 2 medals.
        Result(2);
        Assert.Equal(2, Star(1));
        Play.Do("press ResultPanel Retry", "wait 1", "swipe -0.5 3 -0.5 -1", "swipe 0.5 3 0.5 -1", "swipe -3 1 3 1", "trigger Star Block", "wait 2.5");
        Result(1);
        // Three cuts earn 1 medal, but the saved 2 is kept as the best.
        Assert.Equal(2, Star(1));
        Play.NoErrors();
    }

    // Rule: pieces' masses follow their areas and add up to the whole.
    [Fact]
    public void SplitAreas()
    {
        Play.Start();
        Open(1);
        Play.Do(Close);
        Assert.Equal(2f, Pieces.Single().rigidbody.mass, 3);
        Play.Do("swipe 0.5 3 0.5 -1");
        // The cut at x = 0.5 splits the mass 2 into a quarter and three quarters, 0.5 and 1.5.
        Assert.Equal(new[] { 0.5f, 1.5f }, Masses);
        Play.Do("swipe -3 1 3 1");
        // The cut at y = 1 halves each piece, and the total stays 2.
        Assert.Equal(new[] { 0.25f, 0.25f, 0.75f, 0.75f }, Masses);
        Assert.Equal(2f, Pieces.Sum(p => p.rigidbody.mass), 3);
        Play.NoErrors();
    }

    // Rule: past the slice limit nothing is cut; the third try shows the max-slice tutorial.
    [Fact]
    public void SliceLimit()
    {
        // The tutorial flag is set up front, so the slice-limit tutorial only appears when the
        // refused swipes make it show.
        Play.Start(Passed(1, 3, ",\"IsSliceLitmitTutorialShown\":1"));
        Open(2);
        Play.Do(Close);
        Play.ClearLog();
        Is("最大值", "SliceModeText");
        Play.Do("swipe -3 1 3 1");
        Is("1/1", "TotalSliceText");
        // Reaching the limit of one slice turns the mode text red.
        Assert.Equal(Color.red, Play.Get<Text>("SliceModeText").color);
        Play.Do("swipe 0 3 0 -1", "swipe 0.5 3 0.5 -1");
        Assert.Equal(2, Pieces.Length);
        Is("1/1", "TotalSliceText");
        // Swipes past the limit cut nothing and play no slice sound.
        Assert.Equal(1, Play.Count("SFX plays slice"));
        Assert.False(Play.Active("MessagePanel"));
        Play.Do("swipe -0.5 3 -0.5 -1");
        Assert.Equal(2, Pieces.Length);
        // The third refused try opens the tutorial.
        Assert.True(Play.Active("MsgTutPanel"));
        Is("1/1", "MsgSliceText");
        Play.NoErrors();
    }

    // Rule: collected pieces raise the percentage of the block mass; the level ends at its target.
    [Fact]
    public void Mode2Percentage()
    {
        Play.Start(Passed(2, 3));
        Open(3);
        Play.Do(Close.Append("swipe -0.5 3 -0.5 -1").ToArray());
        Is("0/50", "TotalMassText");
        Block[] pieces = Pieces.OrderBy(p => p.rigidbody.mass).ToArray();
        GameObject collector = Play.Find("Collector");
        // The trigger is sent straight to the collector, with the lighter piece first.
        collector.SendMessage("OnTriggerEnter2D", pieces[0].GetComponent<Collider2D>());
        Play.Do("wait 1");
        // The lighter piece is a quarter of the block, so 25 toward a target of 50.
        Is("25/50", "TotalMassText");
        Assert.False(Play.Active("ResultPanel"));
        collector.SendMessage("OnTriggerEnter2D", pieces[1].GetComponent<Collider2D>());
        Play.Do("wait 2.5");
        // 25 + 75 = 100 passes the target, and the level ends with 3 medals.
        Is("100/50", "TotalMassText");
        Result(3);
        Assert.Equal(3, Star(3));
        Play.NoErrors();
    }

    // Rule: a chapter end shows the chapter-complete message first; after level 448 the coming-soon one.
    [Fact]
    public void ChapterEnd()
    {
        // Levels 1 to 448 are passed with 2 medals each, and both tutorials are marked as shown.
        Play.Start(Passed(448, 2, ",\"IsMode1TutorialShown\":1,\"IsSliceLitmitTutorialShown\":1"));
        Open(28);
        Play.Do("swipe -3 1 3 1", "trigger Star Block", "wait 2.5", "press ResultPanel NextLevel", "wait 1");
        Assert.True(Play.Active("MsgCongratPanel"));
        // 84 is 28 levels times three. 57 is 27 levels at 2 plus the 3 just earned on level 28.
        Assert.Contains("57/84 个奖牌", Play.Text("MsgBody2"));
        Assert.Contains("SFX plays win", Play.Log);
        Is("<color=#878787>0</color>28", "LevelNumberText");
        Play.Do(Close);
        // The level number changes to 29 only after the chapter message is closed.
        Is("<color=#878787>0</color>29", "LevelNumberText");
        Play.Do(Back);
        Open(449);
        Play.Do("trigger StarBox ZoneArea", "trigger StarBox2 Zone2Area", "wait 3.5", "press ResultPanel NextLevel", "wait 1");
        Assert.True(Play.Active("MessagePanel"));
        Assert.Contains("后续关卡正在制作中", Play.Text("MsgBody"));
        // A three-digit number needs no grey padding.
        Is("450", "LevelNumberText");
        Play.NoErrors();
    }
}
