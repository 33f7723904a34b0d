/*
 * Builds vertex lists for a PolygonCollider2D from inspector parameters for several shapes:
 * rectangle, circle, circle sector, two trapezoids, two L shapes, a framed rectangle, a triangle
 * and a ring maze. Each GenerateX method fills the points buffer in the collider's local space and
 * then calls Generate, which writes the buffer to the collider. SetPointsFromPolygon goes the
 * other way and reads the collider into the buffer. With GenerateOnStart set, Start applies
 * whatever is stored in points.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolygonGeneratorScript : MonoBehaviour
{
    private PolygonCollider2D pol;
    /// <summary>
    /// Fetches the collider on first use and caches it, so generating works whether or not Start
    /// has run.
    /// </summary>
    private PolygonCollider2D Polygon
    {
        get
        {
            if (pol == null)
            {
                pol = GetComponent<PolygonCollider2D>();
            }
            return pol;
        }
    }

    [Header("Rectangle options")]
    public float RectWidth = 1;
    public float RectHeight = 1;

    [Header("Circle options")]
    public float CircleRadius = 1;
    public int CirclePoints = 10;

    [Header("Circle sector options")]
    public float CircleSectorRadius = 1;
    public float CircleSectorAngle = 90;
    public int CircleSectorPoints = 10;

    [Header("TrapezoidA options")]
    public float TrapezoidABaseHigh = 1;
    public float TrapezoidABaseLow = 2;
    public float TrapezoidAHeight = 1;

    [Header("TrapezoidB options")]
    public float TrapezoidBBaseLow = 2;
    public float TrapezoidBHeight = 1;
    public float TrapezoidBLeftAngle = 60;
    public float TrapezoidBRightAngle = 60;

    [Header("TopLeftAngleA options")]
    public float TopLeftAngleATopLength = 2;
    public float TopLeftAngleATopDepth = 1;
    public float TopLeftAngleALeftLength = 2;
    public float TopLeftAngleALeftDepth = 1;

    [Header("TopLeftAngleB options")]
    public float TopLeftAngleBTopLength = 2;
    public float TopLeftAngleBTopDepth = 1;
    public float TopLeftAngleBLeftLength = 2;
    public float TopLeftAngleBLeftDepth = 1;

    [Header("RectanglePerimeterA options")]
    public float RectanglePerimeterAWidth = 2;
    public float RectanglePerimeterAHeight = 2;
    public float RectanglePerimeterAInnerWidth = 1;
    public float RectanglePerimeterAInnerHeight = 1;

    [Header("TriangleA options")]
    public float TriangleABase = 1;
    public float TriangleAHeight = 1;

    [Header("CircleMazeA options")]
    public CircleMazeAData CircleMazeA;

    [System.Serializable]
    public class CircleMazeAData
    {
        [System.Serializable]
        public class Ring
        {
            public float Radius = 5;
            public float Angle = 330;
            public int Points = 12;
            public float additionalAngle = 5;
        }
        public Ring[] rings;
        public float initialAngle;
        public float ringWidth = 0.1f;
    }

    /// <summary>
    /// Shared vertex buffer: every GenerateX overwrites it, and Generate pushes it to the collider.
    /// </summary>
    public Vector2[] points;
    public bool GenerateOnStart;
    /// <summary>
    /// Rotation in degrees of the sector's first rim point away from +y.
    /// </summary>
    public float CircleSectorInitialAngle;

    void Start()
    {
        if (GenerateOnStart)
        {
            Generate();
        }
    }

    /// <summary>
    /// Centered on the origin and running clockwise from the top-left; width 2 and height 1 give
    /// (-1,0.5), (1,0.5), (1,-0.5), (-1,-0.5).
    /// </summary>
    public void GenerateRectangle()
    {
        points = new Vector2[4];
        points[0] = new Vector2(-RectWidth / 2.0f, RectHeight / 2.0f);
        points[1] = new Vector2(RectWidth / 2.0f, RectHeight / 2.0f);
        points[2] = new Vector2(RectWidth / 2.0f,  -RectHeight / 2.0f);
        points[3] = new Vector2(-RectWidth / 2.0f, -RectHeight / 2.0f);

        Generate();
    }

    /// <summary>
    /// Starts at (0,R) and rotates each previous point by 360/n degrees about z, turning
    /// counter-clockwise; n = 4 and R = 1 give (0,1), (-1,0), (0,-1), (1,0). Assigning a Vector3
    /// drops z, and CirclePoints must be at least one.
    /// </summary>
    public void GenerateCircle()
    {
        points = new Vector2[CirclePoints];
        float angle = 360.0f / CirclePoints;
        Quaternion quaternion = Quaternion.Euler(0.0f, 0.0f, angle);
        points[0] = new Vector3(0.0f, CircleRadius, 0.0f);
        for (int i = 1; i < CirclePoints; ++i)
        {
            points[i] = quaternion * points[i - 1];
        }

        Generate();
    }

    /// <summary>
    /// The center comes first, then CircleSectorPoints-1 rim points covering the angle, so the step
    /// is angle/(points-2); 90 degrees with 5 points gives a 30 degree step and rim points at 0,
    /// 30, 60 and 90 degrees past the initial angle. At least 3 points are needed, because 2 makes
    /// the divisor zero.
    /// </summary>
    public void GenerateCircleSector()
    {
        points = new Vector2[CircleSectorPoints];
        points[0] = Vector2.zero;
        float angle = CircleSectorAngle / (CircleSectorPoints - 2);
        Quaternion quaternion = Quaternion.Euler(0.0f, 0.0f, CircleSectorInitialAngle);
        points[1] = quaternion * new Vector3(0.0f, CircleSectorRadius, 0.0f);
        quaternion = Quaternion.Euler(0.0f, 0.0f, angle);

        for (int i = 2; i < CircleSectorPoints; ++i)
        {
            points[i] = quaternion * points[i - 1];
        }

        Generate();
    }

    /// <summary>
    /// Top edge BaseHigh wide and bottom edge BaseLow wide, both centered, with the height split
    /// evenly about the origin.
    /// </summary>
    public void GenerateTrapezoidA()
    {
        points = new Vector2[4];
        points[0] = new Vector2(-TrapezoidABaseHigh / 2.0f, TrapezoidAHeight / 2.0f);
        points[1] = new Vector2(TrapezoidABaseHigh / 2.0f, TrapezoidAHeight / 2.0f);
        points[2] = new Vector2(TrapezoidABaseLow / 2.0f, -TrapezoidAHeight / 2.0f);
        points[3] = new Vector2(-TrapezoidABaseLow / 2.0f, -TrapezoidAHeight / 2.0f);

        Generate();
    }

    /// <summary>
    /// The top corners sit height/tan(angle) in from the bottom corners, so each angle is an
    /// interior base angle in degrees. Base 2, height 1 and 45 degrees give an inset of 1, and the
    /// top edge shrinks to a point at x = 0; 90 degrees gives a rectangle.
    /// </summary>
    public void GenerateTrapezoidB()
    {
        points = new Vector2[4];
        points[0] = new Vector2(-TrapezoidBBaseLow / 2.0f + TrapezoidBHeight / Mathf.Tan(TrapezoidBLeftAngle * Mathf.Deg2Rad), TrapezoidBHeight / 2.0f);
        points[1] = new Vector2(TrapezoidBBaseLow / 2.0f - TrapezoidBHeight / Mathf.Tan(TrapezoidBRightAngle * Mathf.Deg2Rad), TrapezoidBHeight / 2.0f);
        points[2] = new Vector2(TrapezoidBBaseLow / 2.0f, -TrapezoidBHeight / 2.0f);
        points[3] = new Vector2(-TrapezoidBBaseLow / 2.0f, -TrapezoidBHeight / 2.0f);

        Generate();
    }

    /// <summary>
    /// L shape covering x from -TopLength to 0 and y from 0 to LeftLength. Its horizontal arm along
    /// the top is TopDepth thick and its vertical arm on the left is LeftDepth thick.
    /// </summary>
    public void GenerateTopLeftAngleA()
    {
        points = new Vector2[6];
        points[0] = new Vector2(-TopLeftAngleATopLength, TopLeftAngleALeftLength);
        points[1] = new Vector2(0, TopLeftAngleALeftLength);
        points[2] = new Vector2(0, TopLeftAngleALeftLength - TopLeftAngleATopDepth);
        points[3] = new Vector2(-TopLeftAngleATopLength + TopLeftAngleALeftDepth, TopLeftAngleALeftLength - TopLeftAngleATopDepth);
        points[4] = new Vector2(-TopLeftAngleATopLength + TopLeftAngleALeftDepth, 0);
        points[5] = new Vector2(-TopLeftAngleATopLength, 0);
        Generate();
    }

    /// <summary>
    /// The same L shape with its outer corner at the origin, extending right along x and down along
    /// -y.
    /// </summary>
    public void GenerateTopLeftAngleB()
    {
        points = new Vector2[6];
        points[0] = new Vector2(0, 0);
        points[1] = new Vector2(TopLeftAngleBTopLength, 0);
        points[2] = new Vector2(TopLeftAngleBTopLength, -TopLeftAngleBTopDepth);
        points[3] = new Vector2(TopLeftAngleBLeftDepth, -TopLeftAngleBTopDepth);
        points[4] = new Vector2(TopLeftAngleBLeftDepth, -TopLeftAngleBLeftLength);
        points[5] = new Vector2(0, -TopLeftAngleBLeftLength);
        Generate();
    }

    /// <summary>
    /// One path traces the outer rectangle and then the inner hole in the opposite direction. The
    /// edges 5 to 6 and 9 to 0 both run down the left side of the hole from the top edge, and the
    /// 0.001 shift keeps them a hairline apart.
    /// </summary>
    public void GenerateRectanglePerimeterA()
    {
        points = new Vector2[10];
        points[0] = new Vector2(-RectanglePerimeterAInnerWidth / 2 + 0.001f, RectanglePerimeterAHeight / 2);
        points[1] = new Vector2(RectanglePerimeterAWidth / 2, RectanglePerimeterAHeight / 2);
        points[2] = new Vector2(RectanglePerimeterAWidth / 2, -RectanglePerimeterAHeight / 2);
        points[3] = new Vector2(-RectanglePerimeterAWidth / 2, -RectanglePerimeterAHeight / 2);
        points[4] = new Vector2(-RectanglePerimeterAWidth / 2, RectanglePerimeterAHeight / 2);
        points[5] = new Vector2(-RectanglePerimeterAInnerWidth / 2, RectanglePerimeterAHeight / 2);
        points[6] = new Vector2(-RectanglePerimeterAInnerWidth / 2, -RectanglePerimeterAInnerHeight / 2);
        points[7] = new Vector2(RectanglePerimeterAInnerWidth / 2, -RectanglePerimeterAInnerHeight / 2);
        points[8] = new Vector2(RectanglePerimeterAInnerWidth / 2, RectanglePerimeterAInnerHeight / 2);
        points[9] = new Vector2(-RectanglePerimeterAInnerWidth / 2 + 0.001f, RectanglePerimeterAInnerHeight / 2);
        Generate();
    }

    /// <summary>
    /// Apex at the top center and base along the bottom, with the height split evenly about the
    /// origin.
    /// </summary>
    public void GenerateTriangleA()
    {
        points = new Vector2[3];
        points[0] = new Vector2(0, TriangleAHeight / 2);
        points[1] = new Vector2(TriangleABase / 2, -TriangleAHeight / 2);
        points[2] = new Vector2(-TriangleABase / 2, -TriangleAHeight / 2);
        Generate();
    }

    /// <summary>
    /// Builds a thin wall that spirals through the rings as a single closed path. The first pass
    /// takes the rings in order along each ring's radius, turning counter-clockwise; each arc has
    /// Points vertices and steps Angle/(Points-1), so 330 degrees with 12 points gives 30 degree
    /// steps. currentAngle carries over, so each ring starts where the previous one ended. The
    /// second pass comes back in reverse order, ringWidth inside each radius and turning clockwise,
    /// so the wall has thickness. Each ring needs at least 2 points.
    /// </summary>
    public void GenerateCircleMazeA()
    {
        List<Vector2> tempPoints = new List<Vector2>();

        float currentAngle = CircleMazeA.initialAngle;
        for (int i = 0; i < CircleMazeA.rings.Length; ++i)
        {
            var ring = CircleMazeA.rings[i];
            float angle = ring.Angle / (ring.Points - 1);
            Quaternion quaternion = Quaternion.Euler(0.0f, 0.0f, angle);
            Vector3 v = new Vector3(0.0f, ring.Radius, 0.0f);
            Quaternion initialQuaternion = Quaternion.Euler(0.0f, 0.0f, currentAngle);
            v = initialQuaternion * v;
            tempPoints.Add(v);

            for (int j = 1; j < ring.Points; ++j)
            {
                Vector3 t = quaternion * v;
                tempPoints.Add(t);
                v = t;
                currentAngle += angle;
                // Wrapping only keeps the number small; a rotation of 370 degrees equals one of
                // 10.
                if (currentAngle >= 360)
                {
                    currentAngle -= 360;
                }
            }
        }

        for (int i = CircleMazeA.rings.Length-1; i >= 0; --i)
        {
            var ring = CircleMazeA.rings[i];
            float additionalAngle = ring.additionalAngle;
            if (i != CircleMazeA.rings.Length - 1)
            {
                // Subtracting the outer ring's overshoot cancels the extra angle carried in from
                // it, so by induction each ring's inner arc ends additionalAngle degrees clockwise
                // of where its outer arc began.
                additionalAngle -= CircleMazeA.rings[i + 1].additionalAngle;
            }
            float angle = -1.0f * (ring.Angle + additionalAngle) / (ring.Points - 1);
            Quaternion quaternion = Quaternion.Euler(0.0f, 0.0f, angle);
            Vector3 v = new Vector3(0.0f, ring.Radius - CircleMazeA.ringWidth, 0.0f);
            Quaternion initialQuaternion = Quaternion.Euler(0.0f, 0.0f, currentAngle);
            v = initialQuaternion * v;
            tempPoints.Add(v);

            for (int j = 1; j < ring.Points; ++j)
            {
                Vector3 t = quaternion * v;
                tempPoints.Add(t);
                v = t;
                currentAngle += angle;
                if (currentAngle < 0.0f)
                {
                    currentAngle += 360;
                }
            }
        }

        points = tempPoints.ToArray();

        Generate();
    }

    /// <summary>
    /// Loads the collider's current vertices into the buffer so they can be edited and written back
    /// with Generate.
    /// </summary>
    public void SetPointsFromPolygon()
    {
        points = Polygon.points;
    }

    /// <summary>
    /// Replaces the collider's path with the buffer's contents.
    /// </summary>
    public void Generate()
    {
        Polygon.points = points;
    }
}
