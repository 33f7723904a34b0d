// Working replacement of the TriangleNet demo's UPolygon used by the game (even-odd point test).
using UnityEngine;

public class UPolygon
{
    public Vector2[] points;

    public bool PointInPolygon(Vector2 p)
    {
        bool inside = false;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            if ((points[i].y > p.y) != (points[j].y > p.y) &&
                p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
                inside = !inside;
        return inside;
    }
}
