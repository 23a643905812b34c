// Stand-in for the 2D slicing library's Max2D line renderer. There is no renderer here: it draws nothing
// and counts the lines asked for.
using System.Collections.Generic;
using UnityEngine;

public static class Max2D
{
    /// <summary>How many lines (plain or dashed) were asked for.</summary>
    public static int linesDrawn;

    public static void SetBorder(bool value)
    {
    }

    public static void SetSmooth(bool value)
    {
    }

    public static void SetLineWidth(float width)
    {
    }

    public static void SetColor(Color value)
    {
    }

    public static void DrawLine(Vector2f a, Vector2f b, float z)
    {
        if (a == null || b == null)
        {
            return;
        }
        linesDrawn++;
    }

    public static void DrawStrippedLine(List<Vector2f> points, float step, float z, bool full, Vector2f offset)
    {
        linesDrawn++;
    }
}
