// Stand-in for Unity's 2D colliders and PhysicsMaterial2D (engine not available here): shapes the plain 2D step tests by their world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public float density { get; set; } = 1f;
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody2D rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; }
				return null;
			}
		}
		public Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				float z = transform.position.z, r = Pad();
				Vector2 lo = new Vector2(float.MaxValue, float.MaxValue), hi = -lo;
				foreach (Vector2 p in Shape()) { Vector2 w = m.MultiplyPoint3x4(p + offset); lo = Vector2.Min(lo, w); hi = Vector2.Max(hi, w); }
				if (lo.x > hi.x) return new Bounds(transform.position, Vector3.zero);
				var b = new Bounds();
				b.SetMinMax(new Vector3(lo.x - r, lo.y - r, z), new Vector3(hi.x + r, hi.y + r, z));
				return b;
			}
		}

		internal virtual IEnumerable<Vector2> Shape() { yield break; }
		internal virtual float Pad() { return 0f; }
		internal virtual float Area() { return 0f; }
		internal float Scale() { Vector3 s = transform.lossyScale; return Mathf.Abs(s.x * s.y); }
		// World position of the middle of the shape.
		internal Vector2 Centre()
		{
			// The middle is the centre of the points' box, not the area centroid that Unity's
			// physics uses. So a triangle at (0,0), (1,0), (0,1) gets its centre of mass at
			// (0.5,0.5) here, against (1/3,1/3) in Unity.
			Vector2 lo = new Vector2(float.MaxValue, float.MaxValue), hi = -lo;
			foreach (Vector2 p in Shape()) { lo = Vector2.Min(lo, p); hi = Vector2.Max(hi, p); }
			return transform.TransformPoint(lo.x > hi.x ? offset : (lo + hi) * 0.5f + offset);
		}
		internal static float PolygonArea(Vector2[] p)
		{
			float a = 0f;
			for (int i = 0; i < p.Length; i++) a += Physics2D.Cross(p[i], p[(i + 1) % p.Length]);
			return Mathf.Abs(a) * 0.5f;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override IEnumerable<Vector2> Shape()
		{
			Vector2 h = size * 0.5f;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
		}
		internal override float Area() { return Mathf.Abs(size.x * size.y) * Scale(); }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override IEnumerable<Vector2> Shape() { yield return Vector2.zero; }
		internal override float Pad() { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
		internal override float Area() { return Mathf.PI * Pad() * Pad(); }
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[][] paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
		public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
		public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
		public void SetPath(int index, Vector2[] path) { paths[index] = path == null ? new Vector2[0] : (Vector2[])path.Clone(); }
		internal override IEnumerable<Vector2> Shape() { foreach (Vector2[] p in paths) foreach (Vector2 v in p) yield return v; }
		internal override float Area() { float a = 0f; foreach (Vector2[] p in paths) a += PolygonArea(p); return a * Scale(); }
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		Vector2[] path = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		public Vector2[] points { get { return (Vector2[])path.Clone(); } set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		internal override IEnumerable<Vector2> Shape() { return path; }
	}
}
