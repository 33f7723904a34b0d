// Working replacement of TriangleNet's members used by the game (mesh triangles and vertices).
namespace TriangleNet.Data
{
    public class Vertex
    {
        public double x, y;
        internal Vertex(double x, double y) { this.x = x; this.y = y; }
    }

    public class Triangle
    {
        internal Vertex[] vertices;
        public Vertex GetVertex(int index) => vertices[index];
    }
}
