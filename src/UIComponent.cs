using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI graphic that takes the theme colour of the mode, keeping its own alpha.
/// </summary>
public class UIComponent : MonoBehaviour
{
    Graphic graphic;
    float alpha;

    public void SetUp()
    {
        graphic = GetComponent<Graphic>();
        alpha = graphic.color.a;
    }

    public void Change(GameMode mode)
    {
        Color color = Controller.Instance.GetThemeColor(mode);
        color.a = alpha;
        graphic.color = color;
    }
}
