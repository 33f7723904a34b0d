using UnityEngine;
using Prime31;

public class TransformRotationCycler : MonoBehaviour {
	
	public SLKWaveFunctions waveFunction;
	public float amplitude = 1f;	//Z value
	[Tooltip("cycles per second")]
	[Range(0.01f, 30f)]
	public float frequency = 0.5f;
	[Tooltip("This value is added to the final result")]
	public float offset = 0f;
	[Tooltip("start point in wave function")]
	[Range(0f,1f)]
	public float phase = 0.0f;
	[Tooltip("1 - means we`ll update once in a second")]
	public float updateFrequency = 1f;	//1 - means we`ll update once in a second
	public Transform pivotPoint;

	private float startZAngle;
	private float lastTimeUpdated;

	void Start() {
		startZAngle = transform.eulerAngles.z;
	}

	void Update () {
		// Runs every 1/updateFrequency seconds, so 4 means every 0.25 s. A value of 0 never
		// updates.
		if (Time.time - lastTimeUpdated < 1f / updateFrequency) {
			return;
		}
		
		float angle = startZAngle + evaluateWaveFunction();

		// RotateAround adds its angle to the current rotation, so it is given the step from the
		// current angle; the object then swings about its start angle around the pivot.
		transform.RotateAround (pivotPoint.position, Vector3.forward, angle - transform.eulerAngles.z);

		lastTimeUpdated = Time.time;
	}
	
	private float evaluateWaveFunction() {
		float t = (Time.time + phase) * frequency;
		
		if (waveFunction != SLKWaveFunctions.PerlinNoise){
			// Periodic waves use only the fractional part of t. Perlin noise needs the raw value
			// to keep varying.
			t = t - Mathf.Floor(t);
		}
		
		float val = 1f;
		switch(waveFunction) {
		case SLKWaveFunctions.Sin:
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
