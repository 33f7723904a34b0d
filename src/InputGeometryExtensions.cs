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
        float y = 0, below = float.MinValue, above = float.MaxValue;
        Point last = null;

        int n = 0;
        foreach (var p in points)
        {
            y += p.Y;
            geometry.AddPoint(p.X, p.Y, p.Boundary, p.Attributes);
            last = p;
            n++;
        }

        for (int i = 0; i < n; i++)
        {
            geometry.AddSegment(start + i, start + (i + 1) % n, mark);
        }
        // The hole seed is halfway between the two leftmost crossings of the ring with a level line,
        // so it is inside even a C- or U-shaped ring, where the vertex average can fall in the gap.
        // The line runs midway between the vertex heights next to the vertex average, so it meets
        // no vertex: the square (0,0), (2,0), (2,2), (0,2) gives (1,1). A ring that no such line
        // crosses twice (empty or flat) gets a NaN seed.
        y /= n;
        foreach (var p in points)
        {
            if (p.Y <= y && p.Y > below) below = p.Y;
            if (p.Y > y && p.Y < above) above = p.Y;
        }
        y = (below + above) / 2;
        var crossings = new List<float>();
        foreach (var p in points)
        {
            if ((p.Y > y) != (last.Y > y)) crossings.Add(last.X + (y - last.Y) * (p.X - last.X) / (p.Y - last.Y));
            last = p;
        }
        crossings.Sort();
        geometry.AddHole(crossings.Count > 1 ? (crossings[0] + crossings[1]) / 2 : float.NaN, y);
    }
}
