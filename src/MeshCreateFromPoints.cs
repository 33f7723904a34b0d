/*
 * Builds a flat grid mesh of widthCellsCount by heightCellsCount quads, colours its vertices in
 * one of several modes, and can split the result into separate physics pieces. CreatePoints fills
 * points with the grid corners. GenerateMesh assumes points already holds that layout and builds
 * two triangles per quad. In every mode but DontColor it then rewrites the mesh so each triangle
 * corner has its own vertex before colouring. The chosen colours are left in triangleColors and
 * verticeColors, which the two array-driven modes read back on a later call. BreakMeshOnParts
 * reads the mesh held by meshFilter and makes a child object with its own mesh, collider and
 * rigidbody for each triangle or quad.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshCreateFromPoints : MonoBehaviour
{
    /// <summary>
    /// Raised at the very end of GenerateMesh, which needs at least one subscriber by then.
    /// </summary>
    public delegate void OnMeshGenerated();
    /// <summary>
    /// Grid corners in row-major order at index w + h * (widthCellsCount + 1). GenerateMesh indexes
    /// them this way, so their count must match the current cell counts.
    /// </summary>
    public Vector3[] points;
    /// <summary>
    /// One colour per triangle, widthCellsCount * heightCellsCount * 2 in all. The triangle and
    /// quad modes fill it, and ColorFromArrayOfColorForEachTriangle reads it.
    /// </summary>
    public Color[] triangleColors;
    /// <summary>
    /// One colour per unshared vertex, six per quad. After the random and per-vertex modes it
    /// refers to the same array given to the mesh. ColorFromArrayOfColorForEachVertice hands it to
    /// the mesh as it is.
    /// </summary>
    public Color[] verticeColors;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    public OnMeshGenerated onMeshGenerated;
    /// <summary>
    /// Selects the branch in GenerateMesh. Random modes blend meshColor and meshColor2 with a
    /// random weight, so they give shades between the two; the successive and checkers modes use
    /// the two colours exactly.
    /// </summary>
    public enum ColorizeMode
    {
        ColorEachTriangleRandomColorOfTwo,
        ColorFromArrayOfColorForEachTriangle,
        ColorFromArrayOfColorForEachVertice,
        ColorEachVerticeRandomColorOfTwo,
        ColorAsQuadsEachVerticeRandomColorOfTwo,
        ColorEachDiffPosVerticeRandomColorOfTwo,
        ColorQuadsSuccessivelyColorOfTwo,
        ColorQuadsInCheckersPatternColorOfTwo,
        ColorEachQuadRandomColorOfTwo,
        DontColor,
    }
    
    public ColorizeMode colorizeMode;
    
    /// <summary>
    /// Grid size in cells; the point grid is one larger each way. For example, 2 by 2 cells give 3
    /// * 3 = 9 points and 8 triangles.
    /// </summary>
    public int widthCellsCount = 2;
    public int heightCellsCount = 2;
    public float cellWidth = 1.0f;
    public float cellHeight = 1.0f;

    public Material meshMaterial;

    public Color meshColor = new Color(1, 1, 1);
    public Color meshColor2 = new Color(0.8f, 0.8f, 0.8f);
    
    /// <summary>
    /// Decides whether BreakMeshOnParts makes a piece of each triangle (3 indices) or of each
    /// quad's two triangles (6 indices).
    /// </summary>
    public enum BreakingMeshMode
    {
        BreakOnEachTriangle,
        BreakOnPairedTriangles,
    }

    public BreakingMeshMode breakingMeshMode;

    /// <summary>
    /// Used as the sorting layer name of the mesh renderer and of every piece; sortinLayerID is
    /// used as their sortingOrder.
    /// </summary>
    public string sortinLayerName;

    public int sortinLayerID;
    
    Color32[] colors;

    private void Start()
    {
        // Subscribed before GenerateMesh runs, because GenerateMesh invokes the delegate without a
        // null check.
        onMeshGenerated += OnMeshGenerate;
        GenerateMesh();
    }

    /// <summary>
    /// Lays out the corners centred on the origin, with y going down as h grows. For example, 2 by
    /// 2 cells of size 1: x takes -1, 0, 1 and y takes 1, 0, -1, so points[0] is (-1, 1, 0) and
    /// points[8] is (1, -1, 0).
    /// </summary>
    public void CreatePoints()
    {
        points = new Vector3[(widthCellsCount + 1) * (heightCellsCount + 1)];
        for (int h = 0; h < heightCellsCount + 1; h++)
        {
            for (int w = 0; w < widthCellsCount + 1; w++)
            {
                points[w + h * (widthCellsCount + 1)] = new Vector3((-widthCellsCount / 2f + w) * cellWidth, -(-heightCellsCount / 2f + h) * cellHeight, 0);
            }
        }
    }

    public void GenerateMesh()
    {
        // Six indices per quad: two triangles of three.
        int[] quadsTriangles = new int[widthCellsCount * heightCellsCount * 2 * 3];

        // Arrays that already have the right length are kept, so values set beforehand survive for
        // the array-driven modes. A new array holds default colours, which are black with alpha 0.
        if (triangleColors == null || triangleColors.Length != (quadsTriangles.Length / 3))
        {
            triangleColors = new Color[quadsTriangles.Length / 3];
        }
        if (verticeColors == null || verticeColors.Length != quadsTriangles.Length)
        {
            verticeColors = new Color[quadsTriangles.Length];
        }

        // v is the top-left corner of quad (w, h), and v + (widthCellsCount + 1) is the corner
        // below it. Each quad is split along the top-left to bottom-right diagonal into (TL, BR,
        // BL) and (BR, TL, TR). For example, with 2 by 2 cells quad (0, 0) gets 0, 4, 3 and 4, 0,
        // 1.
        for (int h = 0; h < heightCellsCount; h++)
        {
            for (int w = 0; w < widthCellsCount; w++)
            {
                int v = w + h * (widthCellsCount + 1);
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3] = v;
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3 + 1] = v + 1 + (widthCellsCount + 1);
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3 + 2] = v +     (widthCellsCount + 1);
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3 + 3] = v + 1 + (widthCellsCount + 1);
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3 + 4] = v;
                quadsTriangles[(w + h * widthCellsCount) * 2 * 3 + 5] = v + 1;
            }
        }

        // Every call makes a new Mesh and assigns it as the shared mesh. MarkDynamic marks its
        // data as often rewritten, as the colour branches below do.
        Mesh mesh = new Mesh();
        mesh.vertices = points;
        mesh.triangles = quadsTriangles;
        mesh.RecalculateBounds();
        mesh.MarkDynamic();

        meshFilter.sharedMesh = mesh;

        // Each colour branch first unshares vertices: one vertex per index, with indices 0..n-1.
        // Afterwards vertex i belongs to triangle i / 3 and quad i / 6, which the loops rely on,
        // and a colour no longer spreads to every triangle sharing a corner.
        if (colorizeMode == ColorizeMode.ColorEachTriangleRandomColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            // Replaced rather than reused, so earlier triangle colours are dropped in this mode.
            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // One random weight per triangle, written to its three vertices and to triangleColors.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
            {
                Color randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i] = randomColor;
                colors[i + 1] = randomColor;
                colors[i + 2] = randomColor;
                triangleColors[i / 3] = randomColor;
            }
            meshFilter.sharedMesh.colors = colors;

            // Refers to the array just given to the mesh rather than to a separate array.
            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorEachQuadRandomColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // Steps one quad (six vertices) at a time, and stores its colour for both of its
            // triangles, i / 3 and i / 3 + 1. For example, i = 6 is quad 1, which holds triangles
            // 2 and 3.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 5; i += 6)
            {
                Color randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i] = randomColor;
                colors[i + 1] = randomColor;
                colors[i + 2] = randomColor;
                colors[i + 3] = randomColor;
                colors[i + 4] = randomColor;
                colors[i + 5] = randomColor;
                triangleColors[i / 3] = randomColor;
                triangleColors[i / 3 + 1] = randomColor;
            }
            meshFilter.sharedMesh.colors = colors;

            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorQuadsSuccessivelyColorOfTwo ||
            colorizeMode == ColorizeMode.ColorQuadsInCheckersPatternColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // i / 6 is the quad number in row-major order.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 5; i += 6)
            {
                Color color = Color.white;
                // Plain alternation by quad number already gives a checkerboard when the width is
                // odd, since each row then starts on the opposite parity. For example, with width
                // 3, quad 3 starts row 1 in meshColor2 below quad 0 in meshColor.
                if (colorizeMode == ColorizeMode.ColorQuadsSuccessivelyColorOfTwo ||
                    widthCellsCount % 2 == 1)
                {
                    if (i / 6 % 2 == 0)
                    {
                        color = meshColor;
                    }
                    else
                    {
                        color = meshColor2;
                    }
                }
                else
                {
                    // For even widths the row number (quad / widthCellsCount) is added to flip
                    // parity every row. For example, with width 2, quads 0, 1, 2, 3 give 0, 1, 1,
                    // 0, so meshColor, meshColor2, meshColor2, meshColor.
                    if ((i / 6 + i / 6 / widthCellsCount % 2) % 2 == 0)
                    {
                        color = meshColor;
                    }
                    else
                    {
                        color = meshColor2;
                    }
                }

                colors[i] = color;
                colors[i + 1] = color;
                colors[i + 2] = color;
                colors[i + 3] = color;
                colors[i + 4] = color;
                colors[i + 5] = color;
                triangleColors[i / 3] = color;
                triangleColors[i / 3 + 1] = color;
            }
            meshFilter.sharedMesh.colors = colors;

            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorEachVerticeRandomColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // Three independent random colours per triangle, so each triangle shades between its
            // corners.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
            {
                Color randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i] = randomColor;
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 1] = randomColor;
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 2] = randomColor;
                verticeColors[i] = colors[i];
                verticeColors[i + 1] = colors[i + 1];
                verticeColors[i + 2] = colors[i + 2];
            }
            meshFilter.sharedMesh.colors = colors;

            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorAsQuadsEachVerticeRandomColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // Within a quad the six vertices are TL, BR, BL, BR, TL, TR. Copying slot 1 to 3 and
            // slot 0 to 4 gives the quad four corner colours that match across its diagonal, while
            // neighbouring quads can still differ at the grid points they share.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 6)
            {
                Color randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i] = randomColor;
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 1] = randomColor;
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 2] = randomColor;
                colors[i + 3] = colors[i + 1];
                colors[i + 4] = colors[i];
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 5] = randomColor;

                verticeColors[i] = colors[i];
                verticeColors[i + 1] = colors[i + 1];
                verticeColors[i + 2] = colors[i + 2];
                verticeColors[i + 3] = colors[i + 3];
                verticeColors[i + 4] = colors[i + 4];
                verticeColors[i + 5] = colors[i + 5];
            }
            meshFilter.sharedMesh.colors = colors;

            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorEachDiffPosVerticeRandomColorOfTwo)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;

            triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
            // As the previous mode, but corners shared with quads already visited reuse their
            // colours, so each grid point gets one colour. i - 6 is the quad to the left, and i -
            // widthCellsCount * 6 is the quad one row earlier, which lies above it when points
            // come from CreatePoints.
            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 6)
            {
                Color randomColor = Color.white;
                // TL takes the left quad's TR (slot 5). In the first column it takes the upper
                // quad's BL (slot 2). Only the first quad of the mesh draws a new colour for it.
                if (i % (widthCellsCount * 6) != 0)//лево
                {
                    randomColor = colors[i - 6 + 5];
                }
                else if (i >= widthCellsCount * 6)//низ
                {
                    randomColor = colors[i - widthCellsCount * 6 + 2];
                }
                else
                {
                    randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                }
                colors[i] = randomColor;
                // BR is never shared with a quad visited earlier, so it is always random.
                randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                colors[i + 1] = randomColor;
                // BL takes the left quad's BR (slot 3), except in the first column.
                if (i % (widthCellsCount * 6) == 0)//бок - randomize
                {
                    randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                }
                else
                {
                    randomColor = colors[i - 6 + 3];
                }
                colors[i + 2] = randomColor;
                colors[i + 3] = colors[i + 1];
                colors[i + 4] = colors[i];
                // TR takes the upper quad's BR (slot 3) and is new only in the first row. For
                // example, with 2 by 2 cells, quad 2 (i = 12) takes TL from colors[2] and TR from
                // colors[3] of quad 0.
                if (i >= widthCellsCount * 6)//верх
                {
                    randomColor = colors[i - widthCellsCount * 6 + 3];
                }
                else
                {
                    randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0.0f, 1.0f));
                }
                colors[i + 5] = randomColor;

                verticeColors[i] = colors[i];
                verticeColors[i + 1] = colors[i + 1];
                verticeColors[i + 2] = colors[i + 2];
                verticeColors[i + 3] = colors[i + 3];
                verticeColors[i + 4] = colors[i + 4];
                verticeColors[i + 5] = colors[i + 5];
            }
            meshFilter.sharedMesh.colors = colors;

            verticeColors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorFromArrayOfColorForEachTriangle)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;
            Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];

            for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
            {
                Color color = triangleColors[i / 3];
                colors[i] = color;
                colors[i + 1] = color;
                colors[i + 2] = color;
            }

            meshFilter.sharedMesh.colors = colors;
        }
        else if (colorizeMode == ColorizeMode.ColorFromArrayOfColorForEachVertice)
        {
            Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
            int[] indices = new int[meshFilter.sharedMesh.triangles.Length];
            for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
            {
                vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
                indices[i] = i;
            }
            meshFilter.sharedMesh.vertices = vertices;
            meshFilter.sharedMesh.triangles = indices;
            
            meshFilter.sharedMesh.colors = verticeColors;
        }

        // Reached in every mode, including DontColor, where the mesh keeps its shared vertices and
        // gets no colours.
        meshRenderer.sortingLayerName = sortinLayerName;
        meshRenderer.sortingOrder = sortinLayerID;

        // Makes a new material instance from meshMaterial on each call, so a change to this
        // renderer's material does not reach other renderers.
        meshRenderer.material = new Material(meshMaterial);
        
        onMeshGenerated();
    }

    /// <summary>
    /// Empty handler; its subscription in Start keeps the delegate non-null.
    /// </summary>
    public void OnMeshGenerate()
    {
    }

    /// <summary>
    /// Cuts the current shared mesh into child GameObjects, one per triangle or quad, each with its
    /// own mesh, PolygonCollider2D and Rigidbody2D, and returns them. It returns an empty list when
    /// there is no mesh, and it leaves the source mesh as it is.
    /// </summary>
    public List<GameObject> BreakMeshOnParts()
    {
        List<GameObject> list = new List<GameObject>();
        if (meshFilter.sharedMesh != null)
        {
            // Paired mode takes six consecutive indices as one piece, which matches the two
            // triangles per quad that GenerateMesh writes.
            int indicesPerPiece = 3;
            if (breakingMeshMode == BreakingMeshMode.BreakOnEachTriangle)
            {
                indicesPerPiece = 3;
            }
            else if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
            {
                indicesPerPiece = 6;
            }

            // A mesh left uncoloured (DontColor) has no vertex colours; its pieces are white, and
            // none is taken for a hole.
            Color[] meshColors = meshFilter.sharedMesh.colors;
            if (meshColors.Length == 0)
            {
                meshColors = Enumerable.Repeat(Color.white, meshFilter.sharedMesh.vertices.Length).ToArray();
            }

            // Corners are copied through the index list, so this works with both shared
            // (DontColor) and unshared vertices. Each piece gets its own indices 0..n-1.
            for (int j = 0; j < meshFilter.sharedMesh.triangles.Length; j += indicesPerPiece)
            {
                Vector3[] tempVertices = new Vector3[indicesPerPiece];
                int[] tempIndices = new int[indicesPerPiece];
                Color[] tempColors = new Color[indicesPerPiece];
                tempVertices[0] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j]];
                tempVertices[1] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j + 1]];
                tempVertices[2] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j + 2]];
                if(breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
                {
                    tempVertices[3] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j + 3]];
                    tempVertices[4] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j + 4]];
                    tempVertices[5] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[j + 5]];
                }
                tempIndices[0] = 0;
                tempIndices[1] = 1;
                tempIndices[2] = 2;
                if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
                {
                    tempIndices[3] = 3;
                    tempIndices[4] = 4;
                    tempIndices[5] = 5;
                }
                tempColors[0] = meshColors[meshFilter.sharedMesh.triangles[j]];
                tempColors[1] = meshColors[meshFilter.sharedMesh.triangles[j + 1]];
                tempColors[2] = meshColors[meshFilter.sharedMesh.triangles[j + 2]];
                if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
                {
                    tempColors[3] = meshColors[meshFilter.sharedMesh.triangles[j + 3]];
                    tempColors[4] = meshColors[meshFilter.sharedMesh.triangles[j + 4]];
                    tempColors[5] = meshColors[meshFilter.sharedMesh.triangles[j + 5]];
                }
                // A corner with alpha 0 marks a hole and skips the whole piece, so in paired mode
                // one transparent triangle also drops its partner.
                bool isCreatePiece = true;
                if (tempColors[0].a == 0 || tempColors[1].a == 0 ||
                    tempColors[2].a == 0)
                {
                    isCreatePiece = false;
                }
                if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
                {
                    if (tempColors[3].a == 0 || tempColors[4].a == 0 ||
                        tempColors[5].a == 0)
                    {
                        isCreatePiece = false;
                    }
                }
                if (isCreatePiece == false)
                {
                    continue;
                }

                // Named by 1-based triangle number, so paired pieces are numbered 1, 3, 5 and so
                // on. The tag must be defined in the project's tags, or Unity throws here.
                GameObject go = new GameObject("triangle" + (j / 3 + 1));
                go.tag = "rocketPiece";
                list.Add(go);
                // Parented without keeping world position, so the piece's local vertices land on
                // the same spot as on the parent mesh.
                go.transform.SetParent(gameObject.transform, false);

                MeshRenderer pieceMeshRenderer = go.AddComponent<MeshRenderer>();
                MeshFilter pieceMeshFilter = go.AddComponent<MeshFilter>();

                Mesh mesh = new Mesh();
                
                mesh.vertices = tempVertices;
                mesh.triangles = tempIndices;
                mesh.colors = tempColors;
                mesh.RecalculateBounds();
                mesh.RecalculateNormals();

                pieceMeshFilter.sharedMesh = mesh;

                pieceMeshRenderer.sortingLayerName = sortinLayerName;
                pieceMeshRenderer.sortingOrder = sortinLayerID;

                pieceMeshRenderer.material = new Material(meshMaterial);
                // Density counts only with useAutoMass, which is set on the rigidbody below; mass
                // then follows collider area times 0.2.
                PolygonCollider2D collider = go.AddComponent<PolygonCollider2D>();
                collider.density = 0.2f;
                if (breakingMeshMode == BreakingMeshMode.BreakOnEachTriangle)
                {
                    collider.points = new Vector2[3] { tempVertices[0],
                                               tempVertices[1],
                                               tempVertices[2] };
                }
                else if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
                {
                    // The outline runs TL (slot 0), BL (2), BR (1), TR (5) around the quad's rim.
                    // Converting Vector3 to Vector2 drops z.
                    collider.points = new Vector2[4] { tempVertices[0],
                                               tempVertices[2],
                                               tempVertices[1],
                                               tempVertices[5] };
                }

                Rigidbody2D rigidbody = go.AddComponent<Rigidbody2D>();
                rigidbody.useAutoMass = true;
            }
        }
        return list;
    }

    private void OnValidate()
    {
        
    }
}
