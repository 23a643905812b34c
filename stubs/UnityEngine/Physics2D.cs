// Stand-in for Unity's 2D physics. There is no simulation (no gravity, no contacts: the host delivers
// contacts as messages); bodies, colliders, joints and effectors keep their state, and
// Physics2D.Raycast answers from the colliders' world boxes.
using System;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public bool simulated = true;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>
        /// Sets the position at once in this stub, unlike Unity, which moves the body there during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) { position = p; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The collider's outline in its object's local space.</summary>
        internal virtual Vector2[] LocalOutline() => new Vector2[0];

        /// <summary>The world box around the outline: min and max corners.</summary>
        internal bool WorldBox(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in LocalOutline())
            {
                Vector2 w = transform.TransformPoint(p);
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
            return min.x <= max.x;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] LocalOutline()
        {
            Vector2 h = size / 2;
            return new[] { offset - h, offset + new Vector2(h.x, -h.y), offset + h, offset + new Vector2(-h.x, h.y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] LocalOutline() =>
            new[] { offset - Vector2.one * radius, offset + Vector2.one * radius };
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public int pathCount => 1;
        /// <summary>
        /// The index is ignored and pathCount is fixed at 1 in this stub, unlike Unity, where a
        /// collider can hold several paths and GetPath picks one by its index.
        /// </summary>
        public Vector2[] GetPath(int index) => points;

        internal override Vector2[] LocalOutline()
        {
            Vector2[] moved = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++) moved[i] = points[i] + offset;
            return moved;
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest active collider whose world box the ray enters within the distance. A collider
        /// the ray starts inside is not hit (queries do not start in colliders).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            float bestT = distance;
            foreach (Collider2D c in Host.All<Collider2D>())
            {
                // Hits are tested against each collider's world box, so a rotated box or a circle
                // is hit at the corners of its bounding box, unlike Unity, which tests the
                // collider's own shape.
                if (!c.isActiveAndEnabled || !c.WorldBox(out Vector2 min, out Vector2 max)) continue;
                if (!Enter(origin, d, min, max, out float t, out Vector2 normal) || t <= 0 || t > bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t, normal = normal, distance = t };
            }
            return best;
        }

        static bool Enter(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float tEnter, out Vector2 normal)
        {
            tEnter = float.MinValue;
            float tExit = float.MaxValue;
            normal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    float sign = da > 0 ? -1 : 1;
                    normal = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign);
                }
                tExit = Math.Min(tExit, far);
            }
            return tEnter <= tExit;
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude;
    }
}
