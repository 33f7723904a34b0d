// Stand-in for Unity's Renderer and its kinds (engine not available here): settings held, nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
	public enum LightProbeUsage { Off = 0, BlendProbes = 1 }
	public enum ReflectionProbeUsage { Off, BlendProbes }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared, own;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }
		// The first read gives this renderer its own copy of the material.
		public Material material
		{
			get { if (shared != null && own != shared) own = shared = new Material(shared) { name = shared.name + " (Instance)" }; return shared; }
			set { sharedMaterial = value; }
		}
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
		public bool useLightProbes { get { return lightProbeUsage != LightProbeUsage.Off; } set { lightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; } }
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
		internal override void OnAttached() { own = null; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, Vector3.forward };
		public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float widthMultiplier { get; set; } = 1f;
		/// <summary>
		/// Empty because this stub keeps no trail points, while Unity's Clear removes the points
		/// the trail has built up.
		/// </summary>
		public void Clear() { }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}
}
