/*
 * One-shot switch. The first collision with a block or star box plays the Active animation and
 * calls Active on every linked IOnButtonActivated, and later hits are ignored. The sprite takes
 * the type's theme colour, or the level's theme colour for None.
 */
using UnityEngine.UI;
using UnityEngine;

public class DoorButton : MonoBehaviour {

	Animator ani;
	[SerializeField]
	GameObject[] obj;
	IOnButtonActivated[] listenner;
	bool active;

	[SerializeField]
	SpriteRenderer sr;

	[SerializeField]
	BlockType type;

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
		// Each linked object must carry an IOnButtonActivated component, because a missing one
		// makes the collision call fail.
		listenner = new IOnButtonActivated[obj.Length];
		for(int i = 0; i < obj.Length; i++) {
			listenner[i] = obj[i].GetComponent<IOnButtonActivated>();
		}

		int currentId = GameController.Instance.levelGenerator.selectedLevelMap.themeId;
		if(!type.Equals(BlockType.None)) {
			sr.color = Controller.Instance.themeMaterials[(int)type-1].color;
		} else {
			sr.color = Controller.Instance.themeMaterials[currentId].color;
		}

	}
	
	public void OnCollisionEnter2D(Collision2D c) {
		if(!active) {
			if(c.collider.CompareTag("Block") || c.collider.CompareTag("StarBox")) {
				ani.SetTrigger("Active");
				for(int i = 0; i < listenner.Length; i++) {
					listenner[i].Active();
				}
				active = true;
				SoundManager.Instance.PlaySFX(SFX.button2, 0.4f);
			}
		}
	}
}
