/*
 * On Start, builds a mesh shaped like the object's own 2D collider through PolygonGenerator2D,
 * with unit scale and no offset, and applies the material. Calling Initialize again rebuilds it.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
   

    private Polygon.ColliderType colliderType;
    public Material material;
    void Start () {
        Initialize();
	}

    public void Initialize()
    {
        colliderType = Polygon.GetColliderType(this.gameObject);
        PolygonGenerator2D.GenerateMesh(this.gameObject, Polygon.CreateFromCollider(this.gameObject), new Vector2(1, 1), Vector2.zero);
        GetComponent<MeshRenderer>().material = material;
    }
}
