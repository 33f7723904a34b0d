/*
 * Enables or disables the Behaviours on this GameObject, this one included, after a delay when
 * subscribed triggers fire. Start routes one-shot and enter/exit triggers to ActivateMethod or
 * DeactivateMethod, which start ActivateCoroutine. The coroutine waits the matching delay frame by
 * frame and then applies the change. The two pending flags make a repeated request of the same
 * kind a no-op, while the opposite kind stops the pending coroutine first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetComponentsActiveOnTriggerScript : MonoBehaviour {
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
	[Header("Additional components")]
	public bool ActivateRenderers;
	public bool PlayParticleSystem;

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

	public void AddActivateTrigger(TriggerScript triggerScript){
		triggerScript.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (ActivateMethod);
		triggerList.Add (triggerScript);
	} 


	/// <summary>
	/// Clearing isDeactivateActivated is needed because StopAllCoroutines ends a pending
	/// deactivation before it can reset its own flag.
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
		
		// With delay 0.1 and frames of 0.04, the loop yields three times; a delay of 0 or less
		// applies at once.
		while(delay>0){
			delay-= Time.deltaTime;
			yield return null;
		}
		
		foreach(Behaviour behaviour in this.GetComponents<Behaviour>()){
			behaviour.enabled = activate;
		}
		// Renderers are not Behaviours, so they are toggled only when ActivateRenderers is set.
		if(ActivateRenderers){
			foreach(Renderer componentRenderer in this.GetComponents<Renderer>()){
				componentRenderer.enabled = activate;
			}
		}
		// When PlayParticleSystem is set, the ParticleSystem on this object is played after either
		// change.
		if(PlayParticleSystem){
			GetComponent<ParticleSystem>().Play();
		}
		if(activate){
			isActivateActivated = false;
		} else{
			isDeactivateActivated = false;
		}
		yield return null;
	}
}
