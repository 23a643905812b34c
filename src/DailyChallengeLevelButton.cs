/*
 * Level button for the daily challenge mode. SetUp redraws it only when its star count, unlock
 * state or latest state has changed, while Active and Refresh update the passed-players label and
 * the selected state. RefreshTimer, which DailyChallengeManager calls every second with the
 * remaining seconds, switches between a countdown and a ready status. Select opens the level only
 * once that countdown has run out and the button is unlocked or latest.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyChallengeLevelButton : LevelButton {
	[SerializeField]
	Text playerPassedTotalText, timeText, statusText;
	public int timeLeft;
	[SerializeField]
	GameObject timePanel, statePanel;
	bool canPlay;

	public override void SetUp(LevelData levelData, IOnButtonSelected listenner, Color color, GameMode mode) {
		int totalStar = PrefInfo.GetTotalStarForLevel(levelData.level, mode);
		bool isUnlocked = PrefInfo.IsThisLevelUnlocked(levelData.level, mode);
		// A level counts as latest when it is the selected level or when the level before it is
		// unlocked.
		bool isLatest = PrefInfo.GetSelectedLevel(mode) == levelData.level || PrefInfo.IsThisLevelUnlocked(levelData.level-1, mode);
		
		// When nothing has changed the button keeps its current look, and canReInit records
		// whether this call redrew it.
		if(totalStar == this.totalStar && this.isUnlocked == isUnlocked && isLatest == this.isLatest) {
			canReInit = false;
			return;
		}

		canReInit = true;

		this.totalStar = totalStar;
		this.isUnlocked = isUnlocked;
		this.isLatest = isLatest;

		Clean();
		
		this.levelData = levelData;
		this.level = levelData.level;
		this.listenner = listenner;
		this.mode = mode;
		levelText.text = "<size=10>第</size>\n" + level.ToString() + "\n<size=10>天</size>";

		if(isUnlocked) {
			panel.color = color;
			if(panel.sprite != finishedSprite) {
				panel.sprite = finishedSprite;
			}
			timePanel.SetActive(false);
			statusText.text = "<size=10><color=#FFD400>完成</color></size>";
			statePanel.SetActive(true);
			canPlay = true;
			panel.gameObject.SetActive(true);
			for(int i = 0; i < totalStar; i++) {
				// The chapter index picks the medal colour: with 10 levels per chapter, level 23
				// gives 22 / 10 = 2.
				int c = (levelData.level-1)/Controller.GetTotalLevelPerChapter(mode);
				stars[i].GetComponent<Image>().color = Controller.Instance.themeMedalColors[c];
				stars[i].SetActive(true);
			}
		}
		else {
			if(PrefInfo.GetSelectedLevel(mode) == level || PrefInfo.IsThisLevelUnlocked(level-1, mode)) {
				if(panel.sprite != defaultSprite) {
					panel.sprite = defaultSprite;
				}
				panel.color = color;
			} 
			else {
				if(panel.sprite != defaultSprite) {
					panel.sprite = defaultSprite;
				}
				corner.color = panel.color = Color.gray;
			}
			for(int i = 0; i < 3; i++) {
				stars[i].SetActive(false);
			}
		}

		isInit = true;
	}

	public override void Active(int currentLevel = 1)
	{
		gameObject.SetActive(true);
		try {
			// If the passed-total lookup throws, for example when the index is out of range, the
			// label is built from a fixed string instead.
			UpdatePlayerPassed(Controller.Instance.dailyPlayerPassedTotal[level-1]);
		} catch {
			UpdatePlayerPassed("2433/5394");
		}
		// A current level beyond the mode's total is clamped to the last level, so the final
		// button is still selected.
		if(currentLevel > Controller.GetTotalLevel(mode)) {
			currentLevel = Controller.GetTotalLevel(mode);
		}
		isSelected = currentLevel == level;

		if(isSelected) {
			if(gameObject.active) {
				StartCoroutine(PopUp());
			}
			MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
		} else {
			_transform.localScale = defaultScale;
		}
	}

	public override void UpdatePlayerPassed(string total) {
		try {
			string[] ss = total.Split(new char[]{'/'});
			int first = int.Parse(ss[0]);
			if(PrefInfo.IsThisLevelUnlocked(level, mode)) {
				first++;
			}
			// The shown total is twice the parsed total, plus the adjusted passed count, minus a
			// random value from 10 to 99. For example, "3/50" on an unlocked level gives first 4
			// and, with 20 drawn, a total of 100 + 4 - 20 = 84. A parse or index failure is only
			// logged.
			int second = 2*int.Parse(ss[1]) + first - UnityEngine.Random.Range(10,100);
			
			playerPassedTotalText.text = first + "/" + second;
		} catch (System.Exception e) {
			Debug.Log("ERRRO 3058304 " + e.ToString());
		}
	}
	
	public override void RefreshTimer(int timeLeft) {
		this.timeLeft = timeLeft;
		if(timeLeft <= 0) {
			timePanel.SetActive(false);
			statusText.text = "<color=#00FFD0>准备</color>";
			statePanel.SetActive(true);
			canPlay = true;
		} else {
			canPlay = false;
			timePanel.SetActive(true);
			statePanel.SetActive(false);

			// Splits the seconds into zero-padded hours, minutes and seconds, so 3725 becomes
			// 01:02:05.
			int h = timeLeft/ 60 / 60;
			int m = timeLeft/60%60;
			int s = timeLeft%60;
			timeText.text = (h <= 9 ? "0" : string.Empty) + h + ":" + (m <= 9 ? "0" : string.Empty) + m + ":" + (s <= 9 ? "0" : string.Empty) + s;
		}
	}

	public override void Refresh(int currentLevel) {
		try {
			UpdatePlayerPassed(Controller.Instance.dailyPlayerPassedTotal[level-1]);
		} catch {
			UpdatePlayerPassed("2433/5394");
		}
		if(currentLevel > Controller.GetTotalLevel(mode)) {
			currentLevel = Controller.GetTotalLevel(mode);
		}
		isSelected = currentLevel == level;

		if(isSelected) {
			if(gameObject.active) {
				StartCoroutine(PopUp());
			}
			MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
		} else {
			_transform.localScale = defaultScale;
		}
	}

	public override void Select()
	{
		// The level is playable only when it is unlocked or latest, the countdown has ended and
		// RefreshTimer has set canPlay. While a countdown is still running, a message shows the
		// manager's remaining time instead.
		if((isUnlocked || PrefInfo.GetSelectedLevel(mode) == level || PrefInfo.IsThisLevelUnlocked(level-1, mode)) && timeLeft <= 0 && canPlay) {
			isSelected = false;
			listenner.OnSelected(this);
		} else if(timeLeft > 0) {
			Controller.Instance.messagePanel.SetUp("这个关卡正在准备中，将在指定时间开启", 
			                                       "<size=20>" + Controller.Instance.dailyChallengeManager.GetTimeLeft() + "</size>", 
			                                       "请耐心等待");
			Controller.Instance.messagePanel.Active();
		}
	}
}
