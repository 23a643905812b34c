/*
 * Drives the daily challenge countdown. SetUp gets the real time once, picks the button after the
 * last unlocked level and starts a one-second counter. Count turns the gap between the local clock
 * and the stored next-level time into whole seconds and pushes them to that button. UnlockLevel
 * stores a new next time dailyWaitTime hours ahead and moves on to the following button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyChallengeManager : MonoBehaviour {

	[SerializeField]
	List<LevelButton> buttons;
	[SerializeField]
	DateTime initTime, currentTime, nextTime;
	[SerializeField]
	LevelButton currentSelectedButton;
	[SerializeField]
	int timeLeft;
	
	public bool isInit;

	void Start () {
	}

	public string GetTimeLeft() {
		int h = timeLeft/ 60 / 60;
		int m = timeLeft/60%60;
		int s = timeLeft%60;
		return (h <= 9 ? "0" : string.Empty) + h + ":" + (m <= 9 ? "0" : string.Empty) + m + ":" + (s <= 9 ? "0" : string.Empty) + s;
	}

	public void SetUp() {
		StartCoroutine(MasterControl.Instance.GetRealTime(delegate(DateTime now) {
			if(isInit) {
				return;
			}
			buttons = MenuController.Instance.levelButtonManager.buttons[(int)GameMode.challenge];
			int currentUnlockedLevel = PrefInfo.GetTotalUnlockedLevel(GameMode.challenge);
			// Index k is the button for level k+1, capped at the last button, so with 3 unlocked
			// levels it is the fourth button.
			int k = Mathf.Min(currentUnlockedLevel, Controller.GetTotalLevel(GameMode.challenge)-1);
			currentSelectedButton = buttons[k];
			if(currentUnlockedLevel == 0) {
				PrefInfo.SetNextLevelTime(now);
			}
			currentTime = now;
			initTime = now;
			nextTime = PrefInfo.GetNextLevelTime(now);
			
			if(!PrefInfo.IsThisLevelUnlocked(k+1, GameMode.challenge)) {
				StartCoroutine(Counter());
			}
			isInit = true;
		}));
	}

	public void UnlockLevel(LevelData levelData) {
		StartCoroutine(MasterControl.Instance.GetRealTime(delegate(DateTime now) {
			nextTime = PrefInfo.SetNextLevelTime(now.AddHours(Controller.dailyWaitTime));
			currentTime = now;
			timeLeft = 0;
			try {
				currentSelectedButton = currentSelectedButton.next;
			} catch {}
		}));
	}
	
	public void Count(LevelButton currentSelectedButton) {
		if(timeLeft <= -1) {
			return;
		}
		TimeSpan m = nextTime.Subtract(currentTime);
		timeLeft = (int) m.TotalSeconds;

		currentSelectedButton.RefreshTimer(timeLeft);
		
		// The local clock advances by one second per tick and is resynced to the real time when
		// the app resumes.
		currentTime = currentTime.AddSeconds(1);
	}

	void OnApplicationPause(bool pause) {
		if(!pause) {
			StartCoroutine(MasterControl.Instance.GetRealTime(delegate(DateTime now) {
				currentTime = now;
			}));
		}
	}

	IEnumerator Counter()
	{
		// Any exception from Count, such as a null selected button, ends the loop.
		while(true) {
			try {
				Count(currentSelectedButton);
			} catch {
				break;
			}
			yield return new WaitForSeconds(1);
		}
	}
}
