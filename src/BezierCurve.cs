/*
 * Evaluates quadratic and cubic Bezier curves and their first derivatives. BezierCurve keeps four
 * control points in local space and uses a Transform to turn points and velocities into world
 * space.
 */
using UnityEngine;

public static class Bezier
{
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        // Bernstein weights; for example, t = 0.5 gives 0.25*p0 + 0.5*p1 + 0.25*p2.
        return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * p1 + t * t * p2;
    }

    /// <summary>
    /// Unlike the other overloads, t is not clamped here, so a t outside 0..1 extends the
    /// derivative linearly.
    /// </summary>
    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        return
            oneMinusT * oneMinusT * oneMinusT * p0 +
            3f * oneMinusT * oneMinusT * t * p1 +
            3f * oneMinusT * t * t * p2 +
            t * t * t * p3;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        return
            3f * oneMinusT * oneMinusT * (p1 - p0) +
            6f * oneMinusT * t * (p2 - p1) +
            3f * t * t * (p3 - p2);
    }
}

public class BezierCurve
{
    /// <summary>
    /// Four points are required, because every method indexes 0 to 3; the array stays null until
    /// Reset runs or it is assigned.
    /// </summary>
    public Vector3[] points;

    public Vector3 GetPoint(Transform transform, float t)
    {
        return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity(Transform transform, float t)
    {
        // The derivative is a direction, so transforming it as a point adds the transform's
        // position, which is then subtracted; rotation and scale are still applied.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection(Transform transform, float t)
    {
        return GetVelocity(transform, t).normalized;
    }

    /// <summary>
    /// Places the four control points on the local x axis at 1, 2, 3 and 4.
    /// </summary>
    public void Reset()
    {
        points = new Vector3[] {
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
    }
}
