/*
 * Public hooks that play the pass-by sound at volume 0.4 or the surprise sound at 0.3, or
 * deactivate the object.
 */
using UnityEngine;

public class GhostDecorate3 : MonoBehaviour {

    void Start () {
	
	}
	public void PlaySFX() {
        SoundManager.Instance.PlaySFX(SFX.ghostPassBy,0.4f);
    }
    public void PlaySpriseSFX()
    {
        SoundManager.Instance.PlaySFX(SFX.suprise, 0.3f);
    }
    public void Deactive()
    {
        this.gameObject.active = false;
    }
}
