// Stand-in for the 2D slicing library's Polygon: a polygon from a GameObject's 2D collider, its area,
// and its split by a line (the clipping is done by Clipper2). A stand-in with the members the game uses.
using System;
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

public class Polygon
{
    public enum ColliderType
    {
        None,
        Box,
        Circle,
        Polygon
    }

    const int CircleSides = 24;

    public List<Vector2f> pointsList = new List<Vector2f>();

    public static ColliderType GetColliderType(GameObject obj)
    {
        if (obj.GetComponent<BoxCollider2D>() != null)
        {
            return ColliderType.Box;
        }
        if (obj.GetComponent<CircleCollider2D>() != null)
        {
            return ColliderType.Circle;
        }
        if (obj.GetComponent<PolygonCollider2D>() != null)
        {
            return ColliderType.Polygon;
        }
        return ColliderType.None;
    }

    /// <summary>One polygon per collider path, in the object's local space.</summary>
    public static List<Polygon> GetListFromCollider(GameObject obj)
    {
        List<Polygon> list = new List<Polygon>();
        switch (GetColliderType(obj))
        {
            case ColliderType.Box:
            {
                BoxCollider2D box = obj.GetComponent<BoxCollider2D>();
                Vector2 c = box.offset;
                Vector2 h = box.size / 2f;
                Polygon p = new Polygon();
                p.pointsList.Add(new Vector2f(c.x - h.x, c.y - h.y));
                p.pointsList.Add(new Vector2f(c.x + h.x, c.y - h.y));
                p.pointsList.Add(new Vector2f(c.x + h.x, c.y + h.y));
                p.pointsList.Add(new Vector2f(c.x - h.x, c.y + h.y));
                list.Add(p);
                break;
            }
            case ColliderType.Circle:
            {
                CircleCollider2D circle = obj.GetComponent<CircleCollider2D>();
                Vector2 c = circle.offset;
                Polygon p = new Polygon();
                for (int i = 0; i < CircleSides; i++)
                {
                    double angle = 2 * Math.PI * i / CircleSides;
                    p.pointsList.Add(new Vector2f(c.x + circle.radius * (float)Math.Cos(angle), c.y + circle.radius * (float)Math.Sin(angle)));
                }
                list.Add(p);
                break;
            }
            case ColliderType.Polygon:
            {
                PolygonCollider2D collider = obj.GetComponent<PolygonCollider2D>();
                for (int i = 0; i < collider.pathCount; i++)
                {
                    Polygon p = new Polygon();
                    foreach (Vector2 v in collider.GetPath(i))
                    {
                        p.pointsList.Add(new Vector2f(v + collider.offset));
                    }
                    list.Add(p);
                }
                break;
            }
        }
        return list;
    }

    public static Polygon CreateFromCollider(GameObject obj)
    {
        List<Polygon> list = GetListFromCollider(obj);
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>The absolute area (shoelace formula).</summary>
    public float GetArea()
    {
        double sum = 0;
        for (int i = 0; i < pointsList.Count; i++)
        {
            Vector2f p = pointsList[i];
            Vector2f q = pointsList[(i + 1) % pointsList.Count];
            sum += (double)p.GetX() * q.GetY() - (double)q.GetX() * p.GetY();
        }
        return (float)Math.Abs(sum / 2);
    }

    /// <summary>
    /// When the segment a-b crosses the polygon's edges at least twice, the pieces of the polygon on each
    /// side of the line through a and b; otherwise an empty list.
    /// </summary>
    public List<Polygon> SliceByLine(Vector2f a, Vector2f b)
    {
        List<Polygon> pieces = new List<Polygon>();
        if (pointsList.Count < 3 || CountCrossings(a, b) < 2)
        {
            return pieces;
        }
        double ax = a.GetX(), ay = a.GetY();
        double dx = b.GetX() - ax, dy = b.GetY() - ay;
        double length = Math.Sqrt(dx * dx + dy * dy);
        dx /= length;
        dy /= length;

        // Far enough to cover the polygon and the segment whole.
        double reach = length + 1;
        foreach (Vector2f p in pointsList)
        {
            reach = Math.Max(reach, Math.Abs(p.GetX() - ax) + Math.Abs(p.GetY() - ay));
        }
        reach *= 4;

        PathsD subject = new PathsD { ToPath(this) };
        foreach (int side in new[] { 1, -1 })
        {
            double nx = -dy * side * reach, ny = dx * side * reach;
            PathD half = new PathD
            {
                new PointD(ax - dx * reach, ay - dy * reach),
                new PointD(ax + dx * reach, ay + dy * reach),
                new PointD(ax + dx * reach + nx, ay + dy * reach + ny),
                new PointD(ax - dx * reach + nx, ay - dy * reach + ny)
            };
            foreach (PathD path in Clipper.Intersect(subject, new PathsD { half }, FillRule.NonZero, 5))
            {
                Polygon piece = new Polygon();
                foreach (PointD pt in path)
                {
                    piece.pointsList.Add(new Vector2f((float)pt.x, (float)pt.y));
                }
                pieces.Add(piece);
            }
        }
        return pieces;
    }

    /// <summary>How many edges of the polygon the segment a-b crosses (a vertex on the line counts once).</summary>
    int CountCrossings(Vector2f a, Vector2f b)
    {
        double ax = a.GetX(), ay = a.GetY();
        double dx = b.GetX() - ax, dy = b.GetY() - ay;
        int count = 0;
        for (int i = 0; i < pointsList.Count; i++)
        {
            Vector2f p = pointsList[i];
            Vector2f q = pointsList[(i + 1) % pointsList.Count];
            double sp = dx * (p.GetY() - ay) - dy * (p.GetX() - ax);
            double sq = dx * (q.GetY() - ay) - dy * (q.GetX() - ax);
            if ((sp >= 0) == (sq >= 0))
            {
                continue;
            }
            // Where the edge meets the line, as a fraction of the segment a-b.
            double ex = q.GetX() - p.GetX(), ey = q.GetY() - p.GetY();
            double denominator = dx * ey - dy * ex;
            double t = ((p.GetX() - ax) * ey - (p.GetY() - ay) * ex) / denominator;
            if (t >= 0 && t <= 1)
            {
                count++;
            }
        }
        return count;
    }

    static PathD ToPath(Polygon polygon)
    {
        PathD path = new PathD();
        foreach (Vector2f p in polygon.pointsList)
        {
            path.Add(new PointD(p.GetX(), p.GetY()));
        }
        return path;
    }
}
