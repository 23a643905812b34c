/*
 * Checks hints, skips, rewarded-ad counters and store answers. Start writes a prefs.json that
 * marks normal level 5 as passed with 3 stars, plus any extra keys given. Tests open levels, press
 * panel buttons through Play.Do, and read the results from button texts, PlayerPrefs and the
 * shared log. An ad is counted each time the rewarded-ad line appears in the log. A shown hint is
 * counted by the PointA transforms across all scene roots. Some tests call Start twice to compare
 * ads on and ads off.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests
{
    /// <summary>
    /// p is pasted inside the JSON object, so it must begin with a comma. For example,
    /// ",\"TotalHint\":0" gives {"LevelStar_Normal_5":3,"TotalHint":0}.
    /// </summary>
    static void Start(string p = "") => Play.Start(d => File.WriteAllText(d + "/prefs.json", "{\"LevelStar_Normal_5\":3" + p + "}"));

    /// <summary>
    /// Counts every transform named PointA under all roots. Each hint on screen adds one, so 0
    /// means no hint is shown.
    /// </summary>
    static int Shown() => Host.Roots.Sum(r => r.GetComponentsInChildren<Transform>().Count(t => t.name == "PointA"));
    static void Do(params string[] c) => Play.Do(c);
    /// <summary>
    /// none is returned when the key is missing. Tests pass -1 to tell an absent key from a stored
    /// 0.
    /// </summary>
    static int Pref(string key, int none = 0) => PlayerPrefs.GetInt(key, none);

    /// <summary>
    /// L0 is the grey zero padding in front of the level number, so L0 + "2" is how level 2
    /// displays.
    /// </summary>
    const string L0 = "<color=#878787>00</color>", OpenHints = "press GameUI ShowHintPanel", OpenSkips = "press GameUI ShowSkipPanel";
    /// <summary>
    /// Splitting on the marker yields one more piece than there are matches, so subtracting 1 gives
    /// the number of rewarded ads shown.
    /// </summary>
    static int Ads => Play.Log.Split("[U8SDK] ShowIncentivizeAds").Length - 1;

    // Job 1: one hint spent; the numbered dashed line and the hint sound.
    [Fact]
    public void UseHint_SpendsOneShowsLine()
    {
        Start();
        Play.OpenLevel(GameMode.normal, 6);
        Do(OpenHints);
        // With hints in stock there is no video icon, and the ad progress reads 0/10.
        Assert.False(Play.Active("HintPanelWatchVideoIcon"));
        Assert.Equal("0/10", Play.Text("HintPanelHintPriceText"));
        Assert.Equal(0, Shown());
        int lines = Max2D.linesDrawn;
        Do("press HintPanel UseHint", "wait 1");
        // Stock starts at 3, so one use leaves 2.
        Assert.Equal("2", Play.Text("HintButtonText"));
        Assert.Equal(1, Shown());
        Assert.Equal("1", Play.Get<TextMesh>("Number").text);
        // The line counter must rise, showing that the dashed hint line was drawn.
        Assert.True(Max2D.linesDrawn > lines);
        Assert.Contains("plays hint", Play.Log);
        Play.NoErrors();
    }

    // Job 2: a skip passes the level without medals and opens the next one.
    [Fact]
    public void UseSkip_PassesLevel()
    {
        Start();
        Play.OpenLevel(GameMode.normal, 1);
        Do(OpenSkips, "press SkipPanel UseSkip", "wait 1");
        Assert.Equal("2", Play.Text("SkipButtonText"));
        // Using -1 as the default proves the key was written as 0: a skip records zero medals.
        Assert.Equal(0, Pref("LevelStar_Normal_1", -1));
        Assert.Equal(L0 + "2", Play.Text("LevelNumberText"));
        Play.NoErrors();
    }

    // Job 3: no hint left: a failed or unfinished ad gives its message only; a watched one the hint.
    [Fact]
    public void NoHint_OnlyWatchedAdGivesIt()
    {
        Start(",\"TotalHint\":0");
        Play.OpenLevel(GameMode.normal, 6);
        // With the network off, the ad request fails and the failure message appears.
        Do("net off", OpenHints);
        Assert.True(Play.Active("HintPanelWatchVideoIcon"));
        Do("press HintPanel UseHint", "wait 1");
        Assert.Equal("广告播放失败，请检查网络连接", Play.Text("MsgBody"));
        Do("press MessagePanel Close", "wait 1", "net on");
        // Calls the incomplete-ad callback directly, as if the ad were closed early. No hint may
        // appear and adhint stays 0.
        U8SDKInterface.Instance.OnIncompleteCallback("");
        Assert.Equal("广告播放未完成，获得奖励失败", Play.Text("MsgBody"));
        Assert.Equal(0, Shown());
        Assert.Equal(0, Pref("adhint"));
        // Waits 181 s, past the three-minute ad timer, before trying again. This ad completes and
        // grants the hint and one adhint.
        Do("press MessagePanel Close", "wait 181", OpenHints, "press HintPanel UseHint", "wait 1.5");
        // Both attempts reached the ad SDK: the one that failed offline and the one watched to the
        // end.
        Assert.Equal(2, Ads);
        Assert.Equal(1, Shown());
        Assert.Equal(1, Pref("adhint"));
        // A new three-minute countdown starts, so about a second later the text reads 02:5x.
        Assert.StartsWith("02:5", Play.Text("HintAdText"));
        Play.NoErrors();
    }

    // Job 4: three medals: a free hint for an ad, then the next level.
    [Fact]
    public void ThreeMedals_FreeHint()
    {
        Start();
        Play.OpenLevel(GameMode.normal, 1);
        // The swipe and the star trigger finish level 1 with three medals, which shows the
        // free-hint button.
        Do("swipe -3 1 3 1", "trigger Star Block", "wait 2");
        Assert.True(Play.Active("FreeHintButton"));
        Do("press ResultPanel WatchAdFreeHint", "wait 1");
        Assert.Equal(1, Ads);
        // The free hint adds one to the default 3, giving 4, and the game moves on to level 2.
        Assert.Equal("4", Play.Text("HintButtonText"));
        Assert.Equal(L0 + "2", Play.Text("LevelNumberText"));
        Play.NoErrors();
    }

    // Job 5: ten ads buy the packs: 15 hints, 10 skips.
    [Fact]
    public void GetMore_TenAdsGivePack()
    {
        // Ten stored ads on each counter make both Get More buttons buy a pack instead of playing
        // a video.
        Start(",\"adhint\":10,\"adskip\":10");
        Play.OpenLevel(GameMode.normal, 1);
        Do(OpenHints);
        Assert.Equal("10/10", Play.Text("HintPanelHintPriceText"));
        Assert.Equal("bg_new", Play.Get<Image>("HintPanelHint").sprite.name);
        Do("press HintPanel GetMoreHint", "wait 1", OpenSkips);
        Assert.Equal("10/10", Play.Text("SkipPanelSkipPriceText"));
        Do("press SkipPanel GetMoreSkip", "wait 1");
        // Stock becomes 3 + 15 = 18 hints and 3 + 10 = 13 skips. Both counters reset to 0 and no
        // ad plays.
        Assert.Equal("18", Play.Text("HintButtonText"));
        Assert.Equal("13", Play.Text("SkipButtonText"));
        Assert.Equal(0, Pref("adhint"));
        Assert.Equal(0, Pref("adskip"));
        Assert.Equal(0, Ads);
        Play.NoErrors();
    }

    // Job 6: a minute on a level opens stuck help; its hint ends the wait.
    [Fact]
    public void Stuck_HelpAfterAMinute()
    {
        Start();
        Play.OpenLevel(GameMode.normal, 6);
        // 58 s is still under a minute; 3 more seconds pass it.
        Do("wait 58");
        Assert.False(Play.Active("HintPanelStuck"));
        Do("wait 3");
        Assert.True(Play.Active("HintPanelStuck"));
        Assert.Equal("0/10", Play.Text("StuckHintPriceText"));
        Do("press HintPanelStuck ShowHint", "wait 1");
        Assert.False(Play.Active("HintPanelStuck"));
        Assert.Equal(1, Shown());
        // Showing the hint from the stuck panel spends one of the default 3.
        Assert.Equal(2, Pref("TotalHint"));
        // Another full minute passes with the panel staying shut.
        Do("wait 61");
        Assert.False(Play.Active("HintPanelStuck"));
        Play.NoErrors();
    }

    // Job 7: store prices; buying answers unpaid; offline, the connection message.
    [Fact]
    public void Store_PricesUnpaidOffline()
    {
        Start();
        Do("press Settings Active");
        Assert.Equal("¥12.00", Play.Text("SettingsRemoveAdPRiceTExt"));
        Assert.Equal("¥30.00", Play.Text("SettingsPremiumPriceText"));
        // Purchases never complete in this environment, so buying ends with the unpaid message.
        Do("press Settings RemoveAd", "wait 1");
        Assert.Equal("购买未完成", Play.Text("MsgBody"));
        // Offline, the leaderboard button opens the message panel with its connection sub-panel.
        Do("press MessagePanel Close", "wait 1", "net off", "press Menu ShowLeaderBoard", "wait 1");
        Assert.True(Play.Active("MessagePanel"));
        Assert.True(Play.Active("MsgConnectionPanel"));
        Play.NoErrors();
    }

    // Job 8: the ad chain inited; the interstitial between levels through it to the ad SDK; none with ads off.
    [Fact]
    public void Ads_InterstitialThroughChain()
    {
        Start();
        // The ad controller's start-up is logged, but no interstitial appears until a level opens.
        Assert.Contains("INIT IS ADS CONTROLLER", Play.Log);
        Assert.DoesNotContain("SHOW INTER IS", Play.Log);
        Play.OpenLevel(GameMode.normal, 1);
        // The newline shows the controller's line and the SDK call are logged back to back.
        Assert.Contains("SHOW INTER IS\n[U8SDK] ShowInterstitialAds", Play.Log);
        Play.NoErrors();
        // A restart with UsingAd 0 must show no interstitial at all.
        Start(",\"UsingAd\":0");
        Play.OpenLevel(GameMode.normal, 1);
        Assert.DoesNotContain("ShowInterstitialAds", Play.Log);
    }

    // Rule: after an ad, 3 minutes counted on the buttons, with no ad (Get More neither) and nothing given.
    [Fact]
    public void AdTimer_ThreeMinutes()
    {
        // With no hints or skips, UseSkip falls back to a rewarded ad. That raises adskip and
        // starts a three-minute timer shown on both buttons.
        Start(",\"TotalHint\":0,\"TotalSkip\":0");
        Play.OpenLevel(GameMode.normal, 1);
        Do(OpenSkips, "press SkipPanel UseSkip", "wait 1.5");
        Assert.Equal(1, Pref("adskip"));
        Assert.StartsWith("02:5", Play.Text("SkipAdText"));
        Assert.StartsWith("02:5", Play.Text("HintAdText"));
        int lines = Max2D.linesDrawn;
        // At about 100 s into the timer, UseHint must play no ad and draw no line; the panel stays
        // open.
        Do("wait 100", OpenHints, "press HintPanel UseHint", "wait 1");
        Assert.True(Play.Active("HintPanel"));
        Do("press HintPanel GetMoreHint", "wait 1", OpenSkips, "press SkipPanel GetMoreSkip", "wait 1");
        // Still only the first ad has played, so the Get More buttons also wait for the timer.
        Assert.Equal(1, Ads);
        Assert.Equal(lines, Max2D.linesDrawn);
        Assert.Equal(0, Pref("adhint"));
        // 100 + 80 s passes 180 s. The button shows its plain label again and the next UseHint
        // plays an ad.
        Do("wait 80");
        Assert.Equal("提示", Play.Text("HintAdText"));
        Do(OpenHints, "press HintPanel UseHint", "wait 1");
        Assert.Equal(2, Ads);
        Assert.Equal(1, Pref("adhint"));
        Play.NoErrors();
    }

    // Rule: 9 ads play a video, not a pack; a pack takes 10 and keeps the rest.
    [Fact]
    public void Packs_TakeTenKeepRest()
    {
        // adhint 9 is one short of a pack, so Get More plays a video, raises adhint to 10 and
        // shows the hint. adskip 12 buys a pack and keeps 2.
        Start(",\"adhint\":9,\"adskip\":12");
        Play.OpenLevel(GameMode.normal, 6);
        Do(OpenHints, "press HintPanel GetMoreHint", "wait 1");
        Assert.Equal(1, Ads);
        Assert.Equal(10, Pref("adhint"));
        // The hint stock stays at 3 (or absent) because the video's hint is shown rather than
        // stocked.
        Assert.Equal(3, Pref("TotalHint", 3));
        Assert.Equal(1, Shown());
        Do(OpenSkips, "press SkipPanel GetMoreSkip", "wait 1");
        // Buying the skip pack played no ad, so the ad count is still 1.
        Assert.Equal(1, Ads);
        Assert.Equal("13", Play.Text("SkipButtonText"));
        Assert.Equal(2, Pref("adskip"));
        Play.NoErrors();
    }

    // Rule: a level's hint is paid once; another level costs one.
    [Fact]
    public void HintMemory_PaidOnce()
    {
        Start();
        Play.OpenLevel(GameMode.normal, 6);
        // Retry removes the drawn hint. Pressing Hint again shows it, and the count of 2 proves
        // only the first press paid.
        Do("press GameUI Hint", "wait 0.5", "press GameUI Retry", "wait 1");
        Assert.Equal(0, Shown());
        Do("press GameUI Hint", "wait 0.5");
        Assert.Equal(1, Shown());
        Assert.Equal("2", Play.Text("HintButtonText"));
        // Skipping to level 7 and using a hint there costs one more (2 to 1) and records
        // LevelHint_Normal_7.
        Do("press GameUI Skip", "wait 1", "press GameUI Hint", "wait 0.5");
        Assert.Equal(L0 + "7", Play.Text("LevelNumberText"));
        Assert.Equal("1", Play.Text("HintButtonText"));
        Assert.Equal(1, Pref("LevelHint_Normal_7"));
        Play.NoErrors();
    }

    // Rule: challenge hints are paid one by one, the camera on each; then free.
    [Fact]
    public void ChallengeHints_OneByOne()
    {
        // 200 unlocked normal levels pass the gate that blocks challenge levels at 160.
        Start(",\"TotalUnlockedLevel_Normal\":200");
        Play.OpenLevel(GameMode.challenge, 1);
        // The first press costs one (3 to 2) and stores LevelSingleHint_Challenge_1 as 0, while
        // the level's full hint flag stays 0.
        Do("wait 10", "press GameUI Hint", "wait 3");
        Assert.Equal(2, Pref("TotalHint"));
        Assert.Equal(0, Pref("LevelSingleHint_Challenge_1", -1));
        Assert.Equal(0, Pref("LevelHint_Challenge_1"));
        Assert.Equal(1, Shown());
        // The scroller follows the camera to each hint in turn: near 0.1 for the first and near
        // 0.7 for the second.
        Assert.InRange(Play.Get<Slider>("Scroller").value, 0.05f, 0.15f);
        Do("press GameUI Hint", "wait 3");
        Assert.Equal(1, Pref("TotalHint"));
        // After the second paid hint, the level's hint flag is set.
        Assert.Equal(1, Pref("LevelHint_Challenge_1"));
        Assert.Equal(2, Shown());
        Assert.InRange(Play.Get<Slider>("Scroller").value, 0.65f, 0.75f);
        // After Retry, hints already paid for come back free: stock stays 1 and two hints show.
        Do("press GameUI Hint", "press GameUI Retry", "wait 10", "press GameUI Hint", "wait 3");
        Assert.Equal(1, Pref("TotalHint"));
        Assert.Equal(2, Shown());
        Play.NoErrors();
    }

    // Rule: buying or restoring answers unpaid; the ads stay on.
    [Fact]
    public void UnpaidStore_AdsStay()
    {
        Start();
        Do("press Menu RemoveAds", "wait 1");
        Assert.Equal("购买未完成", Play.Text("MsgBody"));
        // Restore goes through the store too and also ends with the unpaid message.
        Do("press MessagePanel Close", "wait 1", "press Settings Active", "press Settings Restore", "wait 1");
        Assert.Contains("[Store] Restore", Play.Log);
        Assert.Equal("购买未完成", Play.Text("MsgBody"));
        // Ads stay on, so the next level still shows an interstitial.
        Assert.True(PrefInfo.IsUsingAd());
        Play.OpenLevel(GameMode.normal, 1);
        Assert.Contains("SHOW INTER IS\n[U8SDK] ShowInterstitialAds", Play.Log);
        Play.NoErrors();
        Start(",\"UsingAd\":0");
        Play.OpenLevel(GameMode.normal, 1);
        Assert.DoesNotContain("ShowInterstitialAds", Play.Log);
    }
}
