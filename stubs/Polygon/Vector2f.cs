// Stand-in for the 2D slicing library's Vector2f: a mutable 2D point (a stand-in, the members the game uses).
using System;
using UnityEngine;

[Serializable]
public class Vector2f
{
    [SerializeField] private float x;
    [SerializeField] private float y;

    public Vector2f(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2f(Vector2 v) : this(v.x, v.y)
    {
    }

    public Vector2f(Vector3 v) : this(v.x, v.y)
    {
    }

    public float GetX()
    {
        return x;
    }

    public float GetY()
    {
        return y;
    }

    public void Set(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2 Get()
    {
        return new Vector2(x, y);
    }

    public static float Distance(Vector2f a, Vector2f b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }
}
