/*
 * Builds a flat triangulated Unity mesh from 2D collider shapes. Outline colliders become rings
 * and hole colliders become hole rings; optional points are inserted along edges and scattered
 * inside, and the TriangleNet triangulation becomes a mesh whose triangles share no vertices.
 * ProcessMeshCreation does every step in order and runs from Start unless
 * NotProccessMeshCreationOnStart is set. CheckBounds grows a bounding box from each ring point as
 * it is read, and that box then drives the interior grid, the gradient UVs and the colour
 * gradients. The mesh and renderer settings go onto this GameObject, and onMeshGenerated fires
 * last.
 */
using System;
using System.Collections.Generic;
using TriangleNet;
using TriangleNet.Data;
using TriangleNet.Geometry;
using UnityEngine;
using Random = UnityEngine.Random;

public class DelaunayDemo : MonoBehaviour {


    public Material material;
    /// <summary>
    /// When true the renderer gets the material asset itself, so changes made through it reach
    /// every user of that asset; otherwise each run assigns a fresh copy.
    /// </summary>
    public bool DoNotCreateNewMaterialInstance;

    private UnityEngine.Mesh mesh;



    /// <summary>
    /// Triangulation result from the latest run; its triangles are read back to build the Unity
    /// mesh.
    /// </summary>
    private TriangleNet.Mesh meshRepresentation;

    private InputGeometry geometry;

    /// <summary>
    /// PolygonCollider2D outlines honour IgnoreOutlineLocalPosition and edge subdivision, while
    /// EdgeCollider2D outlines always add their localPosition and keep their points as given.
    /// </summary>
    public PolygonCollider2D[] outlines;
    public EdgeCollider2D[] outlinesEdgeColliders;
    public PolygonCollider2D[] holes;
    public EdgeCollider2D[] holesEdgeColliders;

    public bool IgnoreOutlineLocalPosition;

    [Serializable]
    public class ColorPairWeighted {
        public Color color1 = Color.white;
        public Color color2 = Color.white;
        public int weight = 1;
    }


    /// <summary>
    /// Unity serializes enums as ints, so changing these explicit values would change what saved
    /// components select; DontColor leaves the mesh without vertex colours.
    /// </summary>
    public enum ColorizeMode { ColorEachTriangleRandomColorOfTwo = 0, ColorEachTriangleRandomColorOfTwoFromWeightedPairs = 2, DontColor = 1}
    public ColorPairWeighted[] colorPairsWeighted;

    public ColorizeMode colorizeMode = ColorizeMode.ColorEachTriangleRandomColorOfTwo;
    /// <summary>
    /// boxDistance is the grid step of the interior scatter; when it or circleDistance is 0, no
    /// interior points are added and no corner-only outline copies are kept.
    /// </summary>
    [Tooltip("Set one of them to 0 to disable additional inner points added")]
    public float boxDistance = 1f;
    /// <summary>
    /// Largest offset of an interior point from its grid-cell centre; it may exceed half a cell, so
    /// points can land in neighbouring cells.
    /// </summary>
    public float circleDistance = 0.7f;
    public bool UseHorizontalGradient;
    public Gradient HorizontalGradient;
    public bool UseVerticalGradient;
    public Gradient VerticalGradient;

    public bool setBarycentricUVs;
    public bool setUVsForGradient;


    /// <summary>
    /// Rebuilt on each run so the interior scatter can test candidate points against these rings.
    /// </summary>
    private UPolygon[] holePolygons = new UPolygon[0];
    private UPolygon[] outlinePolygons = new UPolygon[0];

    /// <summary>
    /// Outline corners without the subdivision points, filled only when AddAdditionalPoints is
    /// true; the interior scatter then tests against these instead of the denser rings.
    /// </summary>
    private UPolygon[] outlinePolygonsBasic;

    public Color meshColor = new Color(1f, 1f, 1f);
    public Color meshColor2 = new Color(0.8f, 0.8f, 0.8f);

    /// <summary>
    /// Set back to true at the start of each run so the first point read seeds all four limits.
    /// </summary>
    private bool bordersUndefined = true;
    private float minX;
    private float minY;
    private float maxX;
    private float maxY;

    [Header("Seed")]
    public string seed = "0";

    [Header("Test - Additional points in between current polygon points")]
    [Tooltip("If <= 0 means we do not use this feature. Min is 1 - because for whatever reason have problems with lower values(error or perpetum mobile)")]
    public float AdditionalPointsDistance;

    [Header("Sorting layer")]
    public string sortinLayerName = "";
    public int sortinLayerID = 0;

    public bool NotProccessMeshCreationOnStart;

    /// <summary>
    /// Invoked at the end of each ProcessMeshCreation run, after the renderer is configured.
    /// </summary>
    public Action onMeshGenerated;



    public void CheckBounds(Point point) {
        CheckBounds(point.coordinates);
    }

    /// <summary>
    /// Widens the running bounding box to include the point. Example: after a reset, (2,5) then
    /// (-1,7) leave minX -1, maxX 2, minY 5, maxY 7.
    /// </summary>
    public void CheckBounds(Vector2 point) {
        if (bordersUndefined) {
            minX = point.x;
            maxX = point.x;
            minY = point.y;
            maxY = point.y;
            bordersUndefined = false;
        }
        if (point.x < minX) {
            minX = point.x;
        }
        if (point.x > maxX) {
            maxX = point.x;
        }
        if (point.y < minY) {
            minY = point.y;
        }
        if (point.y > maxY) {
            maxY = point.y;
        }
    }

    void Start () {
        if(!NotProccessMeshCreationOnStart) {
            ProcessMeshCreation();
        }
    }



    public void ProcessMeshCreation() {
        // Seeds the edge jitter and the interior scatter; per-triangle colours later use
        // UnityEngine.Random and do not follow this seed.
        System.Random rand = new System.Random(seed.GetHashCode());
        //Create an input geometry
        geometry = new InputGeometry();

        bordersUndefined = true;

        //Add the outline rings
        outlinePolygons = new UPolygon[outlines.Length + outlinesEdgeColliders.Length];

        // True only when the interior scatter and edge subdivision are both on; only then are
        // corner-only copies of the outlines kept for the inside tests.
        bool AddAdditionalPoints = false;

        if (boxDistance != 0f && circleDistance != 0f) {
            if (AdditionalPointsDistance > 0f) {
                AddAdditionalPoints = true;
                outlinePolygonsBasic = new UPolygon[outlines.Length + outlinesEdgeColliders.Length];
            }
        }

        List<Vector2> basicPoints = null;

        for (int i = 0; i < outlines.Length; i++) {
            outlinePolygons[i] = new UPolygon();

            List<Vector2> pointsForRing = new List<Vector2>();
            if (AddAdditionalPoints) {
                outlinePolygonsBasic[i] = new UPolygon();
                // One list is reused for every ring; its contents are copied into an array before
                // the next ring clears it.
                if (basicPoints == null) {
                    basicPoints = new List<Vector2>();
                } else {
                    basicPoints.Clear();
                }
            }

            Vector2 pointBefore = new Vector2();

            for (int j = 0; j < outlines[i].points.Length; j++) {
                // The first edge runs from the ring's last point to its first, so the closing edge
                // is subdivided as well.
                if(j == 0) {
                    pointBefore = outlines[i].points[outlines[i].points.Length - 1];
                    if(!IgnoreOutlineLocalPosition) {
                        pointBefore += (Vector2)outlines[i].transform.localPosition;
                    }
                }
                Vector2 pointCurrent = outlines[i].points[j];
                if (!IgnoreOutlineLocalPosition) {
                    pointCurrent += (Vector2)outlines[i].transform.localPosition;
                }
                CheckBounds(pointCurrent);
                // Adds points along the edge at distances d, 2d and so on, strictly below the edge
                // length, each moved by less than 0.0005 per axis; Ray2D normalises its direction,
                // so GetPoint(t) lies t units along the edge. Example: length 2.5 and d 1 give
                // points at 1 and 2, then the corner itself.
                if (AdditionalPointsDistance > 0f) {
                    float magnitude = (pointBefore - pointCurrent).magnitude;
                    Ray2D ray = new Ray2D(pointBefore, (pointCurrent - pointBefore));
                    float t = AdditionalPointsDistance;
                    while(t < magnitude) {
                        Vector2 newPoint = ray.GetPoint(t);
                        newPoint += new Vector2(((float)rand.NextDouble() - 0.5f)/1000f, ((float)rand.NextDouble() - 0.5f)/1000f);
                        pointsForRing.Add(newPoint);
                        t += AdditionalPointsDistance;
                    }
                }
                pointsForRing.Add(pointCurrent);
                if (AddAdditionalPoints) {
                    basicPoints.Add(pointCurrent);
                }
                pointBefore = pointCurrent;
            }

            // The ring is copied into outlinePolygons so the interior scatter can test against it.
            outlinePolygons[i].points = new Vector2[pointsForRing.Count];
            for(int q = 0; q < pointsForRing.Count; q++) {
                outlinePolygons[i].points[q] = pointsForRing[q];
            }

            geometry.AddRing(pointsForRing);

            if(AddAdditionalPoints) {
                outlinePolygonsBasic[i].points = new Vector2[basicPoints.Count];
                for (int q = 0; q < basicPoints.Count; q++) {
                    outlinePolygonsBasic[i].points[q] = basicPoints[q];
                }
            }
        }


        //If there is any edge collider
        for (int i = 0; i < outlinesEdgeColliders.Length; i++) {
            // Edge-collider outlines sit after the polygon outlines in the same arrays, at offset
            // outlines.Length.
            outlinePolygons[i + outlines.Length] = new UPolygon();
            if (AddAdditionalPoints) {
                outlinePolygonsBasic[i + outlines.Length] = new UPolygon();
                outlinePolygonsBasic[i + outlines.Length].points = new Vector2[outlinesEdgeColliders[i].points.Length];
            }
            outlinePolygons[i + outlines.Length].points = new Vector2[outlinesEdgeColliders[i].points.Length];
            List<Point> pointsList = new List<Point>(outlinePolygons[i + outlines.Length].points.Length);
            for (int j = 0; j < outlinesEdgeColliders[i].points.Length; j++) {
                outlinePolygons[i + outlines.Length].points[j] = outlinesEdgeColliders[i].points[j] + (Vector2)outlinesEdgeColliders[i].transform.localPosition;
                if (AddAdditionalPoints) {
                    outlinePolygonsBasic[i + outlines.Length].points[j] = outlinesEdgeColliders[i].points[j] + (Vector2)outlinesEdgeColliders[i].transform.localPosition;
                }
                Point pointCurrent = new Point(outlinePolygons[i + outlines.Length].points[j]);
                CheckBounds(pointCurrent);
                pointsList.Add(pointCurrent);
            }
            geometry.AddRing(pointsList);
        }


        // Holes from PolygonCollider2D come first, then those from EdgeCollider2D at offset
        // holes.Length.
        holePolygons = new UPolygon[holes.Length + holesEdgeColliders.Length];
       
        //Add the hole rings
        for (int i = 0; i < holes.Length; i++) {
            holePolygons[i] = new UPolygon();

            List<Point> pointsForRing = new List<Point>();

            Vector2 pointBefore = new Vector2();

            for (int j = 0; j < holes[i].points.Length; j++) {
                if (j == 0) {
                    // Hole points always add the collider's localPosition; the subdivision matches
                    // the outline loop but works on Point objects.
                    pointBefore = holes[i].points[holes[i].points.Length - 1] + (Vector2)holes[i].transform.localPosition;
                }
                Point pointCurrent = new Point(holes[i].points[j] + (Vector2)holes[i].transform.localPosition);
                CheckBounds(pointCurrent);
                if (AdditionalPointsDistance > 0f) {
                    float magnitude = (pointBefore - pointCurrent.coordinates).magnitude;
                    Ray2D ray = new Ray2D(pointBefore, (pointCurrent.coordinates - pointBefore));
                    float t = AdditionalPointsDistance;
                    while (t < magnitude) {
                        Point newPoint = new Point(ray.GetPoint(t));
                        newPoint.coordinates += new Vector2(((float)rand.NextDouble() - 0.5f)/1000f, ((float)rand.NextDouble() - 0.5f)/1000f);
                        pointsForRing.Add(newPoint);
                        t += AdditionalPointsDistance;
                    }
                }
                pointsForRing.Add(pointCurrent);
                pointBefore = pointCurrent.coordinates;
            }

            holePolygons[i].points = new Vector2[pointsForRing.Count];
            for (int q = 0; q < pointsForRing.Count; q++) {
                holePolygons[i].points[q] = pointsForRing[q].coordinates;
            }

            geometry.AddRingAsHole(pointsForRing);
        }


        //If there is any edge collider
        for (int i = 0; i < holesEdgeColliders.Length; i++) {
            holePolygons[i + holes.Length] = new UPolygon();

            List<Point> pointsForRing = new List<Point>();

            Vector2 pointBefore = new Vector2();

            for (int j = 0; j < holesEdgeColliders[i].points.Length; j++) {
                if (j == 0) {
                    pointBefore = holesEdgeColliders[i].points[holesEdgeColliders[i].points.Length - 1] + (Vector2)holesEdgeColliders[i].transform.localPosition;
                }
                Point pointCurrent = new Point(holesEdgeColliders[i].points[j] + (Vector2)holesEdgeColliders[i].transform.localPosition);
                CheckBounds(pointCurrent);
                if (AdditionalPointsDistance > 0f) {
                    float magnitude = (pointBefore - pointCurrent.coordinates).magnitude;
                    Ray2D ray = new Ray2D(pointBefore, (pointCurrent.coordinates - pointBefore));
                    float t = AdditionalPointsDistance;
                    while (t < magnitude) {
                        Point newPoint = new Point(ray.GetPoint(t));
                        newPoint.coordinates += new Vector2(((float)rand.NextDouble() - 0.5f)/1000f, ((float)rand.NextDouble() - 0.5f)/1000f);
                        pointsForRing.Add(newPoint);
                        t += AdditionalPointsDistance;
                    }
                }
                pointsForRing.Add(pointCurrent);
                pointBefore = pointCurrent.coordinates;
            }

            holePolygons[i + holes.Length].points = new Vector2[pointsForRing.Count];
            for (int q = 0; q < pointsForRing.Count; q++) {
                holePolygons[i + holes.Length].points[q] = pointsForRing[q].coordinates;
            }

            geometry.AddRingAsHole(pointsForRing);
        }


        // Scatters one candidate per grid cell over the bounding box. Cell corners step by
        // boxDistance from minX and minY, and each point starts at the cell centre and moves by a
        // random angle and a radius drawn uniformly up to circleDistance. Example: box 1, circle
        // 0.7 and cell corner (0,0) give a point within 0.7 of (0.5,0.5).
        if (boxDistance != 0f && circleDistance != 0f) {

            UPolygon[] basicOrExtraPoints = outlinePolygons;
            if (AddAdditionalPoints) {
                basicOrExtraPoints = outlinePolygonsBasic;
            }

            for (float x = minX; x < maxX; x += boxDistance) {
                for(float y = minY; y < maxY; y += boxDistance) {
                    float randomAngle = (float)rand.NextDouble()* Mathf.PI * 2f;
                    float randomDistance = (float)rand.NextDouble() * circleDistance;
                    Vector2 point = new Vector2((Mathf.Cos(randomAngle) * randomDistance) + x + boxDistance*0.5f,( Mathf.Sin(randomAngle) * randomDistance) + y + boxDistance*0.5f);
                    bool inside = false;
                    // A candidate must fall inside some outline and then outside the hole polygons
                    // checked below before it is added as a free vertex.
                    for (int m = 0; m < basicOrExtraPoints.Length; m++) {
                        if(basicOrExtraPoints[m].PointInPolygon(point)) {
                            inside = true;
                            break;
                        }
                    }
                    bool insideHole = false;
                    if (inside) {
                        for (int j = 0; j < holes.Length; j++) {
                            if (holePolygons[j].PointInPolygon(point)) {
                                insideHole = true;
                                break;
                            }
                        }
                    }
                    if (inside && !insideHole) {
                        geometry.AddPoint(point.x, point.y);
                    }
                }
            }
        }

        // Frees the mesh built by the previous run before a new one replaces it.
        Destroy(mesh);
        mesh = new UnityEngine.Mesh();

        meshRepresentation = new TriangleNet.Mesh();


        meshRepresentation.Triangulate(geometry);


        
        int index = 0;
        // Each triangle gets three vertices of its own, so the vertex count is three times the
        // triangle count, and flat per-triangle colours and per-corner UVs become possible.
        List<Vector3> points = new List<Vector3>(meshRepresentation.triangles.Count*3);
        List<int> triangles = new List<int>(meshRepresentation.triangles.Count*3);
        Vector2[] uvs = null;
        if(setBarycentricUVs) {
            uvs = new Vector2[meshRepresentation.triangles.Count*3];
        }
        foreach (var tri in meshRepresentation.triangles) {
            Triangle triangle = tri.Value;
            Vertex v0 = triangle.GetVertex(0);
            Vertex v1 = triangle.GetVertex(1);
            Vertex v2 = triangle.GetVertex(2);

            Vector3 v0v = new Vector3((float)v0.x, (float)v0.y, 0f);
            Vector3 v1v = new Vector3((float)v1.x, (float)v1.y, 0f);
            Vector3 v2v = new Vector3((float)v2.x, (float)v2.y, 0f);

            points.Add(v0v);
            points.Add(v1v);
            points.Add(v2v);

            // Indices are added in the reverse of the GetVertex order, which flips the face
            // winding relative to the triangulation's vertex order.
            triangles.Add(index + 2);
            triangles.Add(index + 1);
            triangles.Add(index);

            if(setBarycentricUVs) {
                // Every triangle gets the same three corner UVs, whatever its position or size.
                uvs[index] = new Vector2(0f, 0f);
                uvs[index + 1] = new Vector2(0f, 1f);
                uvs[index + 2] = new Vector2(1f, 0f);
            }

            index += 3;
        }
        mesh.SetVertices(points);
        mesh.SetTriangles(triangles, 0);
        // Barycentric UVs take precedence when both UV flags are set.
        if (setBarycentricUVs) {
            mesh.uv = uvs;
        } else if(setUVsForGradient) {
            // Maps each vertex into 0 to 1 across the bounding box. Example: minX 0, maxX 10 and x
            // 4 give u 0.4.
            uvs = new Vector2[meshRepresentation.triangles.Count*3];
            for (int i = 0; i < uvs.Length; i++) {
                uvs[i] = new Vector2(
                    (points[i].x - minX)/(maxX - minX),
                    (points[i].y - minY)/(maxY - minY)
                    );
            }
            mesh.uv = uvs;
        }

        
        Color[] vColors = null;
        if (colorizeMode == ColorizeMode.ColorEachTriangleRandomColorOfTwo) {
            vColors = new Color[triangles.Count];
            // vColors has one entry per vertex, because triangles.Count equals points.Count here;
            // each step gives one triangle's three vertices a single random mix of meshColor and
            // meshColor2.
            for (int i = 0; i < triangles.Count - 2; i += 3) {
                Color color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
                vColors[i] = color;
                vColors[i + 1] = color;
                vColors[i + 2] = color;
            }
        } else if(colorizeMode == ColorizeMode.ColorEachTriangleRandomColorOfTwoFromWeightedPairs) {
            // With no pairs vColors stays null and the mesh is left uncoloured, as with DontColor.
            if (colorPairsWeighted == null || colorPairsWeighted.Length == 0) {
                Debug.Log("colorPairsWeighted not constructed properly");
            } else {
                // Keys are pair indices weighted by each pair's weight, and NextWithReplacement
                // picks an index in proportion to its weight. Example: weights 1 and 3 pick the
                // second pair about three times in four.
                var weightedRandomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
                for (int i = 0; i < colorPairsWeighted.Length; i++) {
                    weightedRandomizer[i] = colorPairsWeighted[i].weight;
                }
                vColors = new Color[triangles.Count];
                for (int i = 0; i < triangles.Count - 2; i += 3) {
                    var pair = colorPairsWeighted[weightedRandomizer.NextWithReplacement()];
                    Color color = Color.Lerp(pair.color1, pair.color2, Random.Range(0f, 1f));
                    vColors[i] = color;
                    vColors[i + 1] = color;
                    vColors[i + 2] = color;
                }
            }
        }

        
        

        // Gradients only tint colours that already exist, so they have no effect in DontColor mode
        // or when no weighted pairs are set.
        if (vColors != null) {
            if (UseHorizontalGradient) {
                for (int i = 0; i < points.Count; i++) {
                    // 1 - (maxX - x)/(maxX - minX) equals (x - minX)/(maxX - minX); with minX 0,
                    // maxX 10 and x 2.5 the gradient is sampled at 0.25. The factor is applied per
                    // vertex, so one triangle can shade across its corners.
                    vColors[i] *= HorizontalGradient.Evaluate(1.0f - (maxX - points[i].x)/(maxX - minX));
                }
            }
            if (UseVerticalGradient) {
                for (int i = 0; i < points.Count; i++) {
                    vColors[i] *= VerticalGradient.Evaluate(1.0f - (maxY - points[i].y)/(maxY - minY));
                }
            }
            mesh.colors = vColors;
        }
         // Both MeshFilter and MeshRenderer are read from this GameObject.
         GetComponent<MeshFilter>().mesh = mesh;

        MeshRenderer mr = GetComponent<MeshRenderer>();

        mr.sortingLayerName = sortinLayerName;
        mr.sortingOrder = sortinLayerID;

        if(material != null) {
            if(DoNotCreateNewMaterialInstance) {
                mr.material = material;
            } else {
                // Each run creates a new copy, so changes made through mr.material stay with this
                // renderer.
                mr.material = new Material(material);
            }
        }
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.receiveShadows = false;
        mr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;


        if(onMeshGenerated != null) {
            onMeshGenerated();
        }
    }
}
