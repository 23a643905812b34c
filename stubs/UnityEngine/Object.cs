// Stand-in for UnityEngine.Object and the script attributes: the base of every engine object, with
// Unity's "destroyed objects compare equal to null", Instantiate (a deep clone) and Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) Host.Destroy(obj, t);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and max are dropped in this stub, unlike Unity's RangeAttribute, which keeps them in
        /// its public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }

    /// <summary>A data asset: lives outside the scene, its fields are scene data.</summary>
    public class ScriptableObject : Object { }
}
