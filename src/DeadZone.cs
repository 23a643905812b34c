/*
 * Coloured zone that destroys blocks and star boxes whose type matches its own. Init tints every
 * sprite with the type's theme colour, or with the current level's theme colour when the type is
 * None.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour {

	[SerializeField]
	BlockType type;

	[SerializeField]
	SpriteRenderer[] sr;

	Color mainColor = new Color();

	// Use this for initialization
	void Start () {
		Init();
	}
	
	public void Init() {
		int currentId = GameController.Instance.levelGenerator.selectedLevelMap.themeId;
		if(!type.Equals(BlockType.None)) {
			// The material index is the type value minus one, so type 2 uses themeMaterials[1].
			mainColor = Controller.Instance.themeMaterials[(int)type-1].color;
		} else {
			mainColor = Controller.Instance.themeMaterials[currentId].color;
		}
		
		for(int i = 0; i < sr.Length; i++) {
			sr[i].color = mainColor;
		}
	}
	
	public void OnTriggerEnter2D(Collider2D c) {
		if(c.CompareTag("Block")) {
			try {
				Block b = c.GetComponent<Block>();
				if(b.type.Equals(type)) {
					b.Destroy();
				}
			} catch(System.Exception ex) {
				Debug.Log(ex.ToString());
			}
		} else if(c.CompareTag("StarBox")) {
			try {
				StarBox starBox = c.GetComponent<StarBox>();
				if(starBox.type.Equals(type)) {
					starBox.Destroy();
				}
			} catch(System.Exception ex) {
				Debug.Log(ex.ToString());
			}
		}
	}
}
