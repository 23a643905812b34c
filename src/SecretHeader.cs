/*
 * Switches a Spine character between looping walk, one-shot jump and looping wait animations on
 * track 0.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class SecretHeader : MonoBehaviour
{
    public SkeletonGraphic ani;

	void Start () {
		
	}

    public void Walk()
    {
      
            ani.AnimationState.SetAnimation(0, "animation", true);
       
    }

    public void Jump()
    {
            ani.AnimationState.SetAnimation(0, "jump", false);
    }

    public void Idle()
    {
        ani.AnimationState.SetAnimation(0, "wait", true);
    }




}
