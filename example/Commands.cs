using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The host's typed commands (see README): the player loop, the player's input, the device.</summary>
public static class Commands
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        // A name with a space is written in double quotes: "Main Camera".
        string[] w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                case "wait": Host.Wait(F(w[1])); break;
                case "frames": Host.Frames(int.Parse(w[1])); break;
                case "press": Press(Find(w[1]), w[2], w.Length > 3 ? w[3] : null); break;
                case "swipe": Swipe(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4]))); break;
                case "trigger": Find(w[1]).SendMessage("OnTriggerEnter2D", Collider(w[2])); break;
                case "leave": Find(w[1]).SendMessage("OnTriggerExit2D", Collider(w[2])); break;
                case "collide": Find(w[1]).SendMessage("OnCollisionEnter2D", new Collision2D { collider = Collider(w[2]) }); break;
                case "toggle": Toggle toggle = Find(w[1]).GetComponent<Toggle>() ?? throw new ArgumentException("no toggle on " + w[1]); toggle.isOn = !toggle.isOn; break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Host.Frame(); break;
                case "show": Show(Find(w[1]).transform, ""); break;
                case "prefs": foreach (var p in PlayerPrefs.All.OrderBy(p => p.Key)) Console.WriteLine(p.Key + " = " + p.Value); break;
                case "net": Application.internetReachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; break;
                case "focus": Host.Focus(w[1] == "on"); break;
                case "pause": Host.Pause(w[1] == "on"); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
        {
            Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    /// <summary>An object by name (the active one first); "Name#k" is the k-th of that name.</summary>
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        if (hash > 0) return All(name.Substring(0, hash)).ElementAt(int.Parse(name.Substring(hash + 1)) - 1);
        GameObject found = GameObject.Find(name) ?? Host.FindAny(name);
        if (found == null) throw new ArgumentException("no object " + name);
        return found;
    }

    static Collider2D Collider(string name) => Find(name).GetComponent<Collider2D>() ?? throw new ArgumentException("no collider on " + name);

    static System.Collections.Generic.IEnumerable<GameObject> All(string name)
    {
        foreach (GameObject root in Host.Roots)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name) yield return t.gameObject;
            }
        }
    }

    /// <summary>A button's click: the method on the object's script that has it.</summary>
    public static void Press(GameObject target, string method, string arg)
    {
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null) continue;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = ps.Select(p => arg == null ? p.DefaultValue : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg) : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                m.Invoke(mb, values);
            }
            catch (TargetInvocationException e)
            {
                Host.Exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
            }
            return;
        }
        Console.WriteLine("no method " + method + " on " + target.name);
    }

    /// <summary>A finger drag from a to b (world units) over several frames.</summary>
    public static void Swipe(Vector2 a, Vector2 b)
    {
        Camera cam = Camera.main;
        const int steps = 6;
        for (int i = 0; i <= steps; i++)
        {
            Input.SetMouse(cam.WorldToScreenPoint(Vector2.Lerp(a, b, (float)i / steps)), true);
            Host.Frame();
        }
        Input.SetMouse(cam.WorldToScreenPoint(b), false);
        Host.Frame();
    }

    static string N(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
    static string V(Vector3 v) => "(" + N(v.x) + "," + N(v.y) + ")";

    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        string line = indent + go.name + (go.activeSelf ? "" : " (inactive)") + " pos=" + V(t.position);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Text text) line += " text=\"" + text.text.Replace("\n", "\\n") + "\" color=" + ColorUtility.ToHtmlStringRGBA(text.color);
            else if (c is Image image) line += " image=" + ColorUtility.ToHtmlStringRGBA(image.color) + (image.sprite != null ? " sprite=" + image.sprite.name : "");
            else if (c is SpriteRenderer sr) line += " sprite=" + ColorUtility.ToHtmlStringRGBA(sr.color);
            else if (c is TextMesh tm) line += " textmesh=\"" + tm.text + "\"";
            else if (c is Slider slider) line += " value=" + slider.value.ToString(CultureInfo.InvariantCulture);
            else if (c is Toggle toggle) line += " on=" + toggle.isOn;
            else if (c is Button button && !button.interactable) line += " (not interactable)";
            else if (c is Animator animator) line += (animator.lastTrigger != null ? " trigger=" + animator.lastTrigger : "") + string.Concat(animator.bools.Select(b => " " + b.Key + "=" + b.Value));
            else if (c is LineRenderer lr) line += " points=" + string.Join(" ", lr.positions.Select(p => V(p)));
            else if (c is Rigidbody2D body) line += " drag=" + N(body.drag) + " gravity=" + N(body.gravityScale);
            else if (c is HingeJoint2D joint) line += " connected=" + (joint.connectedBody != null ? joint.connectedBody.name : "none");
            else if (c is Collider2D col) line += (col is BoxCollider2D box ? " size=" + V(box.size) : "") + " offset=" + V(col.offset) + (col.enabled ? "" : " (disabled)");
            else if (c is MeshFilter mf) line += " vertices=" + (mf.mesh != null ? mf.mesh.vertices.Length : 0);
            else if (c is SkeletonGraphic sg) line += " animation=" + (sg.AnimationState.current.TryGetValue(0, out string name) ? name : "none");
            else if (c is ParticleSystem ps) line += " playing=" + ps.isPlaying;
        }
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
