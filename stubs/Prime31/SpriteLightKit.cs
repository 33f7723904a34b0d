// Stand-in for the Sprite Light Kit: the camera light effect (plain; no renderer here), the colour cycler and its wave functions.
using UnityEngine;

namespace Prime31
{
	public enum SLKWaveFunctions { Sin, Triangle, Square, SawTooth, IntertedSawTooth, Random, PerlinNoise }

	/// <summary>
	/// Empty: no lighting is applied, unlike the kit's image effect.
	/// </summary>
	public class SpriteLightKitImageEffect : MonoBehaviour
	{
	}

	[RequireComponent(typeof(SpriteRenderer))]
	public class SpriteLightColorCycler : MonoBehaviour
	{
		public SLKWaveFunctions waveFunction;
		public float offset = 0f;
		public float amplitude = 1f;
		public float frequency = 0.5f;
		public float phase = 0f;

		SpriteRenderer spriteRenderer;
		Color baseColor;

		void Start()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
			baseColor = spriteRenderer.color;
		}

		void Update()
		{
			spriteRenderer.color = baseColor * evaluateWaveFunction();
		}

		float evaluateWaveFunction()
		{
			float t = (Time.time + phase) * frequency;
			if (waveFunction != SLKWaveFunctions.PerlinNoise)
				t -= Mathf.Floor(t);
			float val = 1f;
			switch (waveFunction)
			{
				case SLKWaveFunctions.Sin: val = Mathf.Sin(t * Mathf.PI); break;
				case SLKWaveFunctions.Triangle: val = t < 0.5f ? 4f * t - 1f : -4f * t + 3f; break;
				case SLKWaveFunctions.Square: val = t < 0.5f ? 1f : -1f; break;
				case SLKWaveFunctions.SawTooth: val = t; break;
				case SLKWaveFunctions.IntertedSawTooth: val = 1f - t; break;
				case SLKWaveFunctions.Random: val = 1f - Random.value * 2f; break;
				case SLKWaveFunctions.PerlinNoise: val = Mathf.PerlinNoise(phase, t); break;
			}
			return val * amplitude + offset;
		}
	}
}
