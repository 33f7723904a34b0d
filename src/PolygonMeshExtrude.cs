using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Main purpose of PolygonMesh and PolygonMeshExtrude is to provide mesh for platforms, rocks, water etc.
// WARNING: main disadvantage is that both use own Triangulator - which unfortunetlly have some issues and is not perfect. 
[ExecuteInEditMode]
public class PolygonMeshExtrude : MonoBehaviour
{
    public Material material;
    MeshRenderer meshRenderer = null;
    MeshFilter filter = null;

	public float extrudeMin;
    public float extrudeMax = 0.2f;
    public float distanceMin = 0.2f;
    public float distanceMax = 0.5f;
    public string sortinLayerName;
    public int sortinLayerID;

	public bool extrudeMesh = true;
	public bool createBasicMesh = true;

	[Tooltip("If false - will color mesh to meshColor. If true - will color each triangle in random color between meshColor and meshColor2")]
	public bool colorEachTriangleRandomColorOfTwo = false;
	public Color meshColor;
	public Color meshColor2;

	public enum ExtrudeAlgorithms {UsualRandom, EachSecondZero}
	public ExtrudeAlgorithms extrudeAlgorithm;

	// Use this for initialization
	void Start()
    {
        ProcessMeshCreation();
    }

    public void ProcessMeshCreation()
    {
        Vector2[] points = null;


		// Only an exact PolygonCollider2D or BoxCollider2D type gives an outline; subclasses and
		// other collider types fall through to the log and return.
		Collider2D collider = GetComponent<Collider2D>();

		if (collider != null && collider.GetType() == typeof(PolygonCollider2D))
		{
			points = ((PolygonCollider2D)collider).points;
		}
		else if(collider != null && collider.GetType() == typeof(BoxCollider2D))
		{
			BoxCollider2D boxCol = (BoxCollider2D)collider;
			Vector2 size = boxCol.size;
			Vector2 offset = boxCol.offset;
			float top = offset.y + size.y / 2;
			float bottom = offset.y - size.y / 2;
			float left = offset.x - size.x / 2;
			float right = offset.x + size.x / 2;
			Vector3 p1 = new Vector2(left, top);
			Vector3 p2 = new Vector2(right, top);
			Vector3 p3 = new Vector2(left, bottom);
			Vector3 p4 = new Vector2(right, bottom);
			
			// Order is top-left, top-right, bottom-right, bottom-left, so the box forms a closed
			// loop instead of crossing itself.
			points = new Vector2[4] { p1, p2, p4, p3 };
		}

		if (points == null)
		{
			Debug.Log("No collider found");
			return;
		}

		if (meshRenderer == null && GetComponent<MeshRenderer>() == null)
		{
			meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		}
		// Always read back from the object, so a renderer added earlier or already present is the
		// one used.
		meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.material = material;

		if (filter == null && GetComponent<MeshFilter>() == null)
		{
			filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		}
		filter = GetComponent<MeshFilter>();

		if (extrudeMesh == true && createBasicMesh == true )
		{
			Mesh msh = CreateExtrudeMesh(points);
			Mesh msh2 = CreateMesh (points, new Vector2());

			List<Mesh> meshes = new List<Mesh>();
			meshes.Add(msh);
			meshes.Add(msh2);
			filter.mesh = combineMeshes(meshes);
		}
		else if(createBasicMesh == true)
		{
			filter.mesh = CreateMesh(points, new Vector2());
		}
		else if(extrudeMesh == true)
		{
			filter.mesh = CreateExtrudeMesh(points);
		}
		else
		{
			filter.mesh = new Mesh();
		}

		// Splits the mesh so every triangle has its own three vertices. Shared vertices would
		// blend colours between neighbouring triangles.
		if(colorEachTriangleRandomColorOfTwo == true)
		{
			Vector3[] vertices = new Vector3[filter.sharedMesh.triangles.Length];
			Vector2[] uvs = new Vector2[filter.sharedMesh.triangles.Length];
			Vector3[] normals = new Vector3[filter.sharedMesh.triangles.Length];
			int [] triangles = new int[filter.sharedMesh.triangles.Length];

			for(int i = 0; i < filter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = filter.sharedMesh.vertices[filter.sharedMesh.triangles[i]];
				// The extruded mesh alone has no UVs; its split vertices get zero UVs.
				uvs[i] = filter.sharedMesh.uv.Length > 0 ? filter.sharedMesh.uv[filter.sharedMesh.triangles[i]] : Vector2.zero;
				normals[i] = filter.sharedMesh.normals[filter.sharedMesh.triangles[i]];
				triangles[i] = i;
			}

			filter.sharedMesh.vertices = vertices;

			filter.sharedMesh.uv = uvs;

			filter.sharedMesh.normals = normals;
			filter.sharedMesh.triangles = triangles;

			Color[] colors = new Color[filter.sharedMesh.vertices.Length];

			// Colours are written three vertices at a time, one random colour per triangle.
			for (int i = 0; i < filter.sharedMesh.vertices.Length - 2; i += 3)
			{
				Color randomColor = Color.Lerp(meshColor, meshColor2, Random.Range(0f,1f));

				colors[i] = randomColor;
				colors[i + 1] = randomColor;
				colors[i + 2] = randomColor;
			}

			filter.sharedMesh.colors = colors;

		}
		else
		{
			Color[] colors = new Color[filter.sharedMesh.vertices.Length];

			for (int i = 0; i < filter.sharedMesh.vertices.Length; i++)
			{
				colors[i] = meshColor;
			}

			filter.sharedMesh.colors = colors;
		}

		filter.sharedMesh.name = "CreatedMesh";
		meshRenderer.sortingLayerName = sortinLayerName;
        meshRenderer.sortingOrder = sortinLayerID;
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;
        meshRenderer.useLightProbes = false;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }

    public Mesh combineMeshes(List<Mesh> meshes)
    {
        // The object is moved to the origin for the duration of the combine. Both meshes are built
        // in local space from the collider's points, so they are merged unchanged; the renderer
        // applies the object's position, rotation and scale once.
        Vector3 oldPosition = gameObject.transform.position;
        gameObject.transform.position = Vector3.zero;

        CombineInstance[] combine = new CombineInstance[meshes.Count];
        int i = 0;
        foreach (Mesh msh in meshes)
        {
            combine[i].mesh = msh;
            combine[i].transform = Matrix4x4.identity;
            i++;
        }

        Mesh mesh = new Mesh();
        mesh.CombineMeshes(combine);

        gameObject.transform.position = oldPosition;
        return mesh;
    }
    
    /// <summary>
    /// Walks each edge of the closed outline and adds vertex pairs on both sides of it, randomly
    /// offset, to build a jagged strip.
    /// </summary>
    public Mesh CreateExtrudeMesh(Vector2[] poly)
    {
        Mesh msh = new Mesh();

        List<Vector3> verticies = new List<Vector3>();
        // For each index generate a new Vertex in the correct directions
        for (int j = 0; j < poly.Length; j++)
        {
            // p1 is the first point, p2 is the second
            Vector3 p1 = poly[j];
            Vector3 p2;
            if (j == poly.Length - 1)
            {
                p2 = poly[0];
            }
            else
            {
                p2 = poly[j + 1];
            }
            // Next we find a vector of the direction of the two points, then create normal vectors, normalised
            // These normal vectors are then added or subtracted to the original points p1 and p2
            Vector3 dir = p2 - p1;
            // Perpendicular to the edge. norm2 is its opposite, so each pair of vertices lies on
            // both sides of the outline.
            Vector3 norm = new Vector3(dir.y * -1, dir.x);
            Vector3 norm2 = new Vector3(norm.x * -1, norm.y * -1);
            
			int extrudeCount = 0;
            float extr = Random.Range(extrudeMin, extrudeMax);
            // Edge ends use zero offset so neighbouring edges meet at the original corner points.
            verticies.Add(new Vector3(p1.x, p1.y) + norm.normalized * 0);
            verticies.Add(new Vector3(p1.x, p1.y) + norm2.normalized * 0);
			extrudeCount++;
            bool reachedEnd = false;
            // Iterate down the line and add points with the same normal, but flipped to make a simple rectangle.
            while (!reachedEnd)
            {
				float distance = Random.Range(distanceMin, distanceMax);

                // Please note that this extrusion works best with very smooth lines.
                // Sharp points will always be smoothed out.
				if (extrudeAlgorithm == ExtrudeAlgorithms.UsualRandom)
				{
					extr = Random.Range(extrudeMin, extrudeMax);
				}
				else if (extrudeAlgorithm == ExtrudeAlgorithms.EachSecondZero)
				{
					// extrudeCount is 1 on the first step, so the offset is random on odd steps
					// and zero on even steps.
					if(extrudeCount % 2 == 0)
					{
						extr = 0 ;
					}
					else
					{
						extr = Random.Range(extrudeMin, extrudeMax);
					}
				}

                // The loop stops when the remaining length falls to the random step or below; the
                // final segment ends exactly at p2.
                if ((p2 - p1).sqrMagnitude > distance * distance)
                {
                    p1 += dir.normalized * distance;
                    verticies.Add(p1 + norm.normalized * extr);
                    verticies.Add(p1 + norm2.normalized * extr);
                }
                else
                {
                    reachedEnd = true;
                    verticies.Add(new Vector3(p2.x, p2.y) + norm.normalized * 0);
                    verticies.Add(new Vector3(p2.x, p2.y) + norm2.normalized * 0);
				}
				extrudeCount++;
			}
        }
        // Once all of the vertices have been created, we can create the triangles
        Vector3[] verticesArr = verticies.ToArray();
        // Each consecutive pair of vertex pairs forms a quad of two triangles. For example, 3
        // pairs give 6 vertices and 12 indices.
        int[] tri = new int[(verticesArr.Length - 2) * 3];

        for (int i = 0; i < verticesArr.Length-3; i += 2)
        {
            tri[i * 3] = i + 0;
            tri[i * 3 + 1] = i + 1;
            tri[i * 3 + 2] = i + 3;
            tri[i * 3 + 3] = i + 0;
            tri[i * 3 + 4] = i + 2;
            tri[i * 3 + 5] = i + 3;
        }
        msh.vertices = verticesArr;
        msh.triangles = tri;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        return msh;
    }

	/// <summary>
	/// Same fill as PolygonMesh but always on a fresh mesh, so the index offset below is zero.
	/// </summary>
	public Mesh CreateMesh(Vector2[] vertices2D, Vector2 posShift)
	{
		Mesh msh = new Mesh();

		//Use the triangulator to get indices for creating triangles
		Triangulator tr = new Triangulator(vertices2D);
		int[] indices = tr.Triangulate();

		// A polygon collider comes with it's own list of vertices.
		// That said the Triangulator has exactly the same array so you should be able
		// to use the Triangultor's array as well.
		Vector3[] vertices = new Vector3[vertices2D.Length];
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

		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = indices[i] + msh.vertices.Count();
		}
		msh.vertices = msh.vertices.Concat(vertices).ToArray();
		msh.triangles = msh.triangles.Concat(indices).ToArray();

		Vector2[] uvs = new Vector2[vertices.Length];
		for (int i = 0; i < uvs.Length; i++)
		{
			uvs[i] = new Vector2((vertices[i].x - minX) / (maxX - minX), (vertices[i].y - minY) / (maxY - minY));
		}

		msh.uv = uvs ;
		msh.RecalculateNormals();
		msh.RecalculateBounds();

		return msh;
	}
}
