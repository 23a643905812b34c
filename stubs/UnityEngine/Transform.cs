// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, and 2D positions that follow
// their parents (scale, then rotation about z, then translation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentValue;

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetAsLastSibling()
        {
            List<Transform> list = parentValue != null ? parentValue.children : null;
            // A root transform keeps its place in this stub, while Unity moves it to the end of
            // the scene's list of root objects.
            if (list == null) return;
            list.Remove(this);
            list.Add(this);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue) return;
            Vector3 world = position;
            float worldAngle = WorldAngle;
            bool before = gameObject.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this);
            else Host.RemoveRoot(gameObject);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Host.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = world;
                // Only world position and the z angle are kept here, not scale, unlike Unity,
                // which also keeps world rotation and scale as far as it can.
                localEulerAngles.z = worldAngle - (newParent == null ? 0 : newParent.WorldAngle);
            }
            bool after = gameObject.activeInHierarchy;
            if (before && !after) Host.Deactivate(gameObject);
            if (!before && after) Host.Activate(gameObject);
        }

        internal void AttachQuietly(Transform newParent)
        {
            parentValue = newParent;
            newParent.children.Add(this);
        }

        float WorldAngle => localEulerAngles.z + (parentValue == null ? 0 : parentValue.WorldAngle);

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentValue == null ? Vector3.one : parentValue.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 right
        {
            get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); }
        }

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        /// <summary>
        /// Only the z angle of localEulerAngles is used, so rotations about x or y are ignored,
        /// unlike Unity, which applies the full 3D rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            float a = localEulerAngles.z * Mathf.Deg2Rad;
            float x = p.x * localScale.x, y = p.y * localScale.y;
            Vector3 local = new Vector3(x * Mathf.Cos(a) - y * Mathf.Sin(a) + localPosition.x,
                x * Mathf.Sin(a) + y * Mathf.Cos(a) + localPosition.y, p.z * localScale.z + localPosition.z);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentValue != null) p = parentValue.InverseTransformPoint(p);
            float a = -localEulerAngles.z * Mathf.Deg2Rad;
            float x = p.x - localPosition.x, y = p.y - localPosition.y;
            return new Vector3((x * Mathf.Cos(a) - y * Mathf.Sin(a)) / localScale.x,
                (x * Mathf.Sin(a) + y * Mathf.Cos(a)) / localScale.y, (p.z - localPosition.z) / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
