// Working replacement of TriangleNet's members used by the game (constrained Delaunay triangulation via NetTopologySuite).
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using TriangleNet.Data;
using Triangle = TriangleNet.Data.Triangle;
using TriangleNet.Geometry;

namespace TriangleNet
{
    public class Mesh
    {
        public Dictionary<int, Triangle> triangles = new Dictionary<int, Triangle>();

        public void Triangulate(InputGeometry input)
        {
            triangles.Clear();
            var gf = new GeometryFactory();
            var coords = input.points.Select(p => new Coordinate(p.X, p.Y)).ToArray();
            var vertices = new Dictionary<(double, double), Vertex>();
            foreach (var c in coords) Find(vertices, c);
            if (coords.Length < 3) return;

            // Rings are traced along the segments; the innermost ring holding a hole point is a hole.
            var next = new Dictionary<int, int>();
            foreach (var (a, b) in input.segments) next[a] = b;
            var seen = new HashSet<int>();
            var rings = new List<Coordinate[]>();
            foreach (var (start, _) in input.segments)
            {
                var ring = new List<Coordinate>();
                int i = start;
                while (seen.Add(i) && next.TryGetValue(i, out int j)) { ring.Add(coords[i]); i = j; }
                if (i != start || ring.Count < 3) continue;
                ring.Add(coords[start]);
                rings.Add(ring.ToArray());
            }
            var holes = input.holes.Select(h => rings.Where(r => PointLocation.IsInRing(new Coordinate(h.x, h.y), r))
                .OrderBy(r => Area.OfRing(r)).FirstOrDefault()).Where(r => r != null).ToList();
            var outlines = rings.Except(holes).ToList();

            // The conforming builder may split constraint segments with added points, which Find
            // then turns into extra vertices; TriangleNet's default constrained triangulation
            // keeps segments whole and adds no points.
            var builder = new ConformingDelaunayTriangulationBuilder { Tolerance = 1e-6 };
            builder.SetSites(gf.CreateMultiPointFromCoords(coords));
            var lines = input.segments.Where(s => !coords[s.Item1].Equals2D(coords[s.Item2]))
                .Select(s => gf.CreateLineString(new[] { coords[s.Item1], coords[s.Item2] })).ToArray();
            if (lines.Length > 0) builder.Constraints = gf.CreateMultiLineString(lines);

            foreach (var g in builder.GetTriangles(gf).Geometries)
            {
                var c = g.Coordinates;
                var m = new Coordinate((c[0].X + c[1].X + c[2].X) / 3, (c[0].Y + c[1].Y + c[2].Y) / 3);
                if (outlines.Count > 0 && !outlines.Any(r => PointLocation.IsInRing(m, r))) continue;
                if (holes.Any(r => PointLocation.IsInRing(m, r))) continue;
                if (NetTopologySuite.Algorithm.Orientation.Index(c[0], c[1], c[2]) == OrientationIndex.Clockwise) (c[1], c[2]) = (c[2], c[1]);
                triangles[triangles.Count] = new Triangle { vertices = c.Take(3).Select(v => Find(vertices, v)).ToArray() };
            }
        }

        static Vertex Find(Dictionary<(double, double), Vertex> vertices, Coordinate c)
        {
            if (!vertices.TryGetValue((c.X, c.Y), out var v)) vertices[(c.X, c.Y)] = v = new Vertex(c.X, c.Y);
            return v;
        }
    }
}
