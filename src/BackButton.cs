using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The phone's back key (Escape). Panels register when they open; the key goes to the one on top.
/// The menu registers first and stays at the bottom.
/// </summary>
public class BackButton : MonoBehaviour
{
    public static BackButton Instance;

    public bool canPress = true;

    List<OnBack> stack = new List<OnBack>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back(true);
        }
    }

    public void SetUp(OnBack o)
    {
        Prune();
        stack.Remove(o);
        stack.Add(o);
    }

    // Panels call Back(false) from Close after starting their close animation; Done (or
    // MenuController.OnBack) lets the key work again.
    public void Back(bool fromKey)
    {
        Prune();
        if (!canPress || stack.Count == 0)
        {
            return;
        }
        canPress = false;
        if (fromKey)
        {
            stack[stack.Count - 1].OnBack();
        }
    }

    // The panel calling this is about to deactivate; it is pruned later.
    public void Done()
    {
        canPress = true;
    }

    // Drops, above the bottom entry, every entry whose object is gone or inactive.
    void Prune()
    {
        for (int i = stack.Count - 1; i >= 1; i--)
        {
            MonoBehaviour behaviour = stack[i] as MonoBehaviour;
            if (behaviour == null || !behaviour.gameObject.activeSelf)
            {
                stack.RemoveAt(i);
            }
        }
    }
}
