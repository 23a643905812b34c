/*
 * Can only show its own game object; nothing here hides it.
 */
using UnityEngine;

public class FacebookPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
