/*
 * After delay seconds from Start, sets enabled to SetActive on every Behaviour of this GameObject,
 * this component included.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetComponentsActiveAfterDelay : MonoBehaviour {
	public float delay; 
	[Tooltip("True to activate, false to deactivate")]
	public bool SetActive = true;

	// Use this for initialization
	void Start () {
		StartCoroutine (ActivateCoroutine (SetActive));
	}

	
	IEnumerator ActivateCoroutine(bool activate){
		
		float delayTime = delay;
		// A delay of 0 or less applies the change during Start.
		while(delayTime>0){
			delayTime-= Time.deltaTime;
			yield return null;
		}
		
		foreach(Behaviour behaviour in this.GetComponents<Behaviour>()){
			behaviour.enabled = activate;
		}

		yield return null;
	}
}
