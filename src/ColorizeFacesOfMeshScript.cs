/*
 * Recolours a mesh so that all triangles with the same face normal share one vertex colour, giving
 * a faceted look. Triangles are grouped by their normals, compared within epsilon. Each group then
 * gets a colour blended at random between two colours, taken either from meshColor and meshColor2
 * or from a pair drawn by weight. The result goes into a new mesh on the MeshFilter, the source
 * mesh is left as is, and the grouping dictionary is emptied again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static DelaunayDemo;
using Weighted_Randomizer;

public class ColorizeFacesOfMeshScript : MonoBehaviour
{
    /// <summary>
    /// The explicit values fix the integers Unity stores for each mode, so renumbering would change
    /// saved settings.
    /// </summary>
    public enum ColorizeMeshMode
    {
        ColorEachTriangleRandomColorOfTwo = 0,
        ColorEachTriangleRandomColorOfTwoFromWeightedPairs = 2,
        DontColor = 1
    }
    public Mesh mesh;
    public Material material;

    public bool DoNotCreateNewMaterialInstance;

    /// <summary>
    /// Maps a representative normal to the vertex indices of every triangle with that normal, three
    /// indices per triangle.
    /// </summary>
    Dictionary<Vector3, List<int>> faceVertsDic = new Dictionary<Vector3, List<int>>();
    [Tooltip("Use it for comparing Vector3")]
    public float epsilon = 0.001f;
    public Color meshColor = new Color(1, 1, 1);
    public Color meshColor2 = new Color(0.8f, 0.8f, 0.8f);
    public ColorPairWeighted[] colorPairsWeighted;
    public ColorizeMeshMode colorizeMode;
    // Use this for initialization
    void Start()
    {
        ColorizeMesh();
    }

    public void ColorizeMesh()
    {
        if (colorizeMode == ColorizeMeshMode.DontColor) return;

        if (mesh == null)
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                // Falls back to the MeshFilter's shared mesh, which is only read, never changed.
                mesh = meshFilter.sharedMesh;
            }

            if (mesh == null) return;
        }

        faceVertsDic.Clear();
        Vector3[] meshVerts = mesh.vertices;
        int[] meshTris = mesh.triangles;

        for (int i = 0; i < meshTris.Length; i += 3)
        {
            Vector3 a = meshVerts[meshTris[i + 0]];
            Vector3 b = meshVerts[meshTris[i + 1]];
            Vector3 c = meshVerts[meshTris[i + 2]];

            Vector3 normal = CalculateNormalOfTriangle(a, b, c);

            AddNormalToDictionary(normal, meshTris[i + 0], meshTris[i + 1], meshTris[i + 2]);

        }
        // Vertices used by no triangle keep Color's default (0,0,0,0). A vertex shared by
        // triangles of different groups ends up with the colour of whichever group is written
        // last.
        Color[] finalColors = new Color[meshVerts.Length];
        if (colorizeMode == ColorizeMeshMode.ColorEachTriangleRandomColorOfTwo)
        {
            foreach (var tKey in faceVertsDic.Keys)
            {
                // Separate triangles that face the same way also share this colour.
                Color randColor = Color.Lerp(meshColor, meshColor2, UnityEngine.Random.Range(0f, 1f));

                for (int i = 0; i < faceVertsDic[tKey].Count; ++i)
                {
                    finalColors[faceVertsDic[tKey][i]] = randColor;
                }
            }
        }
        else if (colorizeMode == ColorizeMeshMode.ColorEachTriangleRandomColorOfTwoFromWeightedPairs)
        {
            IWeightedRandomizer<int> randomizer = new DynamicWeightedRandomizer<int>();
            for (int i = 0; i < colorPairsWeighted.Length; i++)
            {
                // Pair indices are the keys and their weights the weights, so NextWithReplacement
                // returns an index into colorPairsWeighted.
                randomizer[i] = colorPairsWeighted[i].weight;
            }

            foreach (var tKey in faceVertsDic.Keys)
            {
                ColorPairWeighted pair = colorPairsWeighted[randomizer.NextWithReplacement()];
                Color randColor = Color.Lerp(pair.color1, pair.color2, UnityEngine.Random.Range(0f, 1f));

                for (int i = 0; i < faceVertsDic[tKey].Count; ++i)
                {
                    finalColors[faceVertsDic[tKey][i]] = randColor;
                }
            }
        }
        else
        {
            return;
        }



        Mesh finalMesh = new Mesh();
        finalMesh.vertices = meshVerts;
        finalMesh.triangles = meshTris;
        finalMesh.normals = mesh.normals;
        finalMesh.uv = mesh.uv;
        finalMesh.colors = finalColors;

        GetComponent<MeshFilter>().mesh = finalMesh;
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (material != null)
        {
            if (DoNotCreateNewMaterialInstance)
            {
                meshRenderer.material = material;
            }
            else
            {
                meshRenderer.material = new Material(material);
            }
        }
        faceVertsDic.Clear();
    }

    public void AddNormalToDictionary(Vector3 normal, int indexPoint1, int indexPoint2, int indexPoint3)
    {
        // A linear scan finds the first stored normal within epsilon, and the key stays the first
        // normal seen for that group. With epsilon 0.001, (0, 1, 0) and (0.0005, 0.9995, 0) fall
        // in the same group.
        bool found = false;
        Vector3 normalInDictionary = normal;
        foreach (var tPair in faceVertsDic)
        {
            if (CompareVector3(normal, tPair.Key))
            {
                found = true;
                normalInDictionary = tPair.Key;
                break;
            }
        }

        if (!found)
        {
            faceVertsDic[normalInDictionary] = new List<int>();
        }

        faceVertsDic[normalInDictionary].Add(indexPoint1);
        faceVertsDic[normalInDictionary].Add(indexPoint2);
        faceVertsDic[normalInDictionary].Add(indexPoint3);
    }

    public bool CompareVector3(Vector3 v1, Vector3 v2)
    {
        return Mathf.Abs(v1.x - v2.x) <= epsilon &&
            Mathf.Abs(v1.y - v2.y) <= epsilon &&
            Mathf.Abs(v1.z - v2.z) <= epsilon;
    }

    /// <summary>
    /// Cross product of two edges, normalized. A degenerate triangle yields the zero vector, so all
    /// such triangles form one group. Winding order decides the sign, so faces pointing in opposite
    /// directions fall into separate groups.
    /// </summary>
    public Vector3 CalculateNormalOfTriangle(Vector3 point1, Vector3 point2, Vector3 point3)
    {
        Vector3 firstEdge = point2 - point1;
        Vector3 secondEdge = point3 - point1;

        return new Vector3(firstEdge.y * secondEdge.z - firstEdge.z * secondEdge.y,
            firstEdge.z * secondEdge.x - firstEdge.x * secondEdge.z,
            firstEdge.x * secondEdge.y - firstEdge.y * secondEdge.x).normalized;
    }
}
