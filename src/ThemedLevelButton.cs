/*
 * Subclass of LevelButton that adds no members and behaves as its base.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemedLevelButton : LevelButton
{
}
