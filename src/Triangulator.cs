/*
 * Splits a simple polygon into triangles by ear clipping and returns a flat index array, three
 * indices per triangle, into the points given to the constructor. Triangulate first orders a
 * working list of vertex indices by the sign of Area. It then repeatedly asks IsEar for a convex
 * corner with no other vertex inside, emits that corner's triangle and drops the corner from the
 * list. Fewer than three points give an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

// Ear clipping of a simple polygon; triangles come out clockwise (front faces) whatever the
// outline's winding.
public class Triangulator
{
    Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points;
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        if (points.Length < 3)
            return indices.ToArray();

        List<int> v = new List<int>();
        for (int i = 0; i < points.Length; i++)
            v.Add(i);
        // A negative shoelace area means the points run clockwise; reversing the list makes it
        // counter-clockwise, which the positive-cross convexity test in IsEar expects.
        if (Area() < 0)
            v.Reverse();

        int start = 0;
        // Each pass removes one vertex, so n points always yield n - 2 triangles.
        while (v.Count > 2)
        {
            int c = v.Count;
            int ear = -1;
            for (int k = 0; k < c && ear < 0; k++)
            {
                if (IsEar(v, (start + k) % c))
                    ear = (start + k) % c;
            }
            // A degenerate outline has no ear left: clip anyway so the loop ends.
            if (ear < 0)
                ear = start % c;
            indices.Add(v[(ear + c - 1) % c]);
            indices.Add(v[(ear + 1) % c]);
            indices.Add(v[ear]);
            v.RemoveAt(ear);
            // After RemoveAt, the clipped position holds the ear's successor, so the next search
            // starts there and moves around the outline.
            start = ear;
        }
        return indices.ToArray();
    }

    float Area()
    {
        float area = 0;
        for (int p = points.Length - 1, q = 0; q < points.Length; p = q++)
            area += points[p].x * points[q].y - points[q].x * points[p].y;
        return area / 2;
    }

    static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    bool IsEar(List<int> v, int i)
    {
        int c = v.Count;
        Vector2 a = points[v[(i + c - 1) % c]];
        Vector2 b = points[v[i]];
        Vector2 d = points[v[(i + 1) % c]];
        if (Cross(a, b, d) <= 0)
            return false;
        for (int k = 0; k < c; k++)
        {
            Vector2 p = points[v[k]];
            if (p == a || p == b || p == d)
                continue;
            // Points exactly on an edge count as inside, so a collinear vertex blocks the ear;
            // vertices equal to a corner are skipped above.
            if (Cross(a, b, p) >= 0 && Cross(b, d, p) >= 0 && Cross(d, a, p) >= 0)
                return false;
        }
        return true;
    }
}
