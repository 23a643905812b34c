/*
 * Fetches values through Firebase Remote Config and stores the unlocked-levels and player-passed
 * strings in PrefInfo. It then feeds those strings and the daily, version and event values into
 * Controller and MenuController. FetchData reads the task's Result, so the calling thread waits
 * until the fetch and activation finish. Most of the Log methods only write a tag to the Unity
 * console, and LogLevel does nothing. LevelInfo holds a list of strings for Unity serialization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Firebase.RemoteConfig;

public class FireBaseManager : MonoBehaviour
{
    public static FireBaseManager Instance { get; set; }

	public FirebaseDatabaseController firebaseDatabaseController;

	[SerializeField] Text text;

	private bool isFetchedCompleted = false;

	private void Awake()
	{
		// Instance is assigned only while it is empty, so the first manager to wake keeps it.
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public void Init()
	{
		Debug.Log("INIT FIREBASE");
	}



	private void InitializeFirebase()
	{
	}

	public void FetchData() 
	{
		Debug.Log("Fetching data...");
		// text must be assigned in the Inspector, or this line throws before any fetch starts.
		text.text = "FETCHING...";
		Debug.LogFormat("Firebase init 3");
		FirebaseRemoteConfig config = FirebaseRemoteConfig.DefaultInstance;
		// When the call reports no activation, the method returns here. The stored prefs,
		// Controller and MenuController then keep their previous state.
		if (!config.FetchAndActivateAsync().Result)
		{
			return;
		}
		// Both strings are saved first and then read back from PrefInfo. Controller is therefore
		// set up from the stored copy rather than from the raw config value.
		PrefInfo.SetLastUnlockedLevelsData(config.GetValue("unlocked_levels").StringValue);
		PrefInfo.SetLastPlayerPassedData(config.GetValue("player_passed").StringValue);
		// The stored unlocked-levels JSON goes to Controller.GetValue along with
		// defaultUnlockedLevelsJson, and the result sets the unlocked level of the hardest mode.
		Controller.SetHardestLevelModeUnlockedLevel(Controller.GetValue(PrefInfo.GetLastUnlockedLevelsData(), Controller.Instance.defaultUnlockedLevelsJson));
		Controller.Instance.SetUpPlayerPassedData(PrefInfo.GetLastPlayerPassedData());
		// The daily player-passed value goes straight to Controller and is not stored in PrefInfo.
		Controller.Instance.SetUpPlayerPassedDataDaily(config.GetValue("player_passed_daily").StringValue);
		isFetchedCompleted = true;
		MenuController.Instance.CheckForUpdate(config.GetValue("version").StringValue);
		GameMode eventMode;
		// The event name is parsed ignoring case, so "Halloween" and "HALLOWEEN" both match
		// GameMode.halloween. An empty or unknown value leaves the menu's active event unchanged.
		if (Enum.TryParse(config.GetValue("event").StringValue, true, out eventMode))
		{
			MenuController.Instance.SetActiveEvent(eventMode);
		}
	}




	public void LogLevel(int level,GameMode mode)
	{
	}

    public void LogLevelPassed(int level, GameMode mode)
    {
        try
        {
            Debug.Log("LOG LEVEL PASSED " + level);
            string s = string.Empty;
            // Builds the same three-digit form as LogUseHint, so 5 becomes "005", after the raw
            // level has been logged.
            if (level < 10)
            {
                s += "0";
            }
            if (level < 100)
            {
                s += "0";
            }
            s += level;
        }
        catch
        {

        }
    }

	public void LogUseHint(int level)
	{
		string s = string.Empty;
		if (level < 10)
			 s += "0";
		if (level < 100)
			 s += "0";
		s += level;
		Debug.Log("LOG USE HINT " + s);
		try
		{
		}
		catch
		{

		}
	}

	public void LogUseSkip(int level)
	{
		Debug.Log("LOG USE Skip");
		string s = string.Empty;
		if (level < 10)
			 s += "0";
		if (level < 100)
			 s += "0";
		s += level;
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressPremium()
	{
		Debug.Log("LOG PREMIUM");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressPremiumBanner()
	{
		Debug.Log("LOG PREMIUM");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressPremiumSettings()
	{
		Debug.Log("LOG PREMIUM");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressSettings()
	{
		try
		{
			Debug.Log("LOG SETTINGS");
		}
		catch
		{

		}
	}

	public void LogPressHint()
	{
		Debug.Log("LOG HINT");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressSkip()
	{
		Debug.Log("LOG SKIP");
		try
		{
		}
		catch
		{

		}
	}

	public void LogFreeHint()
	{
		Debug.Log("LOG FREE_HINT");
		try
		{
		}
		catch
		{

		}
	}

	public void LogTopPress()
	{
		Debug.Log("LOG TOP_BUTTON");
		try
		{
		}
		catch
		{

		}
	}

	public void LogBottomPress()
	{
		Debug.Log("LOG TOP_BUTTON");
		try
		{
		}
		catch
		{

		}
	}

	public void LogToCurrentPress()
	{
		Debug.Log("LOG TOP_BUTTON");
		try
		{
		}
		catch
		{

		}
	}

	public void LogWaiting()
	{
		Debug.Log("LOG WAITING");
		try
		{
		}
		catch
		{

		}
	}

	public void LogRateStar(int index)
	{
		Debug.Log("LOG rate star");
		try
		{
		}
		catch
		{

		}
	}

	public void LogMessage(string key)
	{
		Debug.Log("LOG mess");
		try
		{
		}
		catch
		{

		}
	}

	public void LogToFanpage()
	{
		Debug.Log("LOG fanpage");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressDailyChallenge()
	{
		Debug.Log("LOG daly");
		try
		{
		}
		catch
		{

		}
	}

	public void LogPressHardestMode()
	{
		Debug.Log("LOG hard");
		try
		{
		}
		catch
		{

		}
	}

	public void LogReview(int reviewId)
	{
		Debug.Log("LOG reivew " + reviewId);
		try
		{
		}
		catch
		{

		}
	}

	public void LogTestRemoveAd()
	{
		try
		{
			Debug.Log("LOG TEST REMOVE AD");
		}
		catch
		{

		}
	}

	public void LogPressHalloween()
	{
		try
		{
			Debug.Log("PRESS_HALLOWEEN_BUTTON");
		}
		catch
		{

		}
	}

	/// <summary>
	/// param defaults to empty and is left out of the output. Only the enum value's name is
	/// printed.
	/// </summary>
	public void LogEvent(CustomEvent customEvent, string param = "")
	{
		try
		{
			Debug.Log("LOG " + customEvent);
		}
		catch (Exception)
		{

		}
	}
}
[System.Serializable]
public class LevelInfo
{
	/// <summary>
	/// playerPass starts as an empty list rather than null.
	/// </summary>
	public List<string> playerPass = new List<string>();
}
