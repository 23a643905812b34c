// Stand-in for UnityEngine.GameObject: components, tag, active state and messages, as Unity keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        [NonSerialized] bool activeSelfValue = true;
        [NonSerialized] Transform transformValue;
        [NonSerialized] string objectName;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            Host.AddRoot(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            objectName = name;
            transformValue = transform;
            Attach(transform);
        }

        public override string name { get => objectName; set => objectName = value; }
        public Transform transform => transformValue;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        /// <summary>Active itself and all its parents, and in the scene (not a prefab asset).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (!go.activeSelfValue || go.destroyed) return false;
                    if (t.parent == null && go.isAsset) return false;
                }
                return true;
            }
        }

        /// <summary>Unity's old property: reads as activeInHierarchy, writes through SetActive.</summary>
        [Obsolete]
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            bool after = activeInHierarchy;
            if (before && !after) Host.Deactivate(this);
            if (!before && after) Host.Activate(this);
        }

        internal void SetActiveQuietly(bool value) { activeSelfValue = value; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Host.Activate(c);
            return c;
        }

        public bool CompareTag(string value) => tag == value;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Unity's GetComponentInParent skips inactive objects unless told to include them;
            // this walk checks every parent, active or not, and passes over only destroyed
            // components.
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        void Collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            if (!children) return;
            foreach (Transform child in transformValue.children.ToArray())
            {
                child.gameObject.Collect(list, true, includeInactive);
            }
        }

        /// <summary>Calls the named method on every script of this object; not sent to inactive objects.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                // A script without the method is passed over silently, even when nothing on the
                // object receives the message, whereas Unity's default SendMessage
                // (RequireReceiver) logs an error when no receiver is found.
                if (c is MonoBehaviour mb && !c.destroyed) Host.Call(mb, methodName, value);
            }
        }

        /// <summary>
        /// Unity's Find treats a name containing '/' as a path through the hierarchy; this one
        /// compares each object's whole name, so a path finds only an object literally named that
        /// way.
        /// </summary>
        public static GameObject Find(string name) => Host.Find(name, false);
    }
}
