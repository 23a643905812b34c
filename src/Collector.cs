/*
 * Adds up, per block type, the mass of blocks that enter this trigger while the level map is
 * exactly LevelMap_Mode2 and turns it into a share of that type's level total. It reports the
 * share to the level map and retires the block after 0.2 seconds. Clean empties the tally between
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collector : MonoBehaviour, ICleanable
{
	public static Collector Instance;

	public Dictionary<BlockType,float> totalMass;
	public LevelMap selectedLevelMap;

	[SerializeField]
	BoxCollider2D[] bc;
	
	void Awake() {

		totalMass = new Dictionary<BlockType, float>();
		this.bc = GetComponents<BoxCollider2D>();
	}

	public void SetCollector(float size) {
		this.bc = GetComponents<BoxCollider2D>();
		// Needs at least four BoxCollider2D components on this object, and the fourth one is moved
		// up by size.
		bc[3].offset = new Vector2(0,size);
	}

	void OnTriggerEnter2D (Collider2D collision) {
		if(selectedLevelMap.GetType().Equals(typeof(LevelMap_Mode2)) && collision.CompareTag("Block")) {
			var b = collision.GetComponent<Block>();
			float m = b.rigidbody.mass * 100;
			if(!totalMass.ContainsKey(b.type)) {
				totalMass.Add(b.type, m);
			} else {
				totalMass[b.type] += m;
			}
			var templevelMap = GameController.Instance.levelGenerator.selectedLevelMap;
			// The divisor comes from the level generator's map, not selectedLevelMap, so that
			// map's totalMass must hold an entry for the block's type.
			float p = totalMass[b.type] / templevelMap.totalMass[b.type];
			if(100 - p <= 0.001f) {
				p = 100;
			}
			selectedLevelMap.OnBlockDetroyed(b, p);
			b.DelayDeactive(0.2f);
		}
	}

	public void Clean () {
		if(totalMass != null)
			totalMass.Clear();
	}
}
