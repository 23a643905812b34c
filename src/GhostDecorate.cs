/*
 * Each time the object is enabled, it shows its first child with a 30% chance and plays the
 * pass-by sound, and otherwise hides that child.
 */
using UnityEngine;

public class GhostDecorate : MonoBehaviour {
    void Start () {
	
	}

    private void OnEnable()
    {
        float rate = Random.Range(0, 1f);
        if (rate < 0.3f) { 
            transform.GetChild(0).gameObject.active = true;
            SoundManager.Instance.PlaySFX(SFX.ghostPassBy, 0.7f);
        }
        else transform.GetChild(0).gameObject.active = false;
    }

    public void Deactive()
    {
        this.gameObject.active = false;
    }
}
