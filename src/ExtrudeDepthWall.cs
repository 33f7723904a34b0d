/*
 * Builds a wall mesh by extruding the outlines of one or more PolygonCollider2D shapes along +z,
 * one quad per outline edge, and assigns it to this object's MeshFilter and MeshRenderer. Each
 * quad's color blends from bottomColor to topColor by the world direction its edge faces: edges
 * facing up get topColor and edges facing down get bottomColor. CreateWallMesh runs from Start
 * when enabled, or can be called later, and rebuilds the whole mesh from outlinesInfos each time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtrudeDepthWall : MonoBehaviour
{
    [System.Serializable]
    public class PolygonExtrudeInfo
    {
        public PolygonCollider2D polygon;
        /// <summary>
        /// Swaps the winding of each quad's two triangles, which turns the side of the wall that is
        /// shown.
        /// </summary>
        public bool inverseTriangles;
    }

    public PolygonExtrudeInfo[] outlinesInfos;
    public Material material;
    public bool DoNotCreateNewMaterialInstance;
    public float WallDepth = 5.0f;
    public bool generateMeshOnStart;
    public Color topColor = Color.white;
    public Color bottomColor = Color.gray;

    [Header("Sorting layer")]
    public string sortinLayerName;
    /// <summary>
    /// Applied as the renderer's sortingOrder, not as a sorting layer ID.
    /// </summary>
    public int sortinLayerID;

    // Use this for initialization
    void Start()
    {
       if (generateMeshOnStart && outlinesInfos != null && outlinesInfos.Length > 0)
            CreateWallMesh();
    }

    public void CreateWallMesh()
    {
        List<Vector3> verticesList = new List<Vector3>();
        List<int> trianglesList = new List<int>();
        List<Vector2> uvsList = new List<Vector2>();
        List<Color> colorsList = new List<Color>();

        Mesh mesh = new Mesh();

        foreach (PolygonExtrudeInfo infoObj in outlinesInfos)
        {
            PolygonCollider2D poly2D = infoObj.polygon;

            // Point i pairs with i+1 and the last point wraps to 0, so a polygon with n points
            // gives n quads, including the closing edge.
            for (int i = 0; i < poly2D.points.Length; i++)
            {
                // Base index of this quad's four vertices, since every earlier edge of every
                // polygon added four.
                int triangleIndex = verticesList.Count;

                Vector2 thisPoint = poly2D.points[i];
                int nextIndex = i+1;
                if (nextIndex == poly2D.points.Length)
                    nextIndex = 0;
                Vector2 nextPoint = poly2D.points[nextIndex];

                // Collider points are used as mesh coordinates unchanged, in the collider's local
                // space.
                verticesList.Add(thisPoint);
                verticesList.Add(nextPoint);
                // Vector3.back is (0,0,-1), so subtracting it times WallDepth puts the far pair at
                // z = +WallDepth.
                verticesList.Add((Vector3)thisPoint - Vector3.back * WallDepth);
                verticesList.Add((Vector3)nextPoint - Vector3.back * WallDepth);

                uvsList.Add(new Vector2(0.0f, 0.0f));
                uvsList.Add(new Vector2(1.0f, 0.0f));
                uvsList.Add(new Vector2(0.0f, 1.0f));
                uvsList.Add(new Vector2(1.0f, 1.0f));

                if (!infoObj.inverseTriangles)
                {
                    // Vertex order is near-this 0, near-next 1, far-this 2, far-next 3; triangles
                    // 0-2-3 and 3-1-0 cover the quad.
                    trianglesList.Add(triangleIndex);
                    trianglesList.Add(triangleIndex + 2);
                    trianglesList.Add(triangleIndex + 3);

                    trianglesList.Add(triangleIndex + 3);
                    trianglesList.Add(triangleIndex + 1);
                    trianglesList.Add(triangleIndex);
                }
                else
                {
                    trianglesList.Add(triangleIndex + 3);
                    trianglesList.Add(triangleIndex + 2);
                    trianglesList.Add(triangleIndex);

                    trianglesList.Add(triangleIndex);
                    trianglesList.Add(triangleIndex + 1);
                    trianglesList.Add(triangleIndex + 3);
                }

                Vector2 convertedThisPoint = poly2D.transform.TransformPoint(thisPoint);
                Vector2 convertedNextPoint = poly2D.transform.TransformPoint(nextPoint);
                // The cross product of (0,0,1) and (dx,dy,1) reduces to (-dy,dx,0), the world edge
                // direction turned 90 degrees counterclockwise.
                Vector3 normalVector = Vector3.Cross((Vector3)convertedThisPoint - Vector3.back - (Vector3)convertedThisPoint
                    , (Vector3)convertedNextPoint - Vector3.back - (Vector3)convertedThisPoint);
                Vector2 normalVector2 = new Vector2(normalVector.x, normalVector.y);
                // Angle from straight down, scaled to 0..1: an edge running (-1,0) has normal
                // (0,-1) and gives 0, pure bottomColor; an edge running (1,0) has normal (0,1) and
                // gives 1, pure topColor.
                float angle = Vector2.Angle(new Vector2(0.0f, -1.0f), normalVector2) / 180.0f;

                Color thisColor = Color.Lerp(bottomColor, topColor, angle);
                colorsList.Add(thisColor);
                colorsList.Add(thisColor);
                colorsList.Add(thisColor);
                colorsList.Add(thisColor);
            }
        }

        mesh.SetVertices(verticesList);
        mesh.triangles = trianglesList.ToArray();
        mesh.uv = uvsList.ToArray();
        mesh.colors = colorsList.ToArray();

        GetComponent<MeshFilter>().mesh = mesh;
        MeshRenderer meshRend = GetComponent<MeshRenderer>();
        meshRend.sortingLayerName = sortinLayerName;
        meshRend.sortingOrder = sortinLayerID;
        if (material != null)
        {
            // Unless the flag is set, the renderer gets its own copy, so later changes to it leave
            // the shared material untouched.
            if(DoNotCreateNewMaterialInstance)
                meshRend.material = material;
            else
            meshRend.material = new Material(material);
        }
        meshRend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRend.receiveShadows = false;
        meshRend.useLightProbes = false;
        meshRend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }
}
