/*
 * Sound hooks for the title animation: BlinkSFX plays a quiet blink and CutSFX plays a slice
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleOpenning : MonoBehaviour
{
    [SerializeField]
    private Transform scrollView;

    private void Start()
    {
    }

    public void BlinkSFX()
    {
        if (this.scrollView != null)
        {
            // With a scroll view assigned, the blink plays only while its local y is below 317;
            // without one, it always plays.
            if (this.scrollView.localPosition.y < 317f)
            {
                SoundManager.Instance.PlaySFX(SFX.blink, 0.1f);
            }
        }
        else
        {
            SoundManager.Instance.PlaySFX(SFX.blink, 0.1f);
        }
    }

    public void CutSFX()
    {
        SoundManager.Instance.PlaySFX(SFX.slice, 0.9f);
    }
}
