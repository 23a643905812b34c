/*
 * Connects this object's first HingeJoint2D to whatever block, ground or star box trigger it
 * touches, replacing any earlier connection.
 */
using UnityEngine;

public class Hook : MonoBehaviour {

    private HingeJoint2D[] hingeJoint2D;
	void Start () {
        // Only element 0 is used below.
        hingeJoint2D = GetComponents<HingeJoint2D>();
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Block") || collision.CompareTag("Ground") || collision.CompareTag("StarBox"))
        {
            Rigidbody2D obsRigid = collision.GetComponent<Rigidbody2D>();
            hingeJoint2D[0].connectedBody = obsRigid;
        }
    }
}
