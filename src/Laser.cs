/*
 * Each frame, traces a laser beam from this object's position along its right axis, reflecting off
 * surfaces up to bounceLimit times, and draws the path with the LineRenderer. The beam stops at a
 * star box, which is told it was hit, at a collector, or at another laser. A pooled smoke effect
 * is kept at the beam's last point and is switched off and on with the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    private Transform _transform;
    /// <summary>
    /// Maximum number of hits per trace; a limit of 10 gives at most 11 line points.
    /// </summary>
    [SerializeField] private int bounceLimit = 10;

    private Vector2 reflectVector = Vector2.zero;
    private Vector2 reflectPos = Vector2.zero;

    private List<Vector3> points = new List<Vector3>();

    private  LineRenderer lr;
    [SerializeField]
    private Material lineMaterial;
    float length;
    float length2;

    Material mainMaterial;

    public BlockType type;

    Transform sparkleTransform;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        _transform = transform;

        reflectPos = _transform.position;
        reflectVector = _transform.right;

        lr.sortingLayerName = "OnTop";
        lr.sortingOrder = 5;
        lr.SetWidth(0.05f, 0.05f);
        lr.useWorldSpace = true;

        mainMaterial = Controller.Instance.themeMaterials[Controller.hardestModeID];
        lr.material = mainMaterial;

        sparkleTransform = EffectManager.Instance.GetEffect(EffectType.Smoke).transform;
        sparkleTransform.GetComponent<ParticleFireWorkEffect>().Active(new Vector3(100, 0));
    }

    private int bounce = 0;

    void Update()
    {
        points.Clear();
        bounce = 0;
        reflectPos = _transform.position;
        reflectVector = _transform.right;
        points.Add(reflectPos);

        Collider2D lastCol = null;
        do
        {
            // Starting 0.1 units along the direction keeps the ray from hitting the surface it
            // just reflected from; the range is 100 units.
            RaycastHit2D hit = Physics2D.Raycast(reflectPos + reflectVector.normalized/10, reflectVector, 100f);
            if (hit != null)
            {
                lastCol = hit.collider;
                // When nothing is hit, the path ends at the previous point.
                if (lastCol == null)
                    break;

                points.Add(hit.point);

                bounce++;
                reflectVector = Vector2.Reflect(reflectVector, hit.normal);
                reflectPos = hit.point;

                if (lastCol.CompareTag("StarBox"))
                {
                    StarBox starBox = lastCol.GetComponent<StarBox>();
                    starBox.HitByLaser(this);
                    break;
                }

                if (lastCol.CompareTag("Collector"))
                {
                    break;
                }
                
                if(lastCol.CompareTag("Laser"))
                {
                    // A hit on another laser is not part of the path, so the point just added is
                    // removed and not counted as a bounce.
                    points.Remove(hit.point);
                    bounce--;
                    break;
                }
            }
        }
        while (!lastCol.CompareTag("Collector") && bounce < bounceLimit);

        // points always holds at least the start position, so this index is valid.
        sparkleTransform.localPosition = points[points.Count - 1];


        Draw();
    }

    public void OnDisable()
    {
        try
        {
            sparkleTransform.GetComponent<ParticleFireWorkEffect>().Deactive();
        }catch(System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnEnable()
    {
        // The first OnEnable runs before Start has fetched the effect, hence the null check.
        if (sparkleTransform != null)
            sparkleTransform.GetComponent<ParticleFireWorkEffect>().Active(new Vector3(100, 0));
    }

    public void Draw()
    {
        // The vertex count is set before the positions so the renderer takes the full array.
        lr.SetVertexCount(points.Count);
        lr.SetPositions(points.ToArray());
    }
}
