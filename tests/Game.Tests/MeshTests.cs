/*
 * Builds procedural meshes on test objects and checks their geometry and vertex colours after one
 * engine frame. The shared helpers check that triangles wind clockwise and give scripts a material
 * with a null shader, while TestWorld's Area and Centroid sum signed triangle areas and take
 * triangle centres. The tests cover polygon fills from colliders, frayed extrusions, tiled quads,
 * Delaunay fills with holes, a grid rocket body that breaks into physics pieces, a circle fan,
 * extruded depth walls and per-face colouring. Most expected numbers follow from the outline sizes
 * set in each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

public class MeshTests
{
	/// <summary>
	/// The shader is null; the tests read only mesh data.
	/// </summary>
	static Material NewMaterial() { return new Material((Shader)null); }

	// A rocket body mesh script with its filter, renderer and material.
	static MeshCreateFromPoints RocketBody()
	{
		GameObject go = Make("body", 0, 0);
		var body = go.AddComponent<MeshCreateFromPoints>();
		body.meshFilter = go.AddComponent<MeshFilter>();
		body.meshRenderer = go.AddComponent<MeshRenderer>();
		body.meshMaterial = NewMaterial();
		return body;
	}

	// Front faces are clockwise (slivers of zero area pass).
	static void AllClockwise(Mesh mesh)
	{
		// For each triangle, the z of the cross product of the two edges leaving its first vertex
		// is negative for clockwise order in the x-y plane and zero for a degenerate sliver.
		Vector3[] v = mesh.vertices; int[] t = mesh.triangles;
		for (int i = 0; i < t.Length; i += 3)
			Assert.True(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z <= 1e-6f, "triangle " + i / 3 + " faces away");
	}

	[Fact]
	public void PolygonMeshFillsAConcaveOutlineWithStraightRunsWithFrontFacingTriangles()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("rock", 0, 0);
			// A 3x3 square with a 1-wide notch cut from x 1 to 2 and y 1 to 3, so the fill must
			// have area 9 - 2 = 7 and no triangle centroid inside the notch; the collinear points
			// along the bottom make the straight runs.
			go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), new Vector2(3, 3),
				new Vector2(2, 3), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 3), new Vector2(0, 3) };
			go.AddComponent<PolygonMesh>().material = NewMaterial();
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(7, Area(mesh), 3);
		for (int i = 0; i < mesh.triangles.Length; i += 3)
		{
			Vector2 c = Centroid(mesh, i);
			Assert.False(c.x > 1 && c.x < 2 && c.y > 1, "triangle in the notch");
		}
		AllClockwise(mesh);
		// The script is expected to disable its source collider once the mesh is built.
		Assert.False(go.GetComponent<PolygonCollider2D>().enabled);
	}

	[Fact]
	public void PolygonMeshExtrudeFillsItsBoxAndFraysTheEdgesInLocalSpace()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("water", 3, 3);
			go.transform.rotation = Quaternion.Euler(0, 0, 90);
			// Vertices are local, so the 90° rotation and the x scale of 2 don't change the box:
			// the fill covers 4 by 2, signed area -8, and a fray of 0.1 puts the extremes at y 1.1
			// and x -2.1.
			go.transform.localScale = new Vector3(2, 1, 1);
			go.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
			var s = go.AddComponent<PolygonMeshExtrude>();
			s.material = NewMaterial();
			s.extrudeMin = s.extrudeMax = 0.1f;
			s.distanceMin = s.distanceMax = 0.5f;
			s.meshColor = Color.blue;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices; int[] t = mesh.triangles;
		float fill = 0;
		// The fill is taken as the last two triangles, six indices; clockwise winding makes their
		// summed signed area negative.
		for (int i = t.Length - 6; i < t.Length; i += 3) fill += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z / 2;
		Assert.Equal(-8, fill, 3);
		Assert.Equal(1.1f, v.Max(p => p.y), 3);
		Assert.Equal(-2.1f, v.Min(p => p.x), 3);
		Assert.All(mesh.colors, c => Assert.Equal(Color.blue, c));
		Near(3, 3, go.transform.position);
	}

	[Fact]
	public void PolygonMeshExtrudeGivesEachTriangleOfAnExtrudedOnlyMeshOneColour()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("rock", 0, 0);
			go.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
			var s = go.AddComponent<PolygonMeshExtrude>();
			s.material = NewMaterial();
			// With no basic fill and the two-colour mode, the colour array must have one entry per
			// triangle index, and the three entries of each triangle must match.
			s.createBasicMesh = false;
			s.colorEachTriangleRandomColorOfTwo = true;
			s.meshColor = Color.red;
			s.meshColor2 = Color.blue;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Color[] c = mesh.colors;
		Assert.Equal(mesh.triangles.Length, c.Length);
		for (int i = 0; i < c.Length; i += 3)
			Assert.True(c[i].Equals(c[i + 1]) && c[i].Equals(c[i + 2]), "triangle " + i / 3 + " has two colours");
	}

	[Fact]
	public void TileMeshLaysPaddedTilesAcrossItsScaleAndRebuildsOnResize()
	{
		EngineLoop.Reset();
		GameObject go = null;
		TileMesh tile = null;
		EngineLoop.Build(() =>
		{
			go = Make("trigger", 0, 0, "triggerGood");
			go.transform.localScale = new Vector3(5, 1, 1);
			tile = go.AddComponent<TileMesh>();
			// The expected values treat scale 5 as two tiles of width 2 with 0.5 padding between
			// them, 4.5 in all, mapped onto the unit local width: tiles span -0.5 to -gap/2 and
			// gap/2 to 0.5 with gap 0.5 / 4.5, so there are 8 vertices and the area is 1 - gap.
			tile.imageRenderSize = new Vector2(2, 1);
			tile.renderPadding = new Vector2(0.5f, 0);
			tile.colorGood = Color.red;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		Assert.Equal(8, v.Length);
		float gap = 0.5f / 4.5f;
		Assert.Equal(-0.5f, v[0].x, 4);
		Assert.Equal(-gap / 2, v[1].x, 4);
		Assert.Equal(gap / 2, v[4].x, 4);
		Assert.Equal(0.5f, v[5].x, 4);
		Assert.Equal(1 - gap, Area(mesh), 4);
		Assert.Equal(Color.red, mesh.colors[0]);
		// The second tile takes colorGood2, so good tiles alternate two colours.
		Assert.Equal(tile.colorGood2, mesh.colors[4]);
		// Doubling the scale to 10 must trigger a rebuild on the next frame with four tiles, 16
		// vertices.
		go.transform.localScale = new Vector3(10, 1, 1);
		EngineLoop.Frame();
		Assert.Equal(16, go.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
	}

	[Fact]
	public void DelaunayMeshCoversTheOutlineAndLeavesAUShapedHoleEmpty()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("rock", 0, 0);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			var d = go.AddComponent<DelaunayDemo>();
			GameObject outline = Make("outline", 0, 0), hole = Make("hole", 0, 0);
			outline.transform.parent = hole.transform.parent = go.transform;
			var o = outline.AddComponent<PolygonCollider2D>();
			o.points = new[] { new Vector2(-5, -5), new Vector2(5, -5), new Vector2(5, 5), new Vector2(-5, 5) };
			var h = hole.AddComponent<PolygonCollider2D>();
			// The hole is a 4x4 square with a 2-wide, 3-deep slot cut from its top (x -1 to 1, y
			// -1 to 2), so it has area 16 - 6 = 10 and the mesh 100 - 10 = 90.
			h.points = new[] { new Vector2(-2, -2), new Vector2(2, -2), new Vector2(2, 2), new Vector2(1, 2),
				new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 2), new Vector2(-2, 2) };
			d.outlines = new[] { o };
			d.holes = new[] { h };
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(90, Area(mesh), 2);
		for (int i = 0; i < mesh.triangles.Length; i += 3)
		{
			Vector2 c = Centroid(mesh, i);
			// The condition picks points in the U's solid part, the 4x4 square minus the slot.
			Assert.False(Mathf.Abs(c.x) < 2 && Mathf.Abs(c.y) < 2 && (Mathf.Abs(c.x) > 1 || c.y < -1), "triangle in the hole");
		}
		AllClockwise(mesh);
		// A vertex well inside the outline and away from the hole shows that interior points were
		// added, not only the outline and hole corners.
		Assert.Contains(mesh.vertices, p => Mathf.Abs(p.x) < 4.9f && Mathf.Abs(p.y) < 4.9f && (Mathf.Abs(p.x) > 2.1f || Mathf.Abs(p.y) > 2.1f));
		// The generated colours are expected to keep red between 0.8 and 1.
		Assert.All(mesh.colors, c => Assert.InRange(c.r, 0.8f, 1f));
	}

	[Fact]
	public void DelaunayMeshFillsAnEdgeColliderOutlineWithExtraEdgePoints()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("rock", 0, 0);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			var d = go.AddComponent<DelaunayDemo>();
			var o = Make("outline", 0, 0).AddComponent<EdgeCollider2D>();
			o.transform.parent = go.transform;
			o.points = new[] { new Vector2(-5, -5), new Vector2(5, -5), new Vector2(5, 5), new Vector2(-5, 5) };
			d.outlinesEdgeColliders = new[] { o };
			// Points added every 1 unit along the edges must give interior vertices while the
			// 10x10 area stays 100.
			d.AdditionalPointsDistance = 1;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(100, Area(mesh), 2);
		Assert.Contains(mesh.vertices, p => Mathf.Abs(p.x) < 4.9f && Mathf.Abs(p.y) < 4.9f);
	}

	[Fact]
	public void RocketBodyMeshIsACheckeredGridThatBreaksIntoPiecesSkippingClearCells()
	{
		EngineLoop.Reset();
		GameObject go = null;
		MeshCreateFromPoints body = null;
		int generated = 0;
		EngineLoop.Build(() =>
		{
			body = RocketBody();
			go = body.gameObject;
			body.points = new Vector3[9];
			// Point i sits in column i % 3 and row i / 3, a 3x3 grid from (-1, 1) to (1, -1): four
			// unit quads, area 4.
			for (int i = 0; i < 9; i++) body.points[i] = new Vector3(i % 3 - 1, 1 - i / 3, 0);
			body.colorizeMode = MeshCreateFromPoints.ColorizeMode.ColorQuadsInCheckersPatternColorOfTwo;
			body.meshColor = Color.red;
			body.meshColor2 = Color.clear;
			body.breakingMeshMode = MeshCreateFromPoints.BreakingMeshMode.BreakOnPairedTriangles;
			body.onMeshGenerated += () => generated++;
		});
		EngineLoop.Frame();
		Mesh mesh = body.meshFilter.sharedMesh;
		Assert.Equal(1, generated);
		Assert.Equal(4, Area(mesh), 4);
		// Each quad has 6 vertices, so q * 6 is the first vertex of quad q; the checkers give red,
		// clear, clear, red row by row.
		Assert.Equal(new[] { Color.red, Color.clear, Color.clear, Color.red }, Enumerable.Range(0, 4).Select(q => mesh.colors[q * 6]));

		var pieces = body.BreakMeshOnParts();
		// Clear quads are skipped and each pair of triangles makes one piece, so only the two red
		// quads break off, centred at (-0.5, 0.5) and (0.5, -0.5).
		Assert.Equal(2, pieces.Count);
		foreach (var (piece, cx, cy) in new[] { (pieces[0], -0.5f, 0.5f), (pieces[1], 0.5f, -0.5f) })
		{
			// Each piece must be a child of the body, tagged, with its own Rigidbody2D, a 4-point
			// collider and a unit-area mesh.
			Assert.Same(go.transform, piece.transform.parent);
			Assert.Equal("rocketPiece", piece.tag);
			Assert.NotNull(piece.GetComponent<Rigidbody2D>());
			Vector2[] outline = piece.GetComponent<PolygonCollider2D>().points;
			Assert.Equal(4, outline.Length);
			Near(cx, cy, (Vector3)(outline.Aggregate((a, b) => a + b) / 4));
			Assert.Equal(1, Area(piece.GetComponent<MeshFilter>().sharedMesh), 4);
		}
	}

	[Fact]
	public void RocketBodyMeshLeftUncolouredBreaksIntoAPiecePerTriangle()
	{
		EngineLoop.Reset();
		MeshCreateFromPoints body = null;
		EngineLoop.Build(() =>
		{
			body = RocketBody();
			body.CreatePoints();
			body.colorizeMode = MeshCreateFromPoints.ColorizeMode.DontColor;
		});
		EngineLoop.Frame();
		// Uncoloured, no quad is skipped and every triangle becomes its own piece: the points from
		// CreatePoints are expected to give 8.
		Assert.Equal(8, body.BreakMeshOnParts().Count);
	}

	[Fact]
	public void SmoothGridColouringGivesEachGridPointOneColour()
	{
		EngineLoop.Reset();
		MeshCreateFromPoints body = null;
		EngineLoop.Build(() =>
		{
			body = RocketBody();
			body.widthCellsCount = 3;
			// widthCellsCount 3 reads the 12 points as a 4x3 grid of 3 by 2 cells; at 6 vertices
			// per quad that makes 36 vertices.
			body.points = new Vector3[12];
			for (int i = 0; i < 12; i++) body.points[i] = new Vector3(i % 4, -(i / 4), 0);
			body.colorizeMode = MeshCreateFromPoints.ColorizeMode.ColorEachDiffPosVerticeRandomColorOfTwo;
			body.meshColor = Color.red;
			body.meshColor2 = Color.blue;
		});
		EngineLoop.Frame();
		Mesh mesh = body.meshFilter.sharedMesh;
		Vector3[] v = mesh.vertices; Color[] c = mesh.colors;
		Assert.Equal(36, v.Length);
		// Vertices are grouped by position, and every vertex at the same grid point must carry
		// that point's colour.
		foreach (var corner in Enumerable.Range(0, v.Length).GroupBy(i => v[i]))
			Assert.All(corner, i => Assert.Equal(c[corner.First()], c[i]));
	}

	[Fact]
	public void CircleMeshIsAFanWithOpaqueCentreAndFadedRim()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("glow", 0, 0);
			var c = go.AddComponent<CircleMeshScript>();
			c.meshFilter = go.AddComponent<MeshFilter>();
			c.meshRenderer = go.AddComponent<MeshRenderer>();
			c.numberOfVertices = 8;
			c.edgeAlpha = 0.2f;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// 8 rim vertices make a fan of 8 triangles, 24 indices.
		Assert.Equal(24, mesh.triangles.Length);
		// A regular octagon of radius 0.5 has area 8 × ½ × 0.5² × sin 45° = √0.5, about 0.707.
		Assert.Equal(Mathf.Sqrt(0.5f), Area(mesh), 4);
		Assert.All(mesh.vertices.Skip(1), p => Assert.Equal(0.5f, p.magnitude, 4));
		// Vertex 0 is the centre at full alpha; every rim vertex takes edgeAlpha.
		Assert.Equal(1, mesh.colors[0].a);
		Assert.All(mesh.colors.Skip(1), c => Assert.Equal(0.2f, c.a));
		AllClockwise(mesh);
	}

	[Fact]
	public void DepthWallExtrudesEachEdgeBackAndShadesItByFacing()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("wall", 0, 0);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			var w = go.AddComponent<ExtrudeDepthWall>();
			var poly = go.AddComponent<PolygonCollider2D>();
			poly.points = new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) };
			w.outlinesInfos = new[] { new ExtrudeDepthWall.PolygonExtrudeInfo { polygon = poly } };
			w.generateMeshOnStart = true;
			w.topColor = Color.white;
			w.bottomColor = Color.black;
		});
		EngineLoop.Frame();
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// Each of the square's four edges gives 4 vertices and 2 triangles, 16 vertices and 24
		// indices, with the extruded back vertices at z 5.
		Assert.Equal(16, mesh.vertices.Length);
		Assert.Equal(24, mesh.triangles.Length);
		Assert.Equal(5, mesh.vertices[2].z);
		Color[] c = mesh.colors;
		// The first edge runs up the left side and gets the mean of the top and bottom colours;
		// the top edge, from vertex 4, gets topColor and the bottom edge, from vertex 12,
		// bottomColor.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), c[0]);
		Assert.Equal(Color.white, c[4]);
		Assert.Equal(Color.black, c[12]);
	}

	[Fact]
	public void FaceColouringGivesEachFlatFaceOneColourOnANewMesh()
	{
		EngineLoop.Reset();
		// A fixed seed makes the random face colours repeatable, so the two faces can be required
		// to differ.
		Random.InitState(7);
		var shared = new Mesh();
		// Two flat quads of two triangles each, one in the z = 0 plane and one tilted, with no
		// vertex shared between triangles.
		shared.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0),
			new Vector3(1, 0, 0), new Vector3(2, 0, 1), new Vector3(2, 1, 1), new Vector3(1, 0, 0), new Vector3(2, 1, 1), new Vector3(1, 1, 0) };
		shared.triangles = Enumerable.Range(0, 12).ToArray();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("crystal", 0, 0);
			go.AddComponent<MeshFilter>().sharedMesh = shared;
			go.AddComponent<MeshRenderer>();
			var s = go.AddComponent<ColorizeFacesOfMeshScript>();
			s.meshColor = Color.red;
			s.meshColor2 = Color.blue;
		});
		EngineLoop.Frame();
		Color[] c = go.GetComponent<MeshFilter>().sharedMesh.colors;
		// The shared mesh must stay without colours, so the script colours a new mesh assigned to
		// the filter.
		Assert.Empty(shared.colors);
		Assert.All(c.Take(6), x => Assert.Equal(c[0], x));
		Assert.All(c.Skip(6), x => Assert.Equal(c[6], x));
		Assert.NotEqual(c[0], c[6]);
		// Red and blue both have green 0, so every face colour must too.
		Assert.All(c, x => Assert.Equal(0, x.g));
	}
}
