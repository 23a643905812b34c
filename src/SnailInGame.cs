/*
 * Holds the hint and skip button animators and fires their "Highlighted" trigger on request;
 * Deactive hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnailInGame : MonoBehaviour
{
    [SerializeField]
    private Animator hintBtn;

    [SerializeField]
    private Animator skipBtn;

    private void Start()
    {
    }

    public void Deactive()
    {
        base.gameObject.active = false;
    }

    public void ShakeHint()
    {
        this.hintBtn.SetTrigger("Highlighted");
    }

    public void ShakeSkip()
    {
        this.skipBtn.SetTrigger("Highlighted");
    }
}
