/*
 * Rotates this object about Z toward one of three angles set by how many of the rocket's engines
 * fire, adding a Perlin-noise wobble that grows toward the right limit. Updates stop once the
 * rocket has exploded.
 */
using UnityEngine;

public class SteamArrowScript : MonoBehaviour {
	public RocketScript rocketScript;
	public float LeftAngleLimit;
	public float RightAngleLimit;
	public float AngleChangeSpeedPerSecond;
	public float WobbleNoiseFrequency;
	public float MinWobble;
	public float MaxWobble;

	private float currentAngle;
	private float currentAngleTarget;

	// Use this for initialization
	void Start () {
		currentAngleTarget = LeftAngleLimit;
		currentAngle = currentAngleTarget;
		transform.localRotation = Quaternion.Euler (0, 0, currentAngle);
	}
	
	// Update is called once per frame
	void Update () {
		if (rocketScript.isRocketExploded) {
			return;
		}

		if (rocketScript.isLeftEngineFiring && rocketScript.isRightEngineFiring) {
			currentAngleTarget = RightAngleLimit;
		} else if (rocketScript.isLeftEngineFiring || rocketScript.isRightEngineFiring) {
			currentAngleTarget = 0f;
		} else {
			currentAngleTarget = LeftAngleLimit;
		}

		// Each frame covers a deltaTime*AngleChangeSpeedPerSecond fraction of the remaining gap,
		// so motion slows near the target.
		currentAngle = Mathf.Clamp (
			currentAngle + (currentAngleTarget - currentAngle) * Time.deltaTime * AngleChangeSpeedPerSecond,
			Mathf.Min(RightAngleLimit, currentAngleTarget),
			Mathf.Max(LeftAngleLimit, currentAngleTarget)
		);

		// 0 at LeftAngleLimit and 1 at RightAngleLimit, e.g. limits 60 and -60 with angle 0 give
		// 0.5, a wobble midway between MinWobble and MaxWobble.
		float normalizedCurrentAngle = (LeftAngleLimit - currentAngle) / (LeftAngleLimit - RightAngleLimit);

		float currentWobble = MinWobble + (MaxWobble - MinWobble) * normalizedCurrentAngle;

		// Perlin noise in 0..1 is remapped to -1..1 so the wobble swings both ways.
		transform.localRotation = Quaternion.Euler (0, 0, currentAngle + (Mathf.PerlinNoise (0f, Time.time * WobbleNoiseFrequency) * 2f - 1f) * currentWobble);

	}
}
