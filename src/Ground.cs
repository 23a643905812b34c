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
        System.Collections.Generic.List<Polygon> polys = Polygon.GetListFromCollider(this.gameObject);
        PolygonGenerator2D.GenerateMesh(this.gameObject, Polygon.CreateFromCollider(this.gameObject), new Vector2(1, 1), Vector2.zero);
        MeshRenderer mrr = GetComponent<MeshRenderer>();
        mrr.material = material;
    }
}
