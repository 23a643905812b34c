/*
 * Heads a chapter in the level list, labelled by mode and number in a colour, and shows or hides
 * its level buttons together. isShowing makes repeated ShowAll or HideAll calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chapter header in the level list; it shows and hides the chapter's level buttons.
/// </summary>
public class ChapterInfo : MonoBehaviour, ICleanable
{
    [SerializeField] Text chapterText;
    [SerializeField] Image line;
    [SerializeField] GameObject notify;

    public List<LevelButton> levels = new List<LevelButton>();
    public bool isShowing;

    // chapter counts from 1.
    public void SetUp(int chapter, Color color, GameMode mode)
    {
        // The mode's numeric value indexes Controller.chapterNames.
        chapterText.text = Controller.chapterNames[(int)mode] + " " + chapter;
        chapterText.color = color;
        line.color = color;
        notify.SetActive(false);
    }

    public void Notify()
    {
        notify.SetActive(true);
    }

    /// <summary>
    /// Nothing to reset here.
    /// </summary>
    public void Clean()
    {
    }

    public void ShowAll(int currentLevel)
    {
        if (isShowing)
        {
            return;
        }
        isShowing = true;
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].Active(currentLevel);
        }
    }

    public void HideAll()
    {
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].Hide();
        }
    }
}
