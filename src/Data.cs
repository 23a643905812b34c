/*
 * Ordered list of the levels of one mode, in which Add links each new level to the previous one
 * through next, and Get takes a 1-based level number.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Data {
	public List<LevelData> data;
	
	public Data() {
		data = new List<LevelData>();
	}

	public void Add(LevelData levelData) {
		if(Count() >= 1) {
			data[Count()-1].next = levelData;
		}
		data.Add(levelData);
	}

	public LevelData Get(int level) {
		if(data.Count < level) {
			return null;
		}
		return data[level-1];
	}

	public int Count() {
		return data.Count;
	}
}
