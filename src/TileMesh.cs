/*
 * Builds a procedural mesh that tiles an image of fixed size across the object's x and y scale. It
 * is a flat grid of quads, or, when Make3D is set, boxes with side, top and bottom faces extruded
 * to Depth3D. Update also runs in edit mode and rebuilds only when scale, render size, padding or
 * tag has changed since the last build. It then caches those values and applies the sorting
 * settings. Vertex colours follow the tag: "triggerGood" and "triggerEvil" get their colour sets,
 * and any other tag gets green. setAlpha repaints the last built mesh in one translucent colour.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class TileMesh : MonoBehaviour {		
	public Vector2 imageRenderSize;
	public Vector2 renderPadding;
	public Color colorGood;
	public Color colorEvil;
    public string sortinLayerName;
    public int sortinLayerID;
	Mesh mesh;
	Vector3[] vertices;

	/// <summary>
	/// Inputs cached at the last rebuild; Update compares the live values against these.
	/// </summary>
	float oldWidth;
	float oldHeight;
    Vector2 oldImageRenderSize;
	Vector2 oldRenderPadding;
	string oldTag;

    MeshRenderer meshRenderer;

    void Awake() {
        meshRenderer = GetComponent<MeshRenderer>();
    }

	void Update() {		
		// Rebuilds when any scale, render-size or padding component drifts by 0.001 or more, or
		// when the tag changes. Smaller changes keep the current mesh.
		if (Mathf.Abs (transform.localScale.x - oldWidth) >= 0.001f || Mathf.Abs (transform.localScale.y - oldHeight) >= 0.001f
			|| Mathf.Abs (imageRenderSize.x - oldImageRenderSize.x) >= 0.001f || Mathf.Abs (imageRenderSize.y - oldImageRenderSize.y) >= 0.001f
			|| Mathf.Abs (renderPadding.x - oldRenderPadding.x ) >= 0.001f || Mathf.Abs (renderPadding.y - oldRenderPadding.y ) >= 0.001f
			|| !CompareTag (oldTag)) {

			Generate ();
			oldWidth = transform.localScale.x;
			oldHeight = transform.localScale.y;
            oldImageRenderSize = new Vector2(imageRenderSize.x, imageRenderSize.y);
			oldRenderPadding = new Vector2(renderPadding.x, renderPadding.y);
			oldTag = tag;
            // Sorting layer and order are written only inside this rebuild branch, so editing them
            // alone has no effect until a watched value changes.
            meshRenderer.sortingLayerName = sortinLayerName;
            meshRenderer.sortingOrder = sortinLayerID;
		}
    }
		
	private void Generate () {         
		// Each call makes a fresh Mesh and assigns it to the filter; the field keeps it for
		// setAlpha.
		GetComponent<MeshFilter>().mesh = mesh = new Mesh();
		mesh.name = "Procedural Grid";

        int cols = 1;
        int rows = 1;
        float xScaleFactor = 1;
        float yScaleFactor = 1;
        // In 3D each tile has five faces: front, right, left, top and bottom.
        int faceCount = Make3D ? 5 : 1;

        // Counts how many whole images plus padding fit, then stretches them to fill the scale
        // exactly. Example: scale.x 5, size 1 and padding 0.5 give cols = 1 + (int)(4 / 1.5) = 3
        // and xScaleFactor = 5 / (3 + 2 * 0.5) = 1.25. When the scale is no larger than one image,
        // cols stays 1 and the factor shrinks that image.
        if (transform.localScale.x > imageRenderSize.x) {
            cols += (int)((transform.localScale.x - 1 * imageRenderSize.x) / (imageRenderSize.x + renderPadding.x));
        }
        xScaleFactor = transform.localScale.x / (cols * imageRenderSize.x + (cols - 1) * renderPadding.x);

        if (transform.localScale.y > imageRenderSize.y) {
            rows += (int)((transform.localScale.y - 1 * imageRenderSize.y) / (imageRenderSize.y + renderPadding.y));
        }
        yScaleFactor = transform.localScale.y / (rows * imageRenderSize.y + (rows - 1) * renderPadding.y);


        // Each face of each tile gets four vertices and six triangle indices. A tile's vertex
        // slots are contiguous and start at v.
        vertices = new Vector3[ cols * 2 * (rows * 2) * faceCount];
		Color[] colors = new Color[vertices.Length];
		int[] triangles = new int[ cols * rows * 6 * faceCount];
		Vector2[] uv = new Vector2[vertices.Length];
		bool goodTile = CompareTag ("triggerGood");
		bool evilTile = CompareTag ("triggerEvil");
		Color frontColor = goodTile ? GoodFrontColor : evilTile ? EvilFrontColor : Color.green;
		Color leftColor = goodTile ? GoodLeftColor : evilTile ? EvilLeftColor : Color.green;
		Color rightColor = goodTile ? GoodRightColor : evilTile ? EvilRightColor : Color.green;
		Color topColor = goodTile ? GoodTopColor : evilTile ? EvilTopColor : Color.green;
		Color bottomColor = goodTile ? GoodBottomColor : evilTile ? EvilBottomColor : Color.green;
		int v = 0;


		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < cols; x++) {
				// first calculate the normalized position of the current segment
				float posX1 = (x * imageRenderSize.x + x*renderPadding.x) * xScaleFactor / (transform.localScale.x) - 0.5f;
				// Positions run from -0.5 to 0.5 in local space, and the transform scale stretches
				// them back to world size. With the example above, tile 0 spans -0.5 to -0.25 and
				// tile 2 spans 0.25 to 0.5.
				float posX2 = ((x + 1) * imageRenderSize.x + x * renderPadding.x) * xScaleFactor / (transform.localScale.x) - 0.5f;
				float posY1 = (y * imageRenderSize.y + y*renderPadding.y) * yScaleFactor  / (transform.localScale.y) - 0.5f;
				float posY2 = ((y + 1) * imageRenderSize.y + y * renderPadding.y) * yScaleFactor / (transform.localScale.y) - 0.5f;

				//assign the vertex
				vertices[v] = new Vector3(posX1, posY1);
				vertices[v + 1] = new Vector3(posX2, posY1);
				vertices[v + 2] = new Vector3(posX1, posY2);
				vertices[v + 3] = new Vector3(posX2, posY2);

				uv[v] = new Vector2(0.0f, 0.0f);
				uv[v + 1] = new Vector2(1.0f, 0.0f);
				uv[v + 2] = new Vector2(0.0f, 1.0f);
				uv[v + 3] = new Vector2(1.0f, 1.0f);

				//assign triangles;
				int ii = (x + y * cols) * 6 * faceCount;
				// ii is the tile's block in the index array, with 6 * faceCount entries per tile
				// in row-major order, matching the order in which v advances.
				triangles[ii] = v;
				triangles[ii + 1] = v + 2;
				triangles[ii + 2] = v + 1;
				triangles[ii + 3] = v + 1;
				triangles[ii + 4] = v + 2;
				triangles[ii + 5] = v + 3;

				// The extra faces reuse the tile's corner positions and reach from z = 0 to z =
				// Depth3D. Each face has its own four vertices so it can carry its own colour and
				// UVs.
				if (Make3D) {
					uv[v + 4] = new Vector2(0.0f, 0.0f);
					uv[v + 5] = new Vector2(1.0f, 0.0f);
					uv[v + 6] = new Vector2(0.0f, 1.0f);
					uv[v + 7] = new Vector2(1.0f, 1.0f);

					// right side
					vertices[v + 4] = new Vector3(posX2, posY1, 0);
					vertices[v + 5] = new Vector3(posX2, posY1, Depth3D);
					vertices[v + 6] = new Vector3(posX2, posY2, 0);
					vertices[v + 7] = new Vector3(posX2, posY2, Depth3D);
					triangles[ii + 6] = v + 4;
					triangles[ii + 7] = v + 6;
					triangles[ii + 8] = v + 7;
					triangles[ii + 9] = v + 4;
					triangles[ii + 10] = v + 7;
					triangles[ii + 11] = v + 5;

					// left side
					vertices[v + 8] = new Vector3(posX1, posY1, 0);
					vertices[v + 9] = new Vector3(posX1, posY1, Depth3D);
					vertices[v + 10] = new Vector3(posX1, posY2, 0);
					vertices[v + 11] = new Vector3(posX1, posY2, Depth3D);
					triangles[ii + 12] = v + 8;
					triangles[ii + 13] = v + 11;
					triangles[ii + 14] = v + 10;
					triangles[ii + 15] = v + 8;
					triangles[ii + 16] = v + 9;
					triangles[ii + 17] = v + 11;

					// top side
					vertices[v + 12] = new Vector3(posX1, posY2, 0);
					vertices[v + 13] = new Vector3(posX2, posY2, 0);
					vertices[v + 14] = new Vector3(posX1, posY2, Depth3D);
					vertices[v + 15] = new Vector3(posX2, posY2, Depth3D);
					triangles[ii + 18] = v + 12;
					triangles[ii + 19] = v + 15;
					triangles[ii + 20] = v + 13;
					triangles[ii + 21] = v + 12;
					triangles[ii + 22] = v + 14;
					triangles[ii + 23] = v + 15;

					// bottom side
					vertices[v + 16] = new Vector3(posX1, posY1, 0);
					vertices[v + 17] = new Vector3(posX2, posY1, 0);
					vertices[v + 18] = new Vector3(posX1, posY1, Depth3D);
					vertices[v + 19] = new Vector3(posX2, posY1, Depth3D);
					triangles[ii + 24] = v + 16;
					triangles[ii + 25] = v + 19;
					triangles[ii + 26] = v + 18;
					triangles[ii + 27] = v + 16;
					triangles[ii + 28] = v + 17;
					triangles[ii + 29] = v + 19;
				}

				if (!Make3D) {
					if (goodTile) {
						// In 2D, v / 4 is the row-major tile index, so colours alternate by its
						// parity. This gives a checkerboard when cols is odd and vertical stripes
						// when cols is even.
						if ((v / 4) % 2 == 0) {
							colors [v] = colorGood;
							colors [v+1] = colorGood;
							colors [v+2] = colorGood;
							colors [v+3] = colorGood;
						} else {
							colors [v] = colorGood2;
							colors [v+1] = colorGood2;
							colors [v+2] = colorGood2;
							colors [v+3] = colorGood2;
						}
					} else if (evilTile) {
						if ((v / 4) % 2 == 0) {
							colors [v] = colorEvil;
							colors [v+1] = colorEvil;
							colors [v+2] = colorEvil;
							colors [v+3] = colorEvil;
						} else {
							colors [v] = colorEvil2;
							colors [v+1] = colorEvil2;
							colors [v+2] = colorEvil2;
							colors [v+3] = colorEvil2;
						}
					} else {
						colors [v] = Color.green;
						colors [v + 1] = Color.green;
						colors [v + 2] = Color.green;
						colors [v + 3] = Color.green;
					}
				} else {
					// In 3D every face takes its colour from the tag's face set, and the 2D
					// alternation does not apply.
					colors [v] = frontColor;
					colors [v + 1] = frontColor;
					colors [v + 2] = frontColor;
					colors [v + 3] = frontColor;

					colors [v + 4] = rightColor;
					colors [v + 5] = rightColor;
					colors [v + 6] = rightColor;
					colors [v + 7] = rightColor;

					colors [v + 8] = leftColor;
					colors [v + 9] = leftColor;
					colors [v + 10] = leftColor;
					colors [v + 11] = leftColor;

					colors [v + 12] = topColor;
					colors [v + 13] = topColor;
					colors [v + 14] = topColor;
					colors [v + 15] = topColor;

					colors [v + 16] = bottomColor;
					colors [v + 17] = bottomColor;
					colors [v + 18] = bottomColor;
					colors [v + 19] = bottomColor;
				}

				v += 4 * faceCount;
			}
		}

		// Vertices are assigned before triangles so the indices refer to an existing vertex array.
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;


    }

	/// <summary>
	/// Overwrites every vertex colour, so alternating and per-face colours are lost until the next
	/// rebuild. Uses the mesh from the last Generate, building it first when none exists yet.
	/// </summary>
	public void setAlpha(float alpha) {
		if (mesh == null) Update ();
		// Only the base colorGood or colorEvil is used here, with green for other tags; the given
		// alpha replaces the colour's own.
		Color c = Color.green;
		if (tag == "triggerGood") {
			c = colorGood;
		} else if (tag == "triggerEvil") {
			c = colorEvil;
		} 
		c = new Color (c.r, c.g, c.b, alpha);

		// Sized from the vertices of the last Generate, so the colour count matches the mesh.
		Color[] colors = new Color[vertices.Length];		
		for (int jj = 0; jj < colors.Length; jj++) {
			colors [jj] = c;
		}

		mesh.colors = colors;
	}

    [HeaderAttribute("3D stuff")]
    public bool Make3D = false;
    /// <summary>
    /// Used for odd-indexed tiles in the 2D alternation.
    /// </summary>
    public Color colorGood2 = new Color(1, 223f / 255, 182f / 255, 1);
    public Color colorEvil2 = new Color(1, 78f / 255, 15f / 255);
    /// <summary>
    /// Extrusion depth along local z for the 3D faces.
    /// </summary>
    public float Depth3D = 1f;
    /// <summary>
    /// Per-face colours applied when Make3D is set and the tag is "triggerEvil".
    /// </summary>
    public Color EvilFrontColor = new Color(1, 78f / 255, 15f / 255, 1);
    public Color EvilBackColor = new Color(1, 78f / 255, 15f / 255, 1);
    public Color EvilLeftColor = new Color(1, 78f / 255, 15f / 255, 1);
    public Color EvilRightColor = new Color(1, 78f / 255, 15f / 255, 1);
    public Color EvilTopColor = new Color(1, 78f / 255, 15f / 255, 1);
    public Color EvilBottomColor = new Color(1, 78f / 255, 15f / 255, 1);

    /// <summary>
    /// Per-face colours applied when Make3D is set and the tag is "triggerGood".
    /// </summary>
    public Color GoodFrontColor = new Color(1, 223f / 255, 182f / 255, 1);
    public Color GoodBackColor = new Color(1, 223f / 255, 182f / 255, 1);
    public Color GoodLeftColor = new Color(1, 223f / 255, 182f / 255, 1);
    public Color GoodRightColor = new Color(1, 223f / 255, 182f / 255, 1);
    public Color GoodTopColor = new Color(1, 223f / 255, 182f / 255, 1);
    public Color GoodBottomColor = new Color(1, 223f / 255, 182f / 255, 1);
}
