// Stand-in for Unity's Instantiate: a deep copy of an object tree. As Unity does, it copies the
// serialized fields (public, or marked [SerializeField]); references to objects inside the copied tree
// point into the copy; other fields keep the values the new script's initializers give them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        public static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            copy.name = original.name + "(Clone)";
            Host.AddRoot(copy);
            if (parent != null) copy.transform.SetParent(parent, false);
            Host.Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            Transform transform = (Transform)Activator.CreateInstance(original.transform.GetType(), true);
            GameObject copy = new GameObject(original.name, transform) { tag = original.tag, layer = original.layer };
            copy.SetActiveQuietly(original.activeSelf);
            map[original] = copy;
            map[original.transform] = transform;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabled;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.AttachQuietly(transform);
            }
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value = f.GetValue(from);
                if (Copyable(f.FieldType)) f.SetValue(to, CopyValue(value, map, depth));
            }
        }

        static bool Copyable(Type type)
        {
            // Here any struct passes, and arrays or lists nest to any depth; Unity skips structs
            // without [Serializable], apart from its own types, and does not serialize arrays or
            // lists of arrays or lists.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return Copyable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(type.GetGenericArguments()[0]);
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null array, list or [Serializable] object stays null here; Unity's copy gets an
            // empty collection or a new instance instead.
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth > 7) return null;
            // The copy keeps the value's runtime type; Unity, without [SerializeReference], stores
            // the field by its declared type, so a subclass instance comes back as its base class.
            object plain = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, plain, map, depth + 1);
            return plain;
        }
    }
}
