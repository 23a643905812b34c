/*
 * Builds one Data per game mode and fills it with levels numbered from 1 up to the smaller of two
 * counts: levels per chapter times chapters, and the mode's total level count.
 */
using UnityEngine;

public class DataLoader : MonoBehaviour {
	public static DataLoader Instance;
	
	void Awake() {
		Instance = this;
	}
	
	public Data[] Load () {
		Data[] datas = new Data[Controller.TOTAL_MODE];

		for(int i = 0; i < Controller.TOTAL_MODE; i++) {
			Data data = new Data();
			for(int l = 0; l < Controller.GetTotalLevelPerChapter((GameMode) i) * Controller.GetTotalChapter((GameMode) i) && l < Controller.GetTotalLevel((GameMode) i); l++) {
				data.Add(new LevelData(l+1, (GameMode) i));
			}
			datas[i] = data;
		}

		return datas;
	}
}
