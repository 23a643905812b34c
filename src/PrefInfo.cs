/*
 * Reads and writes progress and settings in PlayerPrefs, building every per-level key as prefix +
 * mode name + "_" + level. Finished counts and star totals are computed by walking levels 1 to the
 * mode's level count from Controller and reading each star key. SetDataFromSave restores these
 * same keys from a cloud save in one pass and flushes them with PlayerPrefs.Save.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's saved progress, kept in PlayerPrefs. Keys are built from modeName, so
/// "TotalUnlockedLevel_Normal" is the normal mode's counter. A level's star key holds -1 (or is
/// missing) until the level is passed.
/// </summary>
public static class PrefInfo
{
    /// <summary>
    /// Name indexes this array with (int)mode, so its order must match GameMode, and a mode whose
    /// value is 5 or more throws IndexOutOfRangeException.
    /// </summary>
    public static string[] modeName = new string[] { "Normal", "Hardest", "Challenge", "Halloween", "Christmas" };

    static string Name(GameMode mode)
    {
        return modeName[(int)mode];
    }

    static string LevelKey(string prefix, int level, GameMode mode)
    {
        // With Name giving "Hardest", prefix "LevelStar_" and level 12 give
        // "LevelStar_Hardest_12".
        return prefix + Name(mode) + "_" + level;
    }

    public static int GetTotalUnlockedLevel(GameMode mode)
    {
        return PlayerPrefs.GetInt("TotalUnlockedLevel_" + Name(mode), 0);
    }

    public static void SetTotalUnlockedLevel(int value, GameMode mode)
    {
        PlayerPrefs.SetInt("TotalUnlockedLevel_" + Name(mode), value);
    }

    public static int GetTotalFinishedLevel(GameMode mode)
    {
        int total = 0;
        int totalLevel = Controller.GetTotalLevel(mode);
        for (int level = 1; level <= totalLevel; level++)
        {
            // Counts passed levels only, so a level with a stored 0 stars still counts, while
            // level 0 is never visited.
            if (IsThisLevelUnlocked(level, mode))
            {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// True when the level was passed. Level 0 counts as passed, so level 1 is always playable.
    /// </summary>
    public static bool IsThisLevelUnlocked(int level, GameMode mode)
    {
        if (level == 0)
        {
            return true;
        }
        // A missing key reads as -1 and so as not passed; any stored value from 0 up means passed.
        return PlayerPrefs.GetInt(LevelKey("LevelStar_", level, mode), -1) >= 0;
    }

    public static int GetTotalStarForLevel(int level, GameMode mode)
    {
        // Clamped so the -1 of an unpassed level adds nothing to GetTotalStar or
        // GetTotalStarForChapter.
        return Mathf.Max(0, PlayerPrefs.GetInt(LevelKey("LevelStar_", level, mode), -1));
    }

    /// <summary>
    /// Stores the stars and so marks the level as passed.
    /// </summary>
    public static void SetTotalStarForLevel(int level, GameMode mode, int totalStar)
    {
        // A negative count is stored as 0, so writing stars can never turn a level back into
        // unpassed.
        PlayerPrefs.SetInt(LevelKey("LevelStar_", level, mode), Mathf.Max(0, totalStar));
    }

    public static int GetTotalStar(GameMode mode)
    {
        int total = 0;
        int totalLevel = Controller.GetTotalLevel(mode);
        for (int level = 1; level <= totalLevel; level++)
        {
            total += GetTotalStarForLevel(level, mode);
        }
        return total;
    }

    /// <summary>
    /// chapter counts from 1.
    /// </summary>
    public static int GetTotalStarForChapter(int chapter, GameMode mode)
    {
        int perChapter = Controller.GetTotalLevelPerChapter(mode);
        int total = 0;
        // With 20 levels per chapter, chapter 2 sums levels 21 to 40; chapter 1 starts at level 1.
        for (int level = (chapter - 1) * perChapter + 1; level <= chapter * perChapter; level++)
        {
            total += GetTotalStarForLevel(level, mode);
        }
        return total;
    }

    public static int GetSelectedLevel(GameMode mode)
    {
        // Level 1 is selected until the player picks another.
        return PlayerPrefs.GetInt("SelectedLevel_" + Name(mode), 1);
    }

    public static void SetSelectedLevel(int level, GameMode mode)
    {
        PlayerPrefs.SetInt("SelectedLevel_" + Name(mode), level);
    }

    public static int GetTotalHint()
    {
        // A player who has never stored a value starts with 3 hints; skips below start the same
        // way.
        return PlayerPrefs.GetInt("TotalHint", 3);
    }

    public static void SetTotalHint(int value)
    {
        PlayerPrefs.SetInt("TotalHint", value);
    }

    public static int GetTotalSkip()
    {
        return PlayerPrefs.GetInt("TotalSkip", 3);
    }

    public static void SetTotalSkip(int value)
    {
        PlayerPrefs.SetInt("TotalSkip", value);
    }

    public static bool IsUsingAd()
    {
        // A missing key means ads are on; MasterControl's purchase callback writes 0 to turn them
        // off.
        return PlayerPrefs.GetInt("UsingAd", 1) == 1;
    }

    public static bool GetRemindUpdate(int version)
    {
        // One key per version, so dismissing one version's reminder does not silence the next one.
        return PlayerPrefs.GetInt("RemindUpdate_" + version, 0) == 1;
    }

    public static void SetRemindUpdate(int version)
    {
        PlayerPrefs.SetInt("RemindUpdate_" + version, 1);
    }

    /// <summary>
    /// The time the next daily level opens; defaultTime when none is stored.
    /// </summary>
    public static DateTime GetNextLevelTime(DateTime defaultTime)
    {
        long binary;
        // The value is DateTime.ToBinary as text, which keeps the DateTimeKind; an empty or
        // unparsable string falls back to defaultTime.
        if (long.TryParse(PlayerPrefs.GetString("NextLevelTime", string.Empty), out binary))
        {
            return DateTime.FromBinary(binary);
        }
        return defaultTime;
    }

    public static DateTime SetNextLevelTime(DateTime time)
    {
        PlayerPrefs.SetString("NextLevelTime", time.ToBinary().ToString());
        // Returning the time lets a caller store and use it in one expression.
        return time;
    }

    public static int GetHardestModePhase()
    {
        return PlayerPrefs.GetInt("HardestModePhase", 0);
    }

    public static void SetHardestModePhase(int phase)
    {
        PlayerPrefs.SetInt("HardestModePhase", phase);
    }

    public static bool IsHintUsedForThisLevel(int level, GameMode mode)
    {
        return PlayerPrefs.GetInt(LevelKey("LevelHint_", level, mode), 0) == 1;
    }

    public static void SetLevelHint(int level, GameMode mode)
    {
        PlayerPrefs.SetInt(LevelKey("LevelHint_", level, mode), 1);
    }

    public static bool GetReceivedFreeHint(int level, GameMode mode)
    {
        return PlayerPrefs.GetInt(LevelKey("FreeHint_", level, mode), 0) == 1;
    }

    public static int GetLevelSingleHint(int level, GameMode mode)
    {
        // -1 means no value was ever stored for this level.
        return PlayerPrefs.GetInt(LevelKey("LevelSingleHint_", level, mode), -1);
    }

    public static int SetLevelSingleHint(int level, GameMode mode, int value)
    {
        PlayerPrefs.SetInt(LevelKey("LevelSingleHint_", level, mode), value);
        return value;
    }

    /// <summary>
    /// The unlocked-levels list last fetched from the remote config (JSON), "" before any fetch.
    /// </summary>
    public static string GetLastUnlockedLevelsData()
    {
        return PlayerPrefs.GetString("LastUnlockedLevelsData", string.Empty);
    }

    public static void SetLastUnlockedLevelsData(string value)
    {
        PlayerPrefs.SetString("LastUnlockedLevelsData", value);
    }

    /// <summary>
    /// The player-passed counts last fetched from the remote config (JSON), "" before any fetch.
    /// </summary>
    public static string GetLastPlayerPassedData()
    {
        return PlayerPrefs.GetString("LastPlayerPassedData", string.Empty);
    }

    public static void SetLastPlayerPassedData(string value)
    {
        PlayerPrefs.SetString("LastPlayerPassedData", value);
    }

    /// <summary>
    /// Writes a cloud save back into PlayerPrefs. The level arrays are the modes 0 to 3 in order;
    /// a null array is skipped. Returns false only when there is no save.
    /// </summary>
    public static bool SetDataFromSave(UserSaveData data)
    {
        if (data == null)
        {
            return false;
        }

        // The array's position becomes the GameMode through the cast below, so this order must
        // follow GameMode's values 0 to 3; the fifth modeName entry has no array here and keeps
        // whatever is stored.
        LevelSaveData[][] levelDatas = new LevelSaveData[][] {
            data.levelDatas_Normal,
            data.levelDatas_Hardest,
            data.levelDatas_Daily,
            data.levelDatas_Halloween
        };

        for (int i = 0; i < levelDatas.Length; i++)
        {
            if (levelDatas[i] == null)
            {
                continue;
            }
            GameMode mode = (GameMode)i;
            for (int j = 0; j < levelDatas[i].Length; j++)
            {
                LevelSaveData levelData = levelDatas[i][j];
                if (levelData == null)
                {
                    continue;
                }
                // Writing stars also marks the level as passed, since any stored value from 0 up
                // counts.
                SetTotalStarForLevel(levelData.level, mode, levelData.totalStar);
                // Written directly because SetLevelHint can only store 1, and a save with no hint
                // must be able to write 0.
                PlayerPrefs.SetInt(LevelKey("LevelHint_", levelData.level, mode), levelData.hint ? 1 : 0);
                PlayerPrefs.SetInt(LevelKey("FreeHint_", levelData.level, mode), levelData.didReceiveFreeHint ? 1 : 0);
                // The save's multipleHint goes into the single-hint key.
                SetLevelSingleHint(levelData.level, mode, levelData.multipleHint);
            }
            // The unlocked count is the array's length, not the highest level number in it: 7
            // entries set 7 even if some were null and skipped.
            SetTotalUnlockedLevel(levelDatas[i].Length, mode);
        }

        SetTotalHint(data.totalHint);
        SetTotalSkip(data.totalSkip);
        SetHardestModePhase(data.hardestModePhase);

        DateTime nextLevelTime;
        // If the text does not parse, the NextLevelTime already stored is kept.
        if (DateTime.TryParse(data.nextLevelTime, out nextLevelTime))
        {
            SetNextLevelTime(nextLevelTime);
        }

        PlayerPrefs.SetInt("LikeFanPage", data.likeFanpage ? 1 : 0);
        PlayerPrefs.SetInt("ShareGame", data.shareGame ? 1 : 0);
        PlayerPrefs.SetInt("InviteGame", data.inviteGame ? 1 : 0);
        PlayerPrefs.SetInt("UsingAd", data.isUsingAds ? 1 : 0);
        // Flushes every key written above to storage at once instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
        return true;
    }
}
