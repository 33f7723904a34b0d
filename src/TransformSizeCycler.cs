/*
 * Each frame, scales the object to its Start scale times one plus a wave value that
 * evaluateWaveFunction derives from the current time.
 */
using UnityEngine;
using Prime31;

public class TransformSizeCycler : MonoBehaviour {

	public SLKWaveFunctions waveFunction;
	[Range(0.05f, 2f)]
	public float amplitude = 1f;
	[Tooltip("cycles per second")]
	[Range(0.01f, 30f)]
	public float frequency = 0.5f;
	[Tooltip("This value is added to the final result")]
	public float offset = 0f;
	[Tooltip("start point in wave function")]
	[Range(0f,1f)]
	public float phase = 0.0f;

	private Vector3 startScale;

	void Start () {
		startScale = transform.localScale;
	}

	// Update is called once per frame
	void Update () {
		transform.localScale = startScale * (1f + evaluateWaveFunction());
	}

	private float evaluateWaveFunction() {
		// This gives the cycles elapsed, and every wave except Perlin noise keeps only the
		// fraction; time 3.2, phase 0 and frequency 0.5 give 1.6, then 0.6.
		float t = (Time.time + phase) * frequency;

		if (waveFunction != SLKWaveFunctions.PerlinNoise){
			t = t - Mathf.Floor(t);
		}

		float val = 1f;
		switch(waveFunction) {
		case SLKWaveFunctions.Sin:
			// With t from 0 to 1 this spans half a sine period, so the value stays between 0 and
			// 1.
			val = Mathf.Sin(1f * t * Mathf.PI);
			break;
		case SLKWaveFunctions.Triangle:
			if (t < 0.5f) {
				val = 4f * t - 1f;
			} else {
				val = -4f * t + 3f;
			}
			break;
		case SLKWaveFunctions.Square:
			if (t < 0.5f) {
				val = 1f;
			} else {
				val = -1f;
			}
			break;
		case SLKWaveFunctions.SawTooth:
			val = t;
			break;
		case SLKWaveFunctions.IntertedSawTooth:
			val = 1f - t;
			break;
		case SLKWaveFunctions.Random:
			val = 1f - Random.value * 2f;
			break;
		case SLKWaveFunctions.PerlinNoise:
			val = Mathf.PerlinNoise(phase, t);
			break;
		}

		return val * amplitude + offset;
	}
}
