// Stand-in for DOTween (DG.Tweening), the tweening plug-in: DOPath and the chain setters MoveablePlatform uses.
// The path is followed as straight segments at constant speed; tweens are advanced by a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum Ease
    {
        Linear
    }

    public class Tween
    {
        Transform target;
        Vector3[] points;
        float duration;
        bool closed;
        int loops = 1;
        float elapsed;
        bool playing;
        bool killed;

        internal Tween(Transform target, Vector3[] points, float duration)
        {
            this.target = target;
            this.points = (Vector3[])points.Clone();
            this.duration = duration;
        }

        /// <summary>closePath: the path goes back from the last way point to the first.</summary>
        public Tween SetOptions(bool closePath)
        {
            closed = closePath;
            return this;
        }

        /// <summary>Turning the target along the path is not followed: only its position moves.</summary>
        public Tween SetLookAt(float lookAhead)
        {
            return this;
        }

        /// <summary>Linear is the only ease there is.</summary>
        public Tween SetEase(Ease ease)
        {
            return this;
        }

        /// <summary>Number of times the path runs; a negative number loops for ever.</summary>
        public Tween SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public void Play()
        {
            if (!killed)
            {
                playing = true;
            }
        }

        internal void Stop(bool complete)
        {
            if (killed)
            {
                return;
            }
            if (complete && target != null)
            {
                target.position = PointAt(closed ? 0f : 1f);
            }
            killed = true;
            TweenDriver.Remove(this);
        }

        internal void Start()
        {
            playing = true;
            TweenDriver.Add(this);
        }

        /// <summary>Moves the target on by the time given; false once the tween is over.</summary>
        internal bool Advance(float deltaTime)
        {
            if (killed)
            {
                return false;
            }
            if (target == null)
            {
                killed = true;
                return false;
            }
            if (!playing)
            {
                return true;
            }
            elapsed += deltaTime;
            if (duration <= 0f)
            {
                target.position = PointAt(1f);
                killed = true;
                return false;
            }
            int done = (int)(elapsed / duration);
            if (loops >= 0 && done >= Mathf.Max(loops, 1))
            {
                target.position = PointAt(closed ? 0f : 1f);
                killed = true;
                return false;
            }
            target.position = PointAt((elapsed - done * duration) / duration);
            return true;
        }

        /// <summary>The point at a fraction of the path's length (0 start, 1 end).</summary>
        Vector3 PointAt(float fraction)
        {
            if (points.Length == 0)
            {
                return target.position;
            }
            int segments = closed ? points.Length : points.Length - 1;
            float total = 0f;
            for (int i = 0; i < segments; i++)
            {
                total += Vector3.Distance(points[i], points[(i + 1) % points.Length]);
            }
            if (total <= 0f || fraction >= 1f)
            {
                return closed ? points[0] : points[points.Length - 1];
            }
            float left = Mathf.Max(fraction, 0f) * total;
            for (int i = 0; i < segments; i++)
            {
                Vector3 a = points[i];
                Vector3 b = points[(i + 1) % points.Length];
                float length = Vector3.Distance(a, b);
                if (left <= length && length > 0f)
                {
                    return a + (b - a) * (left / length);
                }
                left -= length;
            }
            return closed ? points[0] : points[points.Length - 1];
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; as in the library, a null tween (one not made yet) is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Stop(complete);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween of target.position along the way points over duration seconds; it plays at once.</summary>
        public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            Tween tween = new Tween(target, path, duration);
            tween.Start();
            return tween;
        }
    }

    /// <summary>The hidden "[DOTween]" object whose Update advances every live tween by Time.deltaTime.</summary>
    internal class TweenDriver : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver instance;

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenDriver>();
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}
