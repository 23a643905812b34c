using UnityEngine;

/// <summary>
/// A door that a DoorButton opens.
/// </summary>
public class Door : MonoBehaviour, IOnButtonActivated
{
    public void Active()
    {
        GetComponent<Animator>().SetTrigger("Open");
        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
    }
}
