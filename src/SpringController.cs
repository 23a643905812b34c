/*
 * Plays the spring sound at half volume and the "Active" animation whenever a collider tagged
 * Block or StarBox hits this object.
 */
using UnityEngine;

public class SpringController : MonoBehaviour
{
    private Animator ani;

    private void Start()
    {
        this.ani = base.GetComponent<Animator>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Block") || collision.collider.CompareTag("StarBox"))
        {
            SoundManager.Instance.PlaySFX(SFX.spring, 0.5f);
            this.ani.SetTrigger("Active");
        }
    }
}
