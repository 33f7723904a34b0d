using System.Collections.Generic;
using TriangleNet.Geometry;
using UnityEngine;

public static class InputGeometryExtensions
{
    /// <summary>
    /// Add ring as a boundary.
    /// </summary>
    public static void AddRing(this InputGeometry geometry, IEnumerable<Point> points, int mark = 0)
    {
        // New points are numbered from the current point count, so segment indices land after any
        // points already added.
        var start = geometry.Count;

        int n = 0;
        foreach (var p in points)
        {
            geometry.AddPoint(p.X, p.Y, p.Boundary, p.Attributes);
            n++;
        }

        for (int i = 0; i < n; i++)
        {
            // The modulo closes the ring: with n = 3 the segments are 0-1, 1-2 and 2-0, each
            // offset by start.
            geometry.AddSegment(start + i, start + (i + 1) % n, mark);
        }
    }

    /// <summary>
    /// Add ring as a boundary.
    /// </summary>
    public static void AddRing(this InputGeometry geometry, IEnumerable<Vector2> points, int mark = 0)
    {
        int start = geometry.Count;

        int n = 0;
        foreach (var p in points)
        {
            // Vector2 points carry no boundary marker or attributes.
            geometry.AddPoint(p.x, p.y);
            n++;
        }

        for (int i = 0; i < n; i++)
        {
            geometry.AddSegment(start + i, start + (i + 1) % n, mark);
        }
    }

    /// <summary>
    /// Add ring and make it a hole.
    /// </summary>
    public static void AddRingAsHole(this InputGeometry geometry, IEnumerable<Point> points, int mark = 0)
    {
        int start = geometry.Count;
        float x = 0, y = 0;

        int n = 0;
        foreach (var p in points)
        {
            x += p.X;
            y += p.Y;
            geometry.AddPoint(p.X, p.Y, p.Boundary, p.Attributes);
            n++;
        }

        for (int i = 0; i < n; i++)
        {
            geometry.AddSegment(start + i, start + (i + 1) % n, mark);
        }
        // The hole seed is the vertex average: the square (0,0), (2,0), (2,2), (0,2) gives (1,1).
        // An empty sequence gives 0/0, which is NaN.
        geometry.AddHole(x / n, y / n);
    }
}
