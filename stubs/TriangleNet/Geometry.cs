// Working replacement of TriangleNet's members used by the game (input geometry and points).
using System.Collections.Generic;
using UnityEngine;

namespace TriangleNet.Geometry
{
    public class Point
    {
        public Vector2 coordinates;
        public int Boundary;
        public double[] Attributes;
        public Point(Vector2 coordinates) { this.coordinates = coordinates; }
        public float X => coordinates.x;
        public float Y => coordinates.y;
    }

    public class InputGeometry
    {
        internal List<Point> points = new List<Point>();
        internal List<(int, int)> segments = new List<(int, int)>();
        internal List<Vector2> holes = new List<Vector2>();
        public int Count => points.Count;
        public void AddPoint(float x, float y, int boundary = 0, double[] attributes = null) =>
            points.Add(new Point(new Vector2(x, y)) { Boundary = boundary, Attributes = attributes });
        /// <summary>
        /// The boundary marker is dropped here; TriangleNet keeps it on the segment.
        /// </summary>
        public void AddSegment(int p0, int p1, int boundary = 0) => segments.Add((p0, p1));
        public void AddHole(float x, float y) => holes.Add(new Vector2(x, y));
    }
}
