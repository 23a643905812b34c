// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: scripts attached to game objects,
// with coroutines and Invoke run by the stand-in's player loop (Host).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner == null ? null : owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner == null ? base.name : owner.name; set { if (owner == null) base.name = value; else owner.name = value; } }

        public bool CompareTag(string value) => owner.CompareTag(value);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);

        /// <summary>Called by the stand-in when the object enters or leaves the active hierarchy.</summary>
        [NonSerialized] internal bool hostEnabled;
        internal virtual void OnHostEnable() { }
        internal virtual void OnHostDisable() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) Host.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Host.Call(this, methodName, null) as IEnumerator;
            return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, methodName);
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutine(routine);

        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
    }

    /// <summary>Unity's base of what a coroutine may wait on.</summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal double resumeAt;
        internal object waitingOn;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A wait the coroutine keeps on while keepWaiting is true (WWW is one).</summary>
    public abstract class CustomYieldInstruction
    {
        /// <summary>
        /// Unity's CustomYieldInstruction implements IEnumerator, so it can also be nested or
        /// passed to StartCoroutine; this one implements nothing, and only the host's wait check
        /// reads keepWaiting.
        /// </summary>
        public abstract bool keepWaiting { get; }
    }
}
