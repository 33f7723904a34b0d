// Stand-in for Unity's Mesh, CombineInstance and MeshFilter (engine not available here): mesh data held and recomputed, never drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector2[] uv { get { return Copy(uv0); } set { uv0 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uv1); } set { uv1 = Copy(value); } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
		/// <summary>
		/// Indices are not checked against the vertex count here, while Unity's triangles setter
		/// refuses indices that point past the vertices.
		/// </summary>
		public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }

		public void SetVertices(List<Vector3> inVertices) { verts = inVertices.ToArray(); }
		/// <summary>
		/// The submesh argument is ignored and the list replaces all triangles, unlike Unity, which
		/// sets only the given submesh.
		/// </summary>
		public void SetTriangles(List<int> inTriangles, int submesh) { tris = inTriangles.ToArray(); }
		public void MarkDynamic() { }
		public void Clear() { verts = norms = new Vector3[0]; uv0 = uv1 = new Vector2[0]; cols = new Color[0]; tris = new int[0]; }

		/// <summary>
		/// Empty here, and the stub keeps no bounds, while Unity recomputes the mesh's bounding
		/// volume from its vertices.
		/// </summary>
		public void RecalculateBounds() { }

		// Each vertex gets the normalized sum of the normals of the faces that use it.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = verts[tris[i]], f = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a).normalized;
				n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		// Merges all meshes into one (submeshes merged), each transformed by its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			var v = new List<Vector3>(); var n = new List<Vector3>(); var u = new List<Vector2>(); var u2 = new List<Vector2>(); var c = new List<Color>(); var t = new List<int>();
			bool hv = false, hn = false, hu = false, hu2 = false, hc = false;
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh; Matrix4x4 mx = ci.transform;
				int count = m.verts.Length, offset = v.Count;
				Append(v, m.verts, count, Vector3.zero, ref hv, p => mx.MultiplyPoint3x4(p));
				Append(n, m.norms, count, Vector3.zero, ref hn, d => mx.MultiplyVector(d).normalized);
				Append(u, m.uv0, count, Vector2.zero, ref hu, null);
				Append(u2, m.uv1, count, Vector2.zero, ref hu2, null);
				Append(c, m.cols, count, Color.white, ref hc, null);
				foreach (int i in m.tris) t.Add(i + offset);
			}
			verts = v.ToArray(); tris = t.ToArray();
			norms = hn ? n.ToArray() : new Vector3[0];
			uv0 = hu ? u.ToArray() : new Vector2[0];
			uv1 = hu2 ? u2.ToArray() : new Vector2[0];
			cols = hc ? c.ToArray() : new Color[0];
		}

		static void Append<T>(List<T> into, T[] a, int count, T fill, ref bool any, Func<T, T> map)
		{
			any |= a.Length > 0;
			for (int i = 0; i < count; i++) into.Add(i < a.Length ? (map == null ? a[i] : map(a[i])) : fill);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared, own;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		// The first read of a shared mesh gives this filter its own copy.
		public Mesh mesh
		{
			get { if (shared != null && own != shared) own = shared = Instantiate(shared); return shared; }
			set { shared = own = value; }
		}
		internal override void OnAttached() { own = null; }
	}
}
