/*
 * Serializable group of GameObjects switched as a set: Show activates every entry in the array and
 * Hide deactivates every entry.
 */
using System;
using UnityEngine;

[Serializable]
public class ModeThemeComponent
{
    [SerializeField]
    private GameObject[] components;

    public void Show()
    {
        for (int i = 0; i < this.components.Length; i++)
        {
            this.components[i].SetActive(true);
        }
    }

    public void Hide()
    {
        for (int i = 0; i < this.components.Length; i++)
        {
            this.components[i].SetActive(false);
        }
    }
}
