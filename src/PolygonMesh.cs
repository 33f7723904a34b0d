using System.Linq;
using UnityEngine;

// Main purpose of PolygonMesh and PolygonMeshExtrude is to provide mesh for platforms, rocks, water etc.
// WARNING: main disadvantage is that both use own Triangulator - which unfortunetlly have some issues and is not perfect. 
public class PolygonMesh : MonoBehaviour
{
    public Material material;
    public string sortinLayerName;
    public int sortinLayerID;
    public Color topColor;
    public Color bottomColor;
    Mesh msh;
    MeshRenderer meshRenderer = null;
    MeshFilter meshFilter = null;

    void Start ()
    {
        ProcessMeshCreation();
    }

    /// <summary>
    /// Builds the mesh from the PolygonCollider2D outline and then disables the collider, so it
    /// serves only as the shape source.
    /// </summary>
    public void ProcessMeshCreation()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();

        // An existing mesh is cleared first, because AddPointsToMesh appends to whatever vertices
        // it already holds.
        if (msh != null)
        {
            msh.Clear();
        }
        AddPointsToMesh(GetComponent<PolygonCollider2D>().points, new Vector2());
        SetColors();

        GetComponent<PolygonCollider2D>().enabled = false;
    }

    /// <summary>
    /// The material is shared, so these colours change every renderer that uses it.
    /// </summary>
    public void SetColors()
    {
        material.SetColor("_Color2", topColor);
        material.SetColor("_Color", bottomColor);
    }

    void AddPointsToMesh(Vector2[] vertices2D, Vector2 posShift)
    {
        //Use the triangulator to get indices for creating triangles
        Triangulator tr = new Triangulator(vertices2D);
        int[] indices = tr.Triangulate();

        // A polygon collider comes with it's own list of vertices.
        // That said the Triangulator has exactly the same array so you should be able
        // to use the Triangultor's array as well.
        Vector3[] vertices = new Vector3[vertices2D.Length];
        // Needs at least one point, otherwise indexing the first point throws.
        float minX = vertices2D[0].x;
        float minY = vertices2D[0].y;
        float maxX = vertices2D[0].x;
        float maxY = vertices2D[0].y;

        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x + posShift.x, vertices2D[i].y + posShift.y, 0);
            if (vertices2D[i].x < minX)
            {
                minX = vertices2D[i].x;
            }
            if (vertices2D[i].x > maxX)
            {
                maxX = vertices2D[i].x;
            }
            if (vertices2D[i].y < minY)
            {
                minY = vertices2D[i].y;
            }
            if (vertices2D[i].y > maxY)
            {
                maxY = vertices2D[i].y;
            }
        }
        if (msh == null)
        {
            msh = new Mesh();
        }
        // The triangle indices are offset by the current vertex count so the new triangles point
        // at the vertices appended below.
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = indices[i] + msh.vertices.Count();
        }
        msh.vertices = msh.vertices.Concat(vertices).ToArray();
        msh.triangles = msh.triangles.Concat(indices).ToArray();

        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
            // UVs map the outline's bounding box onto 0..1. A zero width or height divides by
            // zero.
            uvs[i] = new Vector2((vertices[i].x - minX) / (maxX - minX), (vertices[i].y - minY) / (maxY - minY));
        }

        msh.uv = uvs;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        //Set up game object with mesh;
        if(meshRenderer == null)
        {
            gameObject.AddComponent(typeof(MeshRenderer));
            meshRenderer = GetComponent<MeshRenderer>();
        }
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
        }
        meshFilter.mesh = msh;
        meshRenderer.sortingLayerName = sortinLayerName;
        meshRenderer.sortingOrder = sortinLayerID;
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;
        meshRenderer.useLightProbes = false;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }
}
