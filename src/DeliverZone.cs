/*
 * SetUp makes the child collider a trigger and tints the first child sprite half-transparent, with
 * the type's theme colour for non-zero types or the given colour otherwise.
 */
using UnityEngine.UI;
using UnityEngine;

public class DeliverZone : MonoBehaviour {

	public BlockType type;

	SpriteRenderer[] sr;

	void Start () {
	}

	public void SetUp(Color c) {
		sr = GetComponentsInChildren<SpriteRenderer>();
		GetComponentInChildren<BoxCollider2D>().isTrigger = true;
		if(type != 0) {
			c = Controller.Instance.themeMaterials[(int)type-1].color;
		}
		c.a = 0.5f;
		sr[0].color = c;
	}
}
