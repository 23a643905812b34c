/*
 * Singleton that applies a GameMode theme. Awake sets up every registered UIComponent. ChangeTheme
 * forwards the mode to each of them, then shows the object group whose list index equals the
 * mode's integer value and hides the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager Instance;

    [SerializeField]
    private List<UIComponent> components;

    [SerializeField]
    private List<ModeThemeComponent> themeComponents;

    protected virtual void Awake()
    {
        ThemeManager.Instance = this;
        this.Init();
    }

    public void Add(UIComponent c)
    {
        // Duplicates are ignored, and an added component is not set up here.
        if (!this.components.Contains(c))
        {
            this.components.Add(c);
        }
    }

    public void Init()
    {
        for (int i = 0; i < this.components.Count; i++)
        {
            this.components[i].SetUp();
        }
    }

    public void ChangeTheme(GameMode mode)
    {
        for (int i = 0; i < this.components.Count; i++)
        {
            this.components[i].Change(mode);
        }
        if (this.themeComponents.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < this.themeComponents.Count; i++)
        {
            if (this.themeComponents[i] != null)
            {
                if (mode != (GameMode)i)
                {
                    this.themeComponents[i].Hide();
                }
            }
        }
        // The list must have an entry at this index, or the indexer throws.
        this.themeComponents[(int)mode].Show();
    }
}
