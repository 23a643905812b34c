// Stand-in for the engine's built-in components the scripts use. There is no renderer and no audio
// device: renderers, particles and sound keep their state (what plays is printed), the camera maps
// screen points to the world, and the Animator keeps its parameters and sends the animation events
// the scene gives it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [NonSerialized] bool ownMaterial;

        /// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float width;
        public Vector3[] positions = new Vector3[0];

        public int positionCount => positions.Length;
        [Obsolete] public void SetWidth(float start, float end) { width = start; }
        [Obsolete] public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
    }

    /// <summary>Plays for its duration (or until stopped, when it loops); nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public Color startColor = Color.white;
        public float startLifetime = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        public void Play() { playing = true; startedAt = Time.now; }
        public void Stop() { playing = false; }
        public bool isStopped => !playing || (!loop && Time.now >= startedAt + duration);
        public bool isPlaying => !isStopped;

        /// <summary>As in the engine, deactivating the object stops its particle system.</summary>
        internal override void OnHostDisable() { playing = false; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Keeps what it plays and prints it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public bool isPaused;
        /// <summary>Host: every clip played as a one-shot, in order.</summary>
        [NonSerialized] public readonly List<string> played = new List<string>();

        static string Name(AudioClip c) => c == null ? "(none)" : c.name;

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
            Console.WriteLine("[Audio] " + name + " plays " + Name(clip) + (loop ? " (loop)" : ""));
        }

        public void Pause()
        {
            if (isPlaying) Console.WriteLine("[Audio] " + name + " paused");
            isPaused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (!isPaused) return;
            isPaused = false;
            isPlaying = true;
            Console.WriteLine("[Audio] " + name + " continues " + Name(clip));
        }

        public void Stop() { isPlaying = isPaused = false; }

        public void PlayOneShot(AudioClip one, float volumeScale)
        {
            played.Add(Name(one));
            Console.WriteLine("[Audio] " + name + " plays " + Name(one));
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Host.All<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    /// <summary>
    /// Keeps its parameters. The clips' animation events are scene data: AddEvent tells it that after
    /// a trigger, in so many seconds, a message goes to the object's scripts (as a clip's event does).
    /// The trigger "Entry" stands for the clip that plays when the object becomes active.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class AnimationEvent
        {
            public string trigger;
            public float time;
            public string message;
        }

        [SerializeField] List<AnimationEvent> events = new List<AnimationEvent>();
        /// <summary>Host: the bools set.</summary>
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] int epoch;
        /// <summary>Host: the last trigger set.</summary>
        [NonSerialized] public string lastTrigger;

        public void AddEvent(string trigger, float time, string message)
        {
            events.Add(new AnimationEvent { trigger = trigger, time = time, message = message });
        }

        public void SetTrigger(string trigger)
        {
            if (!gameObject.activeInHierarchy) return;
            lastTrigger = trigger;
            int at = epoch;
            foreach (AnimationEvent e in events)
            {
                if (e.trigger != trigger) continue;
                string message = e.message;
                Host.Schedule(this, e.time, () =>
                {
                    if (epoch == at && gameObject.activeInHierarchy) gameObject.SendMessage(message);
                });
            }
        }

        public void SetBool(string parameter, bool value) { bools[parameter] = value; }

        internal override void OnHostEnable() { SetTrigger("Entry"); }
        internal override void OnHostDisable() { epoch++; }
    }
}
