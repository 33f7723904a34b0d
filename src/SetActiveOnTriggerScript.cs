/*
 * Turns the direct children of this object on or off after a delay when subscribed triggers fire.
 * Start wires one-shot and enter/exit triggers to ActivateMethod or DeactivateMethod. Each of
 * these starts ActivateCoroutine, which counts the delay down frame by frame and then calls
 * SetActive on every child. A request of the same kind while one is pending is ignored, while the
 * opposite kind stops the pending coroutine and replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetActiveOnTriggerScript : MonoBehaviour {
	public List<TriggerScript> triggerList = new List<TriggerScript> ();
	public float delayActivateAfterTrigger;
	private bool isActivateActivated;
	public List<TriggerScript> DeactivateTriggerList;
	public float delayDeactivateAfterTrigger;
	private bool isDeactivateActivated;
	public List<TriggerContinuousScript> ActivateTrigContEnterList;
	public List<TriggerContinuousScript> ActivateTrigContExitList;
	public List<TriggerContinuousScript> DeactivateTrigContEnterList;
	public List<TriggerContinuousScript> DeactivateTrigContExitList;

	// Use this for initialization
	void Start () {
		foreach(TriggerScript script in triggerList){
			script.m_callbackOnTrigger+=new TriggerScript.OnTriggerCallback(ActivateMethod);
		}
		foreach(TriggerScript script in DeactivateTriggerList){
			script.m_callbackOnTrigger+=new TriggerScript.OnTriggerCallback(DeactivateMethod);
		}
		foreach(TriggerContinuousScript script in ActivateTrigContEnterList){
			script.m_callbackOnTriggerEnter+=new TriggerContinuousScript.OnTriggerCallback(ActivateMethod);
		}
		foreach(TriggerContinuousScript script in ActivateTrigContExitList){
			script.m_callbackOnTriggerExit+=new TriggerContinuousScript.OnTriggerCallback(ActivateMethod);
		}
		foreach(TriggerContinuousScript script in DeactivateTrigContEnterList){
			script.m_callbackOnTriggerEnter+=new TriggerContinuousScript.OnTriggerCallback(DeactivateMethod);
		}
		foreach(TriggerContinuousScript script in DeactivateTrigContExitList){
			script.m_callbackOnTriggerExit+=new TriggerContinuousScript.OnTriggerCallback(DeactivateMethod);
		}
	}

	/// <summary>
	/// Hooks a trigger added at runtime and records it in triggerList.
	/// </summary>
	public void AddActivateTrigger(TriggerScript triggerScript){
		triggerScript.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (ActivateMethod);
		triggerList.Add (triggerScript);
	} 


	/// <summary>
	/// isActivateActivated is true only while an activation waits or runs, so repeated activate
	/// triggers do not restart the delay.
	/// </summary>
	void ActivateMethod(){
		if(!isActivateActivated){
			StopAllCoroutines();
			isDeactivateActivated = false;
			StartCoroutine(ActivateCoroutine(true));
		}
	}

	void DeactivateMethod(){
		if(!isDeactivateActivated){
			StopAllCoroutines();
			isActivateActivated = false;
			StartCoroutine(ActivateCoroutine(false));
		}
	}

	IEnumerator ActivateCoroutine(bool activate){
		if(activate){
			isActivateActivated = true;
		} else{
			isDeactivateActivated = true;
		}
		
		float delay = delayActivateAfterTrigger;
		if(!activate){
			delay = delayDeactivateAfterTrigger;
		}
		
		// Counts frame time: with delay 0.1 and frames of 0.04, the loop yields three times. A
		// delay of 0 or less applies the change in the same call that started the coroutine.
		while(delay>0){
			delay-= Time.deltaTime;
			yield return null;
		}

		foreach(Transform child in transform){
			child.gameObject.SetActive(activate);
		}

		if(activate){
			isActivateActivated = false;
		} else{
			isDeactivateActivated = false;
		}
		yield return null;
	}
}
