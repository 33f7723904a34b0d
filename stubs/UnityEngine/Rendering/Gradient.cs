// Stand-in for Unity's Gradient (engine not available here): blended colour and alpha keys.
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// Unlike Unity's Gradient, this stub has no colorKeys, alphaKeys or SetKeys, and its keys
		/// start as opaque white at times 0 and 1.
		/// </summary>
		GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = colors[0].color;
			for (int i = 0; i < colors.Length; i++)
			{
				if (time <= colors[i].time) { if (i > 0) c = Color.Lerp(colors[i - 1].color, colors[i].color, (time - colors[i - 1].time) / (colors[i].time - colors[i - 1].time)); break; }
				c = colors[i].color;
			}
			float a = alphas[0].alpha;
			for (int i = 0; i < alphas.Length; i++)
			{
				if (time <= alphas[i].time) { if (i > 0) a = Mathf.Lerp(alphas[i - 1].alpha, alphas[i].alpha, (time - alphas[i - 1].time) / (alphas[i].time - alphas[i - 1].time)); break; }
				a = alphas[i].alpha;
			}
			c.a = a;
			return c;
		}
	}
}
