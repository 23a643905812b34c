/*
 * Gives each block a mass from its collider area and a mesh of that shape, colours it from the
 * level theme, and splits it along a swipe. Each piece is a new GameObject whose own Block
 * rebuilds mass, mesh and colour, so pieces can be cut again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block the player cuts. A cut across it splits it into pieces, each a Block with its own polygon
/// collider and a mass from its area.
/// </summary>
public class Block : MonoBehaviour
{
    public BlockType type;

    [HideInInspector]
    public Rigidbody2D rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        Polygon polygon = Polygon.CreateFromCollider(gameObject);
        Vector3 scale = transform.lossyScale;
        // Collider area is local, so the world scale factors turn it into world area: area 2 with
        // lossyScale (2, 0.5) gives mass 2.
        rigidbody.mass = polygon.GetArea() * Mathf.Abs(scale.x * scale.y);
        PolygonGenerator2D.GenerateMesh(gameObject, polygon, new Vector2(1, 1), Vector2.zero);
    }

    private void Start()
    {
        int themeId = GameController.Instance.levelGenerator.selectedLevelMap.themeId;
        // normal (0) takes the level's theme colour; color2 (2) takes themeMaterials[1].
        GetComponent<MeshRenderer>().material.color = Controller.Instance.themeMaterials[type == BlockType.normal ? themeId : (int)type - 1].color;
    }

    /// <summary>Splits the block along the line through a and b (world points) when the swipe crosses it.</summary>
    public bool Slice(Vector2 a, Vector2 b)
    {
        // The collider points are local, so a and b go into local space; the pieces keep local
        // points and copy this transform.
        List<Polygon> pieces = Polygon.CreateFromCollider(gameObject).SliceByLine(new Vector2f(transform.InverseTransformPoint(a)), new Vector2f(transform.InverseTransformPoint(b)));
        if (pieces.Count < 2)
        {
            return false;
        }
        foreach (Polygon piece in pieces)
        {
            GameObject obj = new GameObject(name);
            obj.tag = tag;
            obj.transform.SetParent(transform.parent, false);
            obj.transform.localPosition = transform.localPosition;
            obj.transform.localEulerAngles = transform.localEulerAngles;
            obj.transform.localScale = transform.localScale;
            Vector2[] points = new Vector2[piece.pointsList.Count];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = piece.pointsList[i].Get();
            }
            obj.AddComponent<PolygonCollider2D>().points = points;
            Rigidbody2D body = obj.AddComponent<Rigidbody2D>();
            body.gravityScale = rigidbody.gravityScale;
            obj.AddComponent<MeshRenderer>().sharedMaterial = GetComponent<MeshRenderer>().sharedMaterial;
            // Block goes on last because its Awake reads the Rigidbody2D and collider; type is set
            // after Awake but before Start reads it.
            obj.AddComponent<Block>().type = type;
        }
        // Deactivating now hides it from active-only child searches, since Destroy waits until the
        // end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
        return true;
    }

    public void Destroy()
    {
        Color color = GetComponent<MeshRenderer>().material.color;
        EffectManager.Instance.GetEffect(EffectType.Explode).Active(transform.position, color);
        SoundManager.Instance.PlaySFX(SFX.destroy, 0.45f);
        Deactive();
    }

    public void DelayDeactive(float time)
    {
        // Invoke finds Deactive by its name, so the two must match.
        Invoke("Deactive", time);
    }

    private void Deactive()
    {
        gameObject.SetActive(false);
    }
}
