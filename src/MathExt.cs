using UnityEngine;

/// <summary>
/// Segment test first rejects on x and y extents, then checks both parameters against d without
/// dividing.
/// </summary>
public static class MathExt
{
	/// <summary>
	/// Determines whether two line segments are intersect.
	/// </summary>
	/// <returns><c>true</c>, if intersection was found, <c>false</c> otherwise.</returns>
	/// <param name="p1">Start point line segment 1.</param>
	/// <param name="p2">End point line segment 1.</param>
	/// <param name="p3">Start point line segment 2.</param>
	/// <param name="p4">End point line segment 2.</param>
	/// <param name="intersection">Reference to Vector2 to store point there.</param>
	public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection) 
	{
		float deltaX1 = p2.x - p1.x;
		// deltaX2 and deltaY2 run from p4 to p3, the reverse of segment 1, which sets the signs in
		// d, ua and ub.
		float deltaX2 = p3.x - p4.x;

		float minX1;
		float maxX1;
		if(deltaX1 < 0)
		{
			minX1 = p2.x;
			maxX1 = p1.x;
		}
		else
		{
			maxX1 = p2.x;
			minX1 = p1.x;
		}
		if(deltaX2 > 0)
		{
			if(maxX1 < p4.x || p3.x < minX1)
				return false;
		}
		else
		{
			if(maxX1 < p3.x || p4.x < minX1)
				return false;
		}

		float deltaY1 = p2.y - p1.y;
		float deltaY2 = p3.y - p4.y;

		float minY1;
		float maxY1;
		if(deltaY1 < 0)
		{
			minY1 = p2.y;
			maxY1 = p1.y;
		}
		else
		{
			maxY1 = p2.y;
			minY1 = p1.y;
		}
		if(deltaY2 > 0)
		{
			if(maxY1 < p4.y || p3.y < minY1)
				return false;
		}
		else
		{
			if(maxY1 < p3.y || p4.y < minY1)
				return false;
		}

		float deltaX3 = p1.x - p3.x;
		float deltaY3 = p1.y - p3.y;

		float d = deltaY1 * deltaX2 - deltaX1 * deltaY2;
		float ua = deltaY2 * deltaX3 - deltaX2 * deltaY3;


		// ua/d and ub/d must lie in 0..1; comparing against d with its sign avoids dividing before
		// d is known to be non-zero.
		if (d > 0)
		{
			if (ua < 0 || ua > d)
				return false;
		}
		else
		{
			if (ua > 0 || ua < d)
				return false;
		}

		float ub = deltaX1 * deltaY3 - deltaY1 * deltaX3;
		if (d > 0)
		{
			if (ub < 0 || ub > d)
				return false;
		}
		else
		{
			if (ub > 0 || ub < d)
				return false;
		}

		// Parallel or collinear segments (d zero) report no intersection, even when they overlap.
		if (d == 0)
			return false;

		// Point is p1 plus ua/d of segment 1, e.g. ua/d 0.5 gives the midpoint of p1 and p2.
		float t = ua * deltaX1; 
		intersection.x = p1.x + t / d; 
		t = ua * deltaY1; 
		intersection.y = p1.y + t / d; 

		return true;
	}
}
