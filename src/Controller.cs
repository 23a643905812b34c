/*
 * Boots the game and moves the player between the menu and gameplay. Awake stores this object in
 * the static Instance, wires the rewarded-ad callbacks, starts repeating banner ads, loads
 * hardest-mode unlocked levels and player-passed lists from stored JSON (falling back to
 * serialized default JSON), seeds missing per-mode unlocked-level prefs, then builds the menu and
 * sets up the daily challenge. ActiveGame and PrepareMenu hand control between menuController and
 * gameController, each hiding one side and showing the other. The static per-mode tables are
 * indexed by the integer value of GameMode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Controller : MonoBehaviour {
	/// <summary>
	/// Indexed by (int)GameMode, and totalLevelList keeps each entry equal to levels-per-chapter
	/// times chapters: 28*20=560, 6*9=54, 18*1=18, 16*2=32.
	/// </summary>
	public static int[] totalLevelPerChapterList = new int[] { 28, 6, 18, 16 };
	public static int[] totalChapterList = new int[] { 20, 9, 1, 2 };
	public static int[] totalLevelList = new int[] { 560, 54, 18, 32 };
	public static string[] chapterNames = new string[] { "普通", "章节", "每日", "万圣节", "海洋" };
	public static int TOTAL_MODE = 5;
	public static double dailyWaitTime = 24;
	/// <summary>
	/// These three IDs are indices into backGroundColors and themeMaterials, so both arrays need
	/// more than 37 entries whenever those modes are drawn.
	/// </summary>
	public static int hardestModeID = 35;
	public static int dailyModeID = 36;
	public static int halloweenModeID = 37;
	/// <summary>
	/// Rebuilt from JSON in Awake. Read with a fallback through GetHardestLevelModeUnlockedLevel.
	/// </summary>
	public static List<int> hardestModeUnlockedLevels = new List<int>();
	public static string storeLink = "https://social.example/studio";
	public static string storeLink_IOS = "https://store.example/app/cut-it";
	public static string fanpageLink = "https://social.example/studio";
	public static int versionCode = 47;
	public static bool TEST_MODE = false;
	public static bool TEST_MODE_HINT = false;
	public static bool TEST_FUNCTION_MODE = false;
	/// <summary>
	/// Fallback JSON array texts for GetValue when the stored player-passed data cannot be parsed.
	/// </summary>
	public string json;
	public string json_daily;
	public string defaultUnlockedLevelsJson;
	public List<string> hardestPlayerPassedTotal = new List<string>();
	public List<string> dailyPlayerPassedTotal = new List<string>();
	public Material[] themeMaterials;
	public Color[] themeMedalColors;
	public List<int> tutorialLevelList = new List<int>();
	public Color[] backGroundColors;
	[SerializeField]
	public MenuController menuController;
	[SerializeField]
	public GameController gameController;
	public MessagePanel messagePanel;
	public GameObject title;
	public PremiumPanel premiumPanel;
	public GameMode currentGameMode;
	public DailyChallengeManager dailyChallengeManager;
	public CloudSavingPanel cloudSavingPanel;
	public SignIn signIn;
	public Boolean adState = true;
	public bool isShowLogoText = false;
	public static string[,] congratTexts = { { "你能做的更好的", "好吧，再试一次", "再试试", "真的吗？", "不咋样" }, { "很好", "还需要努力", "加油", "不错", "好" }, { "非常好", "哇，太棒了", "完美", "加把劲", "切的好" } };
	public static Controller Instance { get; set; }
	private void Awake() {
		Instance = this;
		Umeng.Analytics.SetLogEnabled(true);
		U8SDKCallback.InitCallback ();
		// A completed ad grants its reward through MasterControl. The two callbacks below only
		// show an error message.
		U8SDKInterface.Instance.OnCompleteCallback = delegate (string msg) {
			MasterControl.Instance.OnRewardedAd();
		};
		U8SDKInterface.Instance.OnIncompleteCallback = delegate (string msg) {
			Instance.messagePanel.SetUp("抱歉", "广告播放未完成，获得奖励失败", "稍后重试");
			Instance.messagePanel.Active();
		};

		U8SDKInterface.Instance.OnFailedToShowCallback = delegate (string msg) {
			Instance.messagePanel.SetUp("抱歉", "广告播放失败，请检查网络连接", "稍后重试");
			Instance.messagePanel.Active();
		};
		U8SDKInterface.Instance.InitAds ();
		U8SDKInterface.Instance.ShowBannerAds ();
		// Called by method name, so renaming ShowBannerAds stops the refresh without a compile
		// error. It first fires after 0.2 s, then every 45 s.
		InvokeRepeating("ShowBannerAds", 0.2f, 45);

        try
        {
            // Bad stored JSON falls back to defaultUnlockedLevelsJson inside GetValue. Any other
            // exception is only logged, and startup continues.
            SetHardestLevelModeUnlockedLevel(GetValue(PrefInfo.GetLastUnlockedLevelsData(), defaultUnlockedLevelsJson));
            SetUpPlayerPassedData(PrefInfo.GetLastPlayerPassedData());
        }
        catch 
        {
            Debug.Log("LOI 2412412512");
        }
        

		FetchTotalUnlockedLevel();
		title.SetActive(true);
		// On a mismatched app identifier the player is sent to the store, but the rest of startup
		// still runs.
		if (!CheckBundleId()) {
			MasterControl.Instance.ToStore();
		}
		PrepareMenu(true);
		dailyChallengeManager.SetUp();
		System.GC.Collect();
	}

	public void ShowBannerAds()
	{
		U8SDKInterface.Instance.ShowBannerAds ();
	}

	public void FetchTotalUnlockedLevel()
	{
		// Loops over the five mode values 0 to 4. It writes only when the key is absent, so
		// existing progress is kept, and the seed value is the finished-level count.
		for (int i = 0; i < Controller.TOTAL_MODE; i++) {
			GameMode mode = (GameMode)i;
			if (!PlayerPrefs.HasKey ("TotalUnlockedLevel_" + PrefInfo.modeName[(int)mode])) {
				PrefInfo.SetTotalUnlockedLevel (PrefInfo.GetTotalFinishedLevel (mode), mode);
			}

		}
	}

	public bool CheckBundleId() {
		Debug.Log("BUNDLLE: " + Application.identifier);
		// Lowercasing first makes the comparison ignore case.
		if (Application.identifier.ToLower().Equals("com.zalrelixstudio.cutitdown")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// With first true the premium-flag block is skipped, because no level has been played yet.
	/// </summary>
	public void PrepareMenu(bool first = false) {
		try
		{
			// The try also covers an unset MenuController.Instance, which falls back to the
			// default theme.
			if (MenuController.Instance.currentSelectedMode == GameMode.halloween)
			{
				SoundManager.Instance.PlayMusic(SFX.halloweenTheme);
			} else {
				SoundManager.Instance.PlayMusic(SFX.theme);
			}
		} catch
        {
			SoundManager.Instance.PlayMusic(SFX.theme);
		}
		menuController.Clean();
		menuController.Show();
		menuController.SetUp();
		gameController.ui.Hide();

		gameController.Hide();
		// Errors while cleaning the game are logged and ignored, so the menu still appears.
		try {
			gameController.Clean();
		} catch {
			Debug.Log("ERROR 1012412");
		}
		if (!first && PrefInfo.IsUsingAd() ) {
			int level = gameController.selectedLevelData.level;
			// Each passed threshold also marks every lower one. For example, at level 160 with no
			// flags set, 200 fails, and 150 passes and sets flags for 150, 90 and 30. The later
			// iterations then find those flags already set.
			int[] levelNeedToUnlockPremium = new int[] {200, 150, 90, 30};
			for (int i = 0; i < levelNeedToUnlockPremium.Length; i++) {
				if(level >= levelNeedToUnlockPremium[i] && PlayerPrefs.GetInt("DidShowPremiumOnLevel_" + levelNeedToUnlockPremium[i], 0) == 0) {
					for (int j = i; j < levelNeedToUnlockPremium.Length; j++) {
						PlayerPrefs.SetInt("DidShowPremiumOnLevel_" + levelNeedToUnlockPremium[j], 1);
					}
				}
			}
		}
		
	}

	public static int GetVersionCode() {
		return versionCode;
	}

	public void ActiveGame(LevelData levelData) {

		// Both halloween and challenge need a normal-mode total above 160, that is at least 161.
		if (levelData.mode == GameMode.halloween && PrefInfo.GetTotalUnlockedLevel(GameMode.normal) <= 160 ) {
			Instance.messagePanel.SetUp("<size=15><color=#686868>在普通模式中</color></size>\n 通过<size=22><color=#FFAA3B>161 关</color></size><size=15><color=#686868>\n可以解锁该章节</color></size>", "稍后继续", "感谢");
			Instance.messagePanel.Active();
			return;
		}

		if (levelData.mode == GameMode.challenge && PrefInfo.GetTotalUnlockedLevel(GameMode.normal) <= 160) {
			Instance.messagePanel.SetUp("<size=15><color=#686868>在普通模式中</color></size>\n 通过<size=22><color=#FFAA3B>161 关</color></size><size=15><color=#686868>\n可以解锁该章节</color></size>", "稍后继续", "感谢");
			Instance.messagePanel.Active();
			return;
		}

		SoundManager.Instance.PlaySFX(SFX.openGame, 1.0f);
		menuController.Hide();
		gameController.Show();
		gameController.ui.Show();
		// Runs after the views are shown, so the game is set up while visible.
		PrepareGame(levelData);
		FacebookManager.Instance.LogLevel(levelData.level, levelData.mode);

		gameController.CheckStuck();

	}

	public void PrepareGame(LevelData levelData) {
		FireBaseManager.Instance.LogLevel(levelData.level, levelData.mode);
		SoundManager.Instance.PauseMusic();
		PrefInfo.SetSelectedLevel(levelData.level, levelData.mode);
		// Clears the previous board before SetUp builds the new level. The selected level is saved
		// first so it persists.
		gameController.Clean();
		gameController.SetUp(levelData);
		gameController.CheckAd();
	}

	/// <summary>
	/// Out-of-range modes map to 0 instead of throwing. GetTotalLevel and GetTotalChapter follow
	/// the same rule.
	/// </summary>
	public static int GetTotalLevelPerChapter(GameMode mode)
	{
		int totalLevel = 0;
		try
		{
			totalLevel = totalLevelPerChapterList[(int)mode];
		} catch {
			totalLevel = 0;
		}
		return totalLevel;
	}

	public void OpenSignPanel() {
		// Sign-in opens only when a network is reachable. Otherwise the connection message is
		// shown.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Instance.messagePanel.Connection();
			Instance.messagePanel.Active();
			return;
		}
		else {
			signIn.Active();
			return;
		}
	}

	public static int GetTotalLevel(GameMode mode) {
		int totalLevel = 0;
		try {
			totalLevel = totalLevelList[(int)mode];
		} catch {
			totalLevel = 0;
		}
		return totalLevel;
	}
	
	public static int GetTotalChapter(GameMode mode) {
		int totalChapter = 0;
		try {
			totalChapter = totalChapterList[(int)mode];
		} catch {
			totalChapter = 0;
		}
		return totalChapter;
	}
	 
	/// <summary>
	/// Normal mode picks the color by chapter. The other known modes use their fixed index, and any
	/// other mode uses index 0.
	/// </summary>
	public Color GetBackGroundColor(int chapter, GameMode mode) {
		if (mode == GameMode.normal) {
			return backGroundColors[chapter];
		} else if (mode == GameMode.hardest) {
			return backGroundColors[hardestModeID];
		} else if (mode == GameMode.challenge) {
			return backGroundColors[dailyModeID];
		} else if (mode == GameMode.halloween) {
			return backGroundColors[halloweenModeID];
		}
		return backGroundColors[0];
	}

	public Color GetThemeColor(GameMode mode) {
		// The chapter argument matters only for normal mode, so 0 here only affects that mode.
		return GetThemeColor(0, mode);
	}

	public Color GetThemeColor(int chapter, GameMode mode) {
		if (mode == GameMode.normal) {
			return themeMaterials[chapter].color;
		} else if (mode == GameMode.hardest) {
			return themeMaterials[hardestModeID].color;
		} else if (mode == GameMode.challenge) {
			return themeMaterials[dailyModeID].color;
		}
		else if (mode == GameMode.halloween)
			return themeMaterials[halloweenModeID].color;
		return themeMaterials[0].color;
	}

	public void SetUpPlayerPassedData(string value) {
		Debug.Log("DONE SETTING Data");
		hardestPlayerPassedTotal = GetValue(value, json);
	}

	public void SetUpPlayerPassedDataDaily(string value)
	{
		Debug.Log("DONE SETTING Data");
		dailyPlayerPassedTotal = GetValue(value, json_daily);
	}

	/// <summary>
	/// Turns a JSON array into strings via ToString per element, e.g. "[3,5]" gives "3","5" and
	/// "[]" gives an empty list. On any exception it parses defaultValue with itself as the
	/// fallback.
	/// </summary>
	public static List<string> GetValue(string json, string defaultValue) {
		List<string> levels = new List<string>();
		try {
			JsonData jd = JsonMapper.ToObject(json);
			for (int i = 0; i < jd.Count; i++) {

				levels.Add(jd[i].ToString());

			}
		} catch(Exception e) {
			Debug.Log("LOI DOC JSON: " + e.ToString());
			return GetValue(defaultValue, defaultValue);
		}

		return levels;
	}

	/// <summary>
	/// Returns 10000 when id is outside the loaded list.
	/// </summary>
	public static int GetHardestLevelModeUnlockedLevel(int id) {
		try {
			return hardestModeUnlockedLevels[id];
		} catch {
			return 10000;
		}
	}

	/// <summary>
	/// Overwrites an existing entry only. An id outside the list throws rather than growing it.
	/// </summary>
	public static void SetHardestLevelModeUnlockedLevel(int id, int value) {
		hardestModeUnlockedLevels[id] = value;
	}

	/// <summary>
	/// Replaces the whole list. int.Parse throws on a non-numeric entry, leaving the entries added
	/// so far.
	/// </summary>
	public static void SetHardestLevelModeUnlockedLevel(List<string> values) {
		hardestModeUnlockedLevels.Clear();
		for (int i = 0; i < values.Count; i++) {
			hardestModeUnlockedLevels.Add(int.Parse(values[i]));
		}
	}

	public static string GetStoreLink() {
		return storeLink;
	}
}
