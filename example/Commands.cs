using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The host's typed commands (see README): the player loop, the player's input, the device.</summary>
public static class Commands
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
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
                case "trigger": Find(w[1]).SendMessage("OnTriggerEnter2D", Find(w[2]).GetComponent<Collider2D>()); break;
                case "leave": Find(w[1]).SendMessage("OnTriggerExit2D", Find(w[2]).GetComponent<Collider2D>()); break;
                case "collide": Find(w[1]).SendMessage("OnCollisionEnter2D", new Collision2D { collider = Find(w[2]).GetComponent<Collider2D>() }); break;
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

    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        string line = indent + go.name + (go.activeSelf ? "" : " (inactive)");
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Text text) line += " text=\"" + text.text.Replace("\n", "\\n") + "\" color=" + ColorUtility.ToHtmlStringRGBA(text.color);
            else if (c is Image image) line += " image=" + ColorUtility.ToHtmlStringRGBA(image.color) + (image.sprite != null ? " sprite=" + image.sprite.name : "");
            else if (c is SpriteRenderer sr) line += " sprite=" + ColorUtility.ToHtmlStringRGBA(sr.color);
            else if (c is TextMesh tm) line += " textmesh=\"" + tm.text + "\"";
            else if (c is Slider slider) line += " value=" + slider.value.ToString(CultureInfo.InvariantCulture);
            else if (c is Toggle toggle) line += " on=" + toggle.isOn;
            else if (c is Button button && !button.interactable) line += " (not interactable)";
        }
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
