// Stand-in for the Unity player itself: the scene's objects, the script messages Unity sends by name
// (Awake, OnEnable, Start, FixedUpdate, Update, OnRenderObject, OnDisable, ...), the player loop on
// simulated time with coroutines and Invoke, Destroy, and scene loading. The host program (the
// example, or a test) builds the scene in code through LoadScene and drives the loop with Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly string[] loopMessages = { "FixedUpdate", "Update", "OnRenderObject" };
        static readonly Dictionary<string, List<MonoBehaviour>> receivers = new Dictionary<string, List<MonoBehaviour>>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int pendingLevel = -1;
        static Action<int> sceneLoader;

        /// <summary>Every exception a script threw; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class Timer
        {
            public double at;
            public double repeat;
            public MonoBehaviour target;
            public string method;
            public Action action;
            public Component owner;
        }

        // ---- scene -------------------------------------------------------------------------

        /// <summary>
        /// Tears the current scene down, builds a new one with <paramref name="build"/> (no messages are
        /// sent while it runs), then sends Awake and OnEnable to every active object in creation order.
        /// The loader is kept for Application.LoadLevel.
        /// </summary>
        public static void LoadScene(Action<int> loader, int level = 0)
        {
            Clear();
            sceneLoader = loader;
            loading = true;
            try
            {
                loader(level);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (root.activeInHierarchy) Activate(root);
            }
        }

        static void Clear()
        {
            GameObject[] old = roots.ToArray();
            // Tearing the scene down sends OnDisable to scripts that got OnEnable, but no
            // OnDestroy, which Unity sends to awoken scripts when it unloads a scene.
            foreach (GameObject root in old)
            {
                if (root.activeInHierarchy) Deactivate(root);
            }
            foreach (GameObject root in old) MarkDestroyed(root);
            roots.Clear();
            behaviours.Clear();
            toStart.Clear();
            receivers.Clear();
            components.Clear();
            coroutines.Clear();
            timers.Clear();
            destroyQueue.Clear();
            pendingLevel = -1;
        }

        internal static void LoadLevel(int level) { pendingLevel = level; }

        /// <summary>Takes the object out of the scene: a prefab asset that only Instantiate copies.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.transform.SetParent(null);
            roots.Remove(go);
            go.isAsset = true;
        }

        public static IEnumerable<GameObject> Roots => roots.ToArray();

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static GameObject Find(string name, bool includeInactive)
        {
            foreach (GameObject root in roots.ToArray())
            {
                GameObject found = Find(root.transform, name, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(Transform t, string name, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return null;
            if (t.gameObject.name == name) return t.gameObject;
            foreach (Transform child in t.children.ToArray())
            {
                GameObject found = Find(child, name, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Finds an object by name, active or not (for the host's commands).</summary>
        public static GameObject FindAny(string name) => Find(name, true);

        internal static void Register(Component c)
        {
            components.Add(c);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            toStart.Add(mb);
            foreach (string message in loopMessages)
            {
                if (!Has(mb, message)) continue;
                if (!receivers.ContainsKey(message)) receivers[message] = new List<MonoBehaviour>();
                receivers[message].Add(mb);
            }
        }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T t && !t.destroyed) yield return t;
            }
        }

        // ---- messages -------------------------------------------------------------------------

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Method(mb.GetType(), name) != null;

        /// <summary>Calls a script's method by name as Unity does; an exception is logged, not thrown.</summary>
        internal static object Call(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 1 && value == null && parameters[0].HasDefaultValue) value = parameters[0].DefaultValue;
                object result = m.Invoke(mb, parameters.Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine && name == "Start")
                {
                    StartCoroutine(mb, routine, null);
                    return null;
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Sends a message to every script of every active object (OnApplicationFocus, ...).</summary>
        static void Broadcast(string name, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, name, value);
            }
        }

        // ---- activation -------------------------------------------------------------------------

        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.hostEnabled)
                {
                    c.hostEnabled = true;
                    c.OnHostEnable();
                }
                Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Activate(Component c)
        {
            if (loading || !(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable", null);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.hostEnabled) c.OnHostDisable();
                c.hostEnabled = false;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, "OnDisable", null);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Activate(mb);
            else if (mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable", null);
            }
        }

        // ---- destroy -------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (delay > 0)
            {
                Component owner = obj as Component ?? (obj as GameObject).transform;
                timers.Add(new Timer { at = Time.now + delay, repeat = -1, owner = owner, action = () => Destroy(obj, 0) });
                return;
            }
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Unlike Unity, destroying sends no OnDestroy: a script whose OnEnable was sent gets
            // only OnDisable before it is marked destroyed, and any other script gets no message
            // at all.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.enableSent)
                {
                    mb.enableSent = false;
                    StopCoroutines(mb, null);
                    Call(mb, "OnDisable", null);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- coroutines and Invoke ---------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) StopCoroutine(co);
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Waiting(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case null: return false;
                case Coroutine inner: return !inner.done;
                case CustomYieldInstruction custom: return custom.keepWaiting;
                default: return Time.now + 1e-9 < co.resumeAt;
            }
        }

        /// <summary>Runs a coroutine up to its next wait, as Unity does.</summary>
        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (co.done) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current ?? "frame";
                if (current is WaitForSeconds wait) co.resumeAt = Time.now + wait.seconds;
                else if (!(current is Coroutine) && !(current is CustomYieldInstruction)) co.resumeAt = Time.now + Time.deltaTime / 2;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            timers.Add(new Timer { at = Time.now + time, repeat = repeat, target = target, method = method, owner = target });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            timers.RemoveAll(t => t.target == (object)target && (method == null || t.method == method));
        }

        /// <summary>Runs an action after a delay of simulated time, unless the owner is destroyed (Animator events use it).</summary>
        internal static void Schedule(Component owner, float delay, Action action)
        {
            timers.Add(new Timer { at = Time.now + delay, repeat = -1, owner = owner, action = action });
        }

        // ---- the player loop -------------------------------------------------------------------

        /// <summary>One frame: Start, FixedUpdate, Update, due Invokes, coroutines, OnRenderObject, destroys.</summary>
        public static void Frame()
        {
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                LoadScene(sceneLoader, level);
            }
            Input.BeginFrame();
            // The clock steps by exactly Time.deltaTime each Frame, so timing is simulated and
            // repeatable, whereas Unity advances time by the measured length of each frame.
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour mb in toStart.ToArray())
            {
                if (mb.destroyed) toStart.Remove(mb);
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                toStart.Remove(mb);
                Call(mb, "Start", null);
            }
            // Unity runs FixedUpdate on its own fixed timestep, zero or several times in a frame;
            // here it runs exactly once per Frame, just before Update.
            Send("FixedUpdate");
            Send("Update");
            foreach (Timer t in timers.ToArray())
            {
                if (t.at > Time.now + 1e-9 || !timers.Contains(t)) continue;
                if (t.owner == null || t.owner.destroyed) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.at += t.repeat;
                else timers.Remove(t);
                if (t.action != null) t.action();
                else Call(t.target, t.method, null);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && !Waiting(co)) Step(co);
            }
            // Unity sends OnRenderObject after each camera renders; here it goes once per Frame to
            // every started, live receiver, with or without a camera.
            Send("OnRenderObject");
            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Send(string message)
        {
            if (!receivers.TryGetValue(message, out List<MonoBehaviour> list)) return;
            list.RemoveAll(mb => mb.destroyed);
            foreach (MonoBehaviour mb in list.ToArray())
            {
                if (mb.started && Live(mb)) Call(mb, message, null);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs the loop for the given seconds of simulated time.</summary>
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Time.deltaTime - 1e-6));

        // ---- the device ------------------------------------------------------------------------

        /// <summary>The app loses or gets back the focus (the player leaves and comes back).</summary>
        public static void Focus(bool focus) => Broadcast("OnApplicationFocus", focus);

        public static void Pause(bool pause) => Broadcast("OnApplicationPause", pause);
    }
}
