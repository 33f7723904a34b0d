/*
 * Turns a platform around its PlatformController's pivot, one step per call to UpdateScript. Start
 * subscribes to trigger callbacks: activating triggers clear waitForTrigger and pass this script
 * to the controller, and deactivating ones set it again. While not waiting, UpdateScript spends
 * the start delay, then Rotate ramps the angular speed and writes position, angle and change flags
 * back into the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotatingPlatformScript : MonoBehaviour {
	public float rotationSpeed;
	public float TimeToGetFullRotation;
	public float delay;
	public List<TriggerScript> triggerObjectScriptList;
	private bool waitForTrigger; 

	[Header("Trigger stuff")]
	public List<TriggerScript> DeactivateTriggerList;
	public List<TriggerContinuousScript> ActivateTrigContEnterList;
	public List<TriggerContinuousScript> ActivateTrigContExitList;
	public List<TriggerContinuousScript> DeactivateTrigContEnterList;
	public List<TriggerContinuousScript> DeactivateTrigContExitList;
	[Tooltip("Disable waiting on trigger on start even if has activating triggers")]
	public bool DisableWaitingForTriggerOnStart;
	private PlatformController controller;
	private float currentRotation;
	private float initialRotation;

	void Start(){
		controller = GetComponent<PlatformController> ();
		// Waiting starts only if some activating list has entries and
		// DisableWaitingForTriggerOnStart is off; deactivating triggers are wired in every case.
		bool noActivateTriggersHere = (triggerObjectScriptList==null || triggerObjectScriptList.Count==0)
			&& (ActivateTrigContEnterList==null || ActivateTrigContEnterList.Count==0)
			&& (ActivateTrigContExitList==null || ActivateTrigContExitList.Count==0);
		if (noActivateTriggersHere) {
			waitForTrigger = false;
		} else {
			waitForTrigger = true;
			if (DisableWaitingForTriggerOnStart) {
				waitForTrigger = false;
			}
			foreach(TriggerScript script in triggerObjectScriptList){
				script.m_callbackOnTrigger +=new TriggerScript.OnTriggerCallback(TriggerActivate);
			}
			foreach(TriggerContinuousScript script in ActivateTrigContEnterList){
				script.m_callbackOnTriggerEnter+=new TriggerContinuousScript.OnTriggerCallback(TriggerActivate);
			}
			foreach(TriggerContinuousScript script in ActivateTrigContExitList){
				script.m_callbackOnTriggerExit+=new TriggerContinuousScript.OnTriggerCallback(TriggerActivate);
			}
		}

		foreach(TriggerScript script in DeactivateTriggerList){
			script.m_callbackOnTrigger+=new TriggerScript.OnTriggerCallback(TriggerDeactivate);
		}
		foreach(TriggerContinuousScript script in DeactivateTrigContEnterList){
			script.m_callbackOnTriggerEnter+=new TriggerContinuousScript.OnTriggerCallback(TriggerDeactivate);
		}
		foreach(TriggerContinuousScript script in DeactivateTrigContExitList){
			script.m_callbackOnTriggerExit+=new TriggerContinuousScript.OnTriggerCallback(TriggerDeactivate);
		}
	}

	public void TriggerActivate(){
		waitForTrigger = false;
		controller.changeRotatingScriptActiveIndex(this);
	}
	public void TriggerDeactivate(){
		waitForTrigger = true;
	}

	/// <summary>
	/// The frame that finishes the delay rotates only for its leftover time: delay 0.05 with steps
	/// of 0.02 goes to 0.03, then 0.01, then the third call rotates for 0.01 s and sets delay to 0.
	/// </summary>
	public void UpdateScript(float deltaTime){
		if (!waitForTrigger) {
			if (deltaTime >= delay) {
				Rotate (deltaTime-delay);
				delay = 0;
			} else {
				delay -= deltaTime;
			}
		}
	}

	private void Rotate(float deltaTime){
		// The pivot is the controller position plus its pivot offset, flattened to z = 0.
		float currentX = controller.currentPosition.x + controller.deltaPivotVector.x;
		float currentY = controller.currentPosition.y + controller.deltaPivotVector.y;
		Vector3 pivot = new Vector3 (currentX, currentY, 0);
		// With no ramp time, full speed applies at once. Otherwise each call adds rotationSpeed *
		// fixedDeltaTime / TimeToGetFullRotation, clamped between 0 and rotationSpeed so negative
		// speeds work too. With speed 90, ramp 2 and fixedDeltaTime 0.02, each call adds 0.9 and
		// full speed comes after 100 calls.
		if (TimeToGetFullRotation == 0) {
			currentRotation = rotationSpeed;
		} else {
			currentRotation = Mathf.Clamp (currentRotation + rotationSpeed * Time.fixedDeltaTime / TimeToGetFullRotation, Mathf.Min (0, rotationSpeed), Mathf.Max (0, rotationSpeed));
		}
		controller.currentPosition = RotatePointAroundPivot (controller.currentPosition, pivot, 
		                                                     new Vector3 (0, 0, currentRotation*deltaTime));
		controller.positionChanged = true;
		controller.currentAngleZ += currentRotation*deltaTime;
		controller.angleChanged = true;
		controller.calculateDeltaPivot ();
	}

	/// <summary>
	/// Angles are Euler degrees: point (1,0,0), pivot at the origin and angles (0,0,90) give about
	/// (0,1,0).
	/// </summary>
	public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		Vector3 dir = point - pivot; // get point direction relative to pivot
		dir = Quaternion.Euler(angles) * dir; // rotate it
		point = dir + pivot; // calculate rotated point
		return point; // return it
	}
}
