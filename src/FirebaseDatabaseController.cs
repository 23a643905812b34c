/*
 * Saves and restores a player's progress as one JSON document under users/<id> in the Firebase
 * Realtime Database. PushCurrentSave collects PrefInfo and PlayerPrefs values, plus per-level
 * records for each mode, into a UserSaveData, and PushData writes it with JsonUtility.
 * RetrieveData reads that node back and hands it to ApplySave, which passes it to PrefInfo.
 * WaitForMessage then reloads scene 1 once the success message is dismissed. RetrieveData waits on
 * its read task, while PushData starts the write and returns without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using Firebase.Database;


public class FirebaseDatabaseController : MonoBehaviour
{
	public static FirebaseDatabaseController Instance;

	void Start()
	{
		Instance = this;
	}

	public void Init()
	{
	}

	public void RetrieveData(string id, string userName)
	{		
		UserSaveData userData = null;
		// Any failure in the read or in the parse lands in the catch below. The catch closes the
		// cloud panel, shows an error message and returns before ApplySave.
		try
		{
			DataSnapshot snapshot = FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(id).GetValueAsync().Result;
			// JsonUtility maps JSON keys to UserSaveData's public field names, so the stored keys
			// must match those names.
			userData = JsonUtility.FromJson<UserSaveData>(snapshot.GetRawJsonValue());
		}
		catch (Exception e)
		{
			Debug.Log("NO SAVE FOR " + id + ": " + e.Message);
			Controller.Instance.cloudSavingPanel.Close();
			Controller.Instance.messagePanel.SetUp("抱歉，出了点问题", "无法获取数据", "稍后重试");
			Controller.Instance.messagePanel.Active();
			return;
		}
		ApplySave(userData);
	}

	private void ApplySave(UserSaveData data)
	{
		Debug.Log("APPLY: " + data.id);
		// The panels change only when SetDataFromSave returns true. On false the method ends with
		// the cloud panel still open and no message shown.
		if (PrefInfo.SetDataFromSave(data))
		{
			try
			{
				Controller.Instance.cloudSavingPanel.Close();
				Controller.Instance.messagePanel.SetUp("恢复成功", "点击确定重载游戏", "感谢");
				Controller.Instance.messagePanel.Active();
				// The coroutine runs on this component, so disabling or destroying this object
				// before the reload stops it.
				StartCoroutine(WaitForMessage());

			}
			catch (System.Exception)
			{
				Controller.Instance.cloudSavingPanel.Close();
				Controller.Instance.messagePanel.SetUp("抱歉，出了点问题", "无法获取数据", "稍后重试");
				Controller.Instance.messagePanel.Active();
			}
		}

	}

	IEnumerator WaitForMessage()
	{
		GameObject o = Controller.Instance.messagePanel.gameObject;
		// Waits half a second, then checks each frame until the message panel's GameObject is
		// inactive. The reload therefore follows the player closing the message.
		yield return new WaitForSeconds(0.5f);

		while(o.activeSelf)
		{
			yield return null;
		}

		// 1 is a build index, the scene loaded after a restore.
		Application.LoadLevel(1);

	}

	public void PushCurrentSave(string id, string userName)
	{
		Debug.Log("SAVING");
		UserSaveData newUserData = new UserSaveData();

		newUserData.id = id;
		newUserData.userName = userName;
		newUserData.isUsingAds = PrefInfo.IsUsingAd();




		newUserData.totalHint = PrefInfo.GetTotalHint();
		newUserData.totalSkip = PrefInfo.GetTotalSkip();

		newUserData.hardestModePhase = PrefInfo.GetHardestModePhase();

		// DateTime.ToString uses the device's current culture, so the stored text follows that
		// culture's date format.
		newUserData.nextLevelTime = PrefInfo.GetNextLevelTime(DateTime.Now).ToString();




		// A missing key reads as 0, which maps to false, and any nonzero value maps to true.
		newUserData.likeFanpage = PlayerPrefs.GetInt("LikeFanPage", 0) == 0 ? false : true;

		newUserData.shareGame = PlayerPrefs.GetInt("ShareGame", 0) == 0 ? false : true;

		newUserData.inviteGame = PlayerPrefs.GetInt("InviteGame", 0) == 0 ? false : true;


		List<LevelSaveData[]> allLevelData = new List<LevelSaveData[]>();




		// i is both the GameMode and the list index. The assignments below expect TOTAL_MODE of at
		// least 4.
		for (int i = 0; i < Controller.TOTAL_MODE; i++)
		{
			// Only unlocked levels are saved, so a mode with 0 unlocked levels gets an empty array
			// rather than null.
			int totalLevel = PrefInfo.GetTotalUnlockedLevel((GameMode)i);
			allLevelData.Add(new LevelSaveData[totalLevel]);
			// Levels are numbered from 1 but the array starts at 0. With 3 unlocked levels, levels
			// 1, 2 and 3 fill slots 0, 1 and 2.
			for (int j = 1; j <= totalLevel; j++)
			{

				allLevelData[i][j - 1] =
				new LevelSaveData(
					j,
					i,
					PrefInfo.GetTotalStarForLevel(j, (GameMode)i),
					PrefInfo.IsHintUsedForThisLevel(j, (GameMode)i),
					PrefInfo.GetReceivedFreeHint(j, (GameMode)i),
					PrefInfo.GetLevelSingleHint(j, (GameMode)i)

				);
			}
		}


		// Each array is picked by casting the GameMode to its index, which matches the slot the
		// loop filled for mode i.
		newUserData.levelDatas_Normal = allLevelData[(int)GameMode.normal];
		newUserData.levelDatas_Hardest = allLevelData[(int)GameMode.hardest];
		newUserData.levelDatas_Daily = allLevelData[(int)GameMode.challenge];
		newUserData.levelDatas_Halloween = allLevelData[(int)GameMode.halloween];




		PushData(newUserData);
	}

	public void PushData(UserSaveData data)
	{
		// The whole node under users/<id> is replaced, so a field missing from this save is
		// dropped. The returned task is not awaited, so the call returns before the write
		// completes.
		FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(data.id).SetRawJsonValueAsync(JsonUtility.ToJson(data));
	}

}

/// <summary>
/// Field names become the JSON keys, so renaming one changes the stored format and stops saves
/// already stored from mapping onto it.
/// </summary>
[System.Serializable]
public class UserSaveData
{
	public string id;
	public string userName;


	public LevelSaveData[] levelDatas_Normal;
	public LevelSaveData[] levelDatas_Hardest;
	public LevelSaveData[] levelDatas_Daily;
	public LevelSaveData[] levelDatas_Halloween;


	public bool shareGame;
	public bool inviteGame;
	public bool likeFanpage;


	public int totalHint;
	public int totalSkip;

	public int hardestModePhase;

	public string nextLevelTime;

	public bool isUsingAds = true;
}

[System.Serializable]
public class LevelSaveData
{
	public int level;
	public int mode;
	public int totalStar;
	public bool hint;
	public bool didReceiveFreeHint;
	/// <summary>
	/// The constructor overwrites the -1 default with its argument.
	/// </summary>
	public int multipleHint = -1;

	public LevelSaveData(int level,
		int mode,
		int totalStar,
		bool hint,
		bool didReceiveFreeHint,
		int multipleHint)
	{
		this.level = level;
		this.mode = mode;
		this.totalStar = totalStar;
		this.hint = hint;
		this.didReceiveFreeHint = didReceiveFreeHint;
		this.multipleHint = multipleHint;
	}
}
