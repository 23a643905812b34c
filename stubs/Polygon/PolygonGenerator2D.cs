// Stand-in for the 2D slicing library's PolygonGenerator2D: sets a GameObject's mesh to a polygon
// (ear-clipping triangulation). A stand-in with the member the game uses.
using System.Collections.Generic;
using UnityEngine;

public static class PolygonGenerator2D
{
    public static void GenerateMesh(GameObject obj, Polygon polygon, Vector2 textureScale, Vector2 textureOffset)
    {
        if (polygon == null)
        {
            return;
        }
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        if (filter == null)
        {
            filter = obj.AddComponent<MeshFilter>();
        }
        if (obj.GetComponent<MeshRenderer>() == null)
        {
            obj.AddComponent<MeshRenderer>();
        }

        int n = polygon.pointsList.Count;
        Vector3[] vertices = new Vector3[n];
        Vector2[] uv = new Vector2[n];
        for (int i = 0; i < n; i++)
        {
            Vector2f p = polygon.pointsList[i];
            vertices[i] = new Vector3(p.GetX(), p.GetY(), 0f);
            uv[i] = new Vector2(p.GetX() * textureScale.x + textureOffset.x, p.GetY() * textureScale.y + textureOffset.y);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = Triangulate(vertices);
        mesh.uv = uv;
        filter.mesh = mesh;
    }

    /// <summary>Ear clipping; the triangles come out clockwise, Unity's front face.</summary>
    static int[] Triangulate(Vector3[] v)
    {
        List<int> triangles = new List<int>();
        List<int> left = new List<int>();
        for (int i = 0; i < v.Length; i++)
        {
            left.Add(i);
        }
        double area = 0;
        for (int i = 0; i < v.Length; i++)
        {
            Vector3 p = v[i];
            Vector3 q = v[(i + 1) % v.Length];
            area += (double)p.x * q.y - (double)q.x * p.y;
        }
        if (area > 0)
        {
            left.Reverse();
        }

        while (left.Count > 3)
        {
            bool clipped = false;
            for (int i = 0; i < left.Count; i++)
            {
                int a = left[(i + left.Count - 1) % left.Count];
                int b = left[i];
                int c = left[(i + 1) % left.Count];
                if (Cross(v[a], v[b], v[c]) >= 0)
                {
                    continue;
                }
                bool empty = true;
                foreach (int k in left)
                {
                    if (k != a && k != b && k != c && Inside(v[k], v[a], v[b], v[c]))
                    {
                        empty = false;
                        break;
                    }
                }
                if (!empty)
                {
                    continue;
                }
                triangles.Add(a);
                triangles.Add(b);
                triangles.Add(c);
                left.RemoveAt(i);
                clipped = true;
                break;
            }
            if (!clipped)
            {
                // Degenerate outline: close the rest as a fan.
                for (int i = 1; i + 1 < left.Count; i++)
                {
                    triangles.Add(left[0]);
                    triangles.Add(left[i]);
                    triangles.Add(left[i + 1]);
                }
                return triangles.ToArray();
            }
        }
        if (left.Count == 3)
        {
            triangles.AddRange(left);
        }
        return triangles.ToArray();
    }

    static double Cross(Vector3 a, Vector3 b, Vector3 c)
    {
        return ((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x);
    }

    /// <summary>p inside (or on) the clockwise triangle a b c.</summary>
    static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        return Cross(a, b, p) <= 0 && Cross(b, c, p) <= 0 && Cross(c, a, p) <= 0;
    }
}
