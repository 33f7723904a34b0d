/*
 * Changes the attached TrailRenderer's width once, on the first event from any listed trigger
 * script. Start subscribes TriggerMethod to those callbacks, and the coroutine moves
 * widthMultiplier to width over timeToChangeWidth seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrailEventsOnTrigger : MonoBehaviour {

	public bool changeWidth;
	public float width;
	public float timeToChangeWidth;
	public List<TriggerScript> triggerList = new List<TriggerScript>();
	public List<TriggerContinuousScript> TrigContEnterList;
	public List<TriggerContinuousScript> TrigContExitList;
	private float initialWidth;
	private bool isTriggerActivated;

	void Start () {
		// VIA TRIGGER SCRIPT
		if (triggerList != null && triggerList.Count > 0) {
			foreach (TriggerScript trigScript in triggerList) {
				trigScript.m_callbackOnTrigger += TriggerMethod;
			}
		}
		
		// VIA TRIGGER CONTINUOUS SCRIPT FOR ENTER
		if (TrigContEnterList != null && TrigContEnterList.Count > 0) {
			foreach (TriggerContinuousScript trigScript in TrigContEnterList) {
				trigScript.m_callbackOnTriggerEnter += TriggerMethod;
			}
		}
		// VIA TRIGGER CONTINUOUS SCRIPT FOR EXIT
		if (TrigContExitList != null && TrigContExitList.Count > 0) {
			foreach (TriggerContinuousScript trigScript in TrigContExitList) {
				trigScript.m_callbackOnTriggerExit += TriggerMethod;
			}
		}
	}
	
	// METHOD CALLED WHEN EVENT TRIGGERED
	void TriggerMethod () {
		// isTriggerActivated is set by the coroutine and never cleared, so later events start
		// nothing.
		if (!isTriggerActivated) {
			StartCoroutine (TriggerCoroutine ());
		}
	}

	IEnumerator TriggerCoroutine() {
		isTriggerActivated = true;
		TrailRenderer trailRenderer = GetComponent<TrailRenderer> ();
		initialWidth = trailRenderer.widthMultiplier;
		float currentWidth = initialWidth;
		bool finished = false;

		while (!finished) {
			
			yield return null;

			if (timeToChangeWidth == 0f) {
				trailRenderer.widthMultiplier = width;
				finished = true;
			}
			else {
				float sign = Mathf.Sign (width - initialWidth);
				// Each frame adds a share of the total change in proportion to elapsed time; from
				// 1 to 3 over 2 s it adds 2*dt/2 = dt, reaching 3 after about 2 s.
				currentWidth += (width - initialWidth) * Time.deltaTime / timeToChangeWidth;
				// Overshoot is clamped to width; Mathf.Sign gives 1 for zero, so an unchanged
				// width ends on the first step.
				if ((sign > 0f && currentWidth >= width) || (sign < 0f && currentWidth <= width)) {
					currentWidth = width;
					finished = true;
				}
				trailRenderer.widthMultiplier = currentWidth;
			}

		}

		yield return null;
	}


}
