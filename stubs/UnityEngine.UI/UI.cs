// Stand-in for Unity's UI (UnityEngine.UI): graphics keep their text, sprite and colour; controls keep
// their state. Nothing is drawn; a button's click is the host's "press" command.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Fades what is drawn: nothing is drawn here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
