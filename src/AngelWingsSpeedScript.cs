/*
 * Sets the playback speed of every listed wing Animator from how many of the rocket's two engines
 * are firing, with none, one or both picking one of three inspector speeds.
 */
using UnityEngine;

public class AngelWingsSpeedScript : MonoBehaviour {

	public RocketScript rocketScript;
	public Animator[] animators;

	private int prevEnginesActive;

	public float WingAnimationSpeedEngines0 = 0.2f;
	public float WingAnimationSpeedEngines1 = 0.3f;
	public float WingAnimationSpeedEngines2 = 0.4f;

	void Start () {
		prevEnginesActive = -1;
	}
	
	void Update () {
		bool isLeftEngine = rocketScript.isLeftEngineFiring;
		bool isRightEngine = rocketScript.isRightEngineFiring;

		int enginesOn = (isLeftEngine ? 1 : 0) + (isRightEngine ? 1 : 0);

		if (enginesOn == prevEnginesActive) {
			return;
		}
		float animationSpeed;
		// With the defaults, both engines firing give 0.4, one gives 0.3 and none gives 0.2.
		if (enginesOn == 2) {
			animationSpeed = WingAnimationSpeedEngines2;
		} else if (enginesOn == 1) {
			animationSpeed = WingAnimationSpeedEngines1;
		} else {
			animationSpeed = WingAnimationSpeedEngines0;
		}
		foreach (Animator animator in animators) {
			animator.speed = animationSpeed;
		}

	}
}
