/*
 * Builds a flat circular triangle-fan mesh whose vertex alpha fades from centre to edge, and
 * assigns it to a MeshFilter with sorting settings. The static MakeCircle builds the geometry and
 * colours. The instance overloads add the renderer settings, an optional material copy tinted with
 * the sun script's moon colour, and an optional colour override.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleMeshScript : MonoBehaviour
{
    public int numberOfVertices;
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public string sortinLayerName;
    public int sortinLayerID;
    [Range(0, 1)]
    public float edgeAlpha;
    public Material material;
    public bool overrideMaterialColor;
    public Color materialColor;
    [Range(0, 1)]
    public float centerAlpha = 1;

    // Use this for initialization
    void Start()
    {
        MakeCircle();
    }

    public void MakeCircle()
    {

        MakeCircle(numberOfVertices);

        // Applied after MakeCircle(int), so it colours the new material instance created there, if
        // any.
        if (overrideMaterialColor)
        {
            meshRenderer.material.color = materialColor;
        }

    }

    public void MakeCircle(int numOfPoints)
    {

        // A radius of 0.5 gives a circle one unit across.
        meshFilter.mesh = CircleMeshScript.MakeCircle(numOfPoints, 0.5f, centerAlpha, edgeAlpha);
        meshRenderer.sortingLayerName = sortinLayerName;
        meshRenderer.sortingOrder = sortinLayerID;

        if (material != null)
        {
            meshRenderer.material = new Material(material);
            meshRenderer.material.SetColor("_TintColor", GameController.instance.sunScript.moonTextureColor);
        }
    }

    public static Mesh MakeCircle(int numOfPoints, float radius, float centerAlpha, float edgeAlpha, bool writeColors = true,
		bool writeColorToUVChannels = false)
    {
        float angleBetweenPoints = 360f / numOfPoints;
        List<Vector3> meshVertsList = new List<Vector3>();
        List<int> meshTrianglesList = new List<int>();

        // Each new rim vertex is the previous one rotated about z by 360/numOfPoints degrees.
        Quaternion rotation = Quaternion.Euler(0, 0, angleBetweenPoints);

        meshVertsList.Add(new Vector3(0, 0, 0));
        meshVertsList.Add(new Vector3(0, radius, 0));
        meshVertsList.Add(rotation * meshVertsList[1]);

        meshTrianglesList.Add(0);
        meshTrianglesList.Add(2);
        meshTrianglesList.Add(1);

        // Each pass adds one fan triangle (centre, new vertex, previous vertex) and the vertex it
        // refers to. For numOfPoints 4 this gives 4 triangles and 6 vertices: the centre plus rim
        // points at 0, 90, 180, 270 and 360 degrees, the last lying on the first rim vertex.
        for (int i = 0; i < numOfPoints - 1; i++)
        {
            meshTrianglesList.Add(0);
            meshTrianglesList.Add(meshVertsList.Count);
            meshTrianglesList.Add(meshVertsList.Count - 1);
            meshVertsList.Add(rotation * meshVertsList[meshVertsList.Count - 1]);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = meshVertsList.ToArray();
        mesh.triangles = meshTrianglesList.ToArray();
        Color[] colors = new Color[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            if (i == 0)
            {
                colors[i] = new Color(1, 1, 1, centerAlpha);
            }
            else
            {
                colors[i] = new Color(1, 1, 1, edgeAlpha);
            }
        }

		if (writeColorToUVChannels) {
			// Packs each colour into two UV sets: red and green in uv, blue and alpha in uv2.
			Vector2[] uv = new Vector2[colors.Length];
			Vector2[] uv2 = new Vector2[colors.Length];
			for (int i = 0; i < colors.Length; ++i) {
				Color c = colors[i];
				uv[i] = new Vector2(c.r, c.g);
				uv2[i] = new Vector2(c.b, c.a);
			}
			mesh.uv = uv;
			mesh.uv2 = uv2;
		}
		if (writeColors) {
			mesh.colors = colors;
		}

        return mesh;
    }
}
