/*
 * Shows its GameObject and animates the _Level float of dissolveMaterial from a start value to an
 * end value after a delay; Hide only deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissolveController : MonoBehaviour {

	public Material dissolveMaterial;

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show(float startDissolve, float endDissolve, float transtitionTime, float delay) {
		gameObject.SetActive(true);

		dissolveMaterial.SetFloat("_Level", startDissolve);
		
		StartCoroutine(Dissolve(startDissolve, endDissolve, transtitionTime, delay));
	}

	IEnumerator Dissolve(float startVal, float endVal, float transitionTime, float delay) {
		float elapsedTime = 0f;
		while(elapsedTime < delay) {
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		// Time that overshoots the delay carries into the transition. Example: a delay of 0.5
		// reached at 0.6 starts the ramp at 0.1.
		elapsedTime -= delay;
		dissolveMaterial.SetFloat("_Level", startVal);
		while(elapsedTime < transitionTime) {
			dissolveMaterial.SetFloat("_Level", Mathf.Clamp(startVal + ((endVal - startVal) * elapsedTime/transitionTime),0f,1f));
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		// The final value is set unclamped, unlike the ramp steps, which are clamped to 0 to 1.
		dissolveMaterial.SetFloat("_Level", endVal);
	}

}
