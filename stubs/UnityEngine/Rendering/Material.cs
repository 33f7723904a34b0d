// Stand-in for Unity's Material, Shader, RenderSettings and QualitySettings (engine not available here): properties stored and read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();

		public Material(Shader shader) { this.shader = shader; color = Color.white; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<int, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { colors[nameID] = value; }
		public Color GetColor(string name) { colors.TryGetValue(Shader.PropertyToID(name), out Color c); return c; }
		public void SetFloat(string name, float value) { floats[Shader.PropertyToID(name)] = value; }
		public float GetFloat(string name) { floats.TryGetValue(Shader.PropertyToID(name), out float f); return f; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<int, Color> globalColors = new Dictionary<int, Color>();

		/// <summary>
		/// Unlike Unity, where Shader.Find gives null for a shader it cannot find, this stub always
		/// returns a new Shader with the given name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
		public static void SetGlobalColor(string name, Color value) { globalColors[PropertyToID(name)] = value; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}
}
