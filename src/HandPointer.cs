/*
 * The last instance to wake becomes Instance. SetPos reparents it to the given transform at the
 * parent's origin, offset by (30, 3) in hardest mode, and logs errors instead of throwing.
 */
using UnityEngine;

public class HandPointer : MonoBehaviour {

    public static HandPointer Instance;
    void Awake () {
        Instance = this;
	}
	
	public void SetPos(Transform parent, GameMode mode = GameMode.normal) {
        try
        {
            Debug.Log("SET POS: " + parent.gameObject.name + " " + mode.ToString());
            transform.SetParent(parent);
            transform.localPosition = Vector3.zero + (mode.Equals(GameMode.hardest)?new Vector3(30, 3): Vector3.zero);
        }
        catch (System.Exception e) {
            Debug.Log("POINTER:" + e.ToString());
        }
    }
}
