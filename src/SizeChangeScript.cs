/*
 * Animates the object's scale through sizeList, moving from each entry to the next over the
 * matching durationList time, optionally after a start delay. Start records the controller's
 * position and angle, picks the first step and subscribes to the triggers that start or reset the
 * animation. Elapsed time goes through UpdateScript into UpdateSize, which carries leftover time
 * across step boundaries. Every size change goes through SetSize, which also shifts the
 * controller's position relative to its pivot. setStepIndex picks the next step from the looping
 * mode and the current direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class SizeChangeScript : MonoBehaviour {
	
	public List<Vector2> sizeList = new List<Vector2>();

	public bool setSizeAtStart = true;
	public int InitStepIndex = 0;
	public bool isAscending = true;
	public List<float> durationList = new List<float>();
	public float delay = 0;

	private PlatformController controller;

	public enum Looping {None, StartMidEndMidStart, StartMidEndStartMidEnd}
	public Looping looping = Looping.None;

	private int currentStepIndex = 0;
	private int nextStepIndex = 0;

	private bool isCurrentlyAscending;

	/// <summary>
	/// Time spent in the current step; negative while a delay is still pending, e.g. -0.5 means
	/// half a second remains before interpolation starts.
	/// </summary>
	private float currentStepTimeDelta;

	private float epsilon = 0.001f;

	private bool finished = false;


	
	public List<TriggerScript> triggerObjectScriptList;

	
	private bool waitForTrigger;

	[Header("Trigger stuff")]

	
	public List<TriggerScript> DeactivateTriggerList;
	public List<TriggerContinuousScript> ActivateTrigContEnterList;
	public List<TriggerContinuousScript> ActivateTrigContExitList;
	public List<TriggerContinuousScript> DeactivateTrigContEnterList;
	public List<TriggerContinuousScript> DeactivateTrigContExitList;

	[Tooltip("Disable waiting on trigger on start even if has activating triggers")]
	public bool DisableWaitingForTriggerOnStart = false;

	// Use this for initialization
	void Start () {
		controller = GetComponent<PlatformController> ();
		// Must run before SetSize below, which reads the controller's angle and position.
		controller.setCurrentPositionAndAngleAtStart ();

		finished = false;
		isCurrentlyAscending = isAscending;

		setStepIndex (InitStepIndex, delay);

		if (setSizeAtStart) {
			SetSize (sizeList [currentStepIndex]);
		}

		// Waiting is needed only when at least one activating trigger list has entries;
		// deactivating triggers are subscribed in every case.
		if (
			(triggerObjectScriptList == null || triggerObjectScriptList.Count == 0) &&
			(ActivateTrigContEnterList == null || ActivateTrigContEnterList.Count == 0) &&
			(ActivateTrigContExitList == null || ActivateTrigContExitList.Count == 0)
			) {
			waitForTrigger = false;
		} else {
			waitForTrigger = true;
			if (DisableWaitingForTriggerOnStart) {
				waitForTrigger = false;
			}
			foreach (TriggerScript triggerObjectScript in triggerObjectScriptList) {
				triggerObjectScript.m_callbackOnTrigger += TriggerActivate;
			}
			foreach (TriggerContinuousScript triggerObjectScript in ActivateTrigContEnterList) {
				triggerObjectScript.m_callbackOnTriggerEnter += TriggerActivate;
			}
			foreach (TriggerContinuousScript triggerObjectScript in ActivateTrigContExitList) {
				triggerObjectScript.m_callbackOnTriggerExit += TriggerActivate;
			}
		}

		foreach (TriggerScript triggerObjectScript in DeactivateTriggerList) {
			triggerObjectScript.m_callbackOnTrigger += TriggerDeactivate;
		}
		foreach (TriggerContinuousScript triggerObjectScript in DeactivateTrigContEnterList) {
			triggerObjectScript.m_callbackOnTriggerEnter += TriggerDeactivate;
		}
		foreach (TriggerContinuousScript triggerObjectScript in DeactivateTrigContExitList) {
			triggerObjectScript.m_callbackOnTriggerExit += TriggerDeactivate;
		}
	}

	public void TriggerActivate(){
		waitForTrigger = false;
		controller.changeSizeChangeScriptActiveIndex (this);
	}

	public void TriggerDeactivate(){
		// Rewinds to InitStepIndex with the configured delay and waits for the next activation;
		// the direction is not reset, so a ping-pong loop resumes whichever way it was moving.
		waitForTrigger = true;
		finished = false;
		setStepIndex (InitStepIndex, delay);
	}

	public void UpdateScript(float deltaTime) {

		if (!waitForTrigger && !finished) {
			// Non-negative means the delay is over; otherwise the frame time first pays off the
			// delay, e.g. -0.5 with a 0.2 frame becomes -0.3, and a later 0.5 frame leaves 0.2 for
			// UpdateSize.
			if (currentStepTimeDelta >= 0) {
				UpdateSize (deltaTime);
			} else {
				if (deltaTime < Mathf.Abs (currentStepTimeDelta)) {
					currentStepTimeDelta += deltaTime;
				} else {
					float remainingTime = deltaTime - Mathf.Abs (currentStepTimeDelta);
					currentStepTimeDelta = 0;
					UpdateSize (remainingTime);
				}
			}
		}
	}

	public void UpdateSize(float deltaTime){
		
		// When the step's duration is reached, the size snaps to the next entry and the overshoot
		// carries into the following step, e.g. duration 1, 0.9 elapsed and a 0.3 frame leave 0.2,
		// applied recursively after advancing resets the elapsed time to 0.
		if (currentStepTimeDelta + deltaTime >= durationList[currentStepIndex]) {
			
			float remainingTime = currentStepTimeDelta + deltaTime - durationList[currentStepIndex];
			SetSize(sizeList[nextStepIndex]);
			setNextStepIndex ();

			// In None mode the last step sets finished, which ends the recursion.
			if (!finished) {
				UpdateSize (remainingTime);
			}

		} else {
			currentStepTimeDelta += deltaTime;
			SetSize (new Vector2 (
					sizeList [currentStepIndex].x + (sizeList [nextStepIndex].x - sizeList [currentStepIndex].x) * Mathf.Clamp (currentStepTimeDelta / durationList[currentStepIndex], 0f, 1f),
					sizeList [currentStepIndex].y + (sizeList [nextStepIndex].y - sizeList [currentStepIndex].y) * Mathf.Clamp (currentStepTimeDelta / durationList[currentStepIndex], 0f, 1f)	
				));
		}

	}
		
	public void SetSize(Vector2 sizeVector2){
		float dx = sizeVector2.x - transform.localScale.x;
		float dy = sizeVector2.y - transform.localScale.y;

		transform.localScale = sizeVector2;

		float angleDegrees = controller.currentAngleZ;
		float angleRadians = angleDegrees * Mathf.Deg2Rad;

		float cosAngle = Mathf.Cos (angleRadians);
		float sinAngle = Mathf.Sin (angleRadians);

		// The shift is the scale change times the pivot's distance from the centre, e.g. pivot.x 0
		// and dx 2 give 1 while pivot.x 0.5 gives none, then rotated by the controller's Z angle.
		float dpx = dx * (0.5f - controller.pivot.x);
		float dpy = dy * (0.5f - controller.pivot.y);

		controller.currentPosition = new Vector3 (
			controller.currentPosition.x + dpx * cosAngle - dpy * sinAngle,
			controller.currentPosition.y + dpy * cosAngle + dpx * sinAngle,
			0
		);
		controller.positionChanged = true;

		controller.calculateDeltaPivot ();
	}
		
	public void setStepIndex(int stepIndex, float delay = 0){

		// A delay is stored as negative elapsed time for UpdateScript to consume; step advances
		// pass none.
		currentStepTimeDelta = -delay;

		currentStepIndex = stepIndex;

		if (looping == Looping.None) {
			// Without looping, reaching the last entry going up or the first going down sets
			// finished and leaves nextStepIndex unchanged.
			if (currentStepIndex == sizeList.Count - 1 && isCurrentlyAscending || currentStepIndex == 0 && !isCurrentlyAscending) {
				finished = true;
			} else {
				if (isCurrentlyAscending) {
					nextStepIndex = currentStepIndex + 1;
				} else {
					nextStepIndex = currentStepIndex - 1;
				}
			}
		} else if (looping == Looping.StartMidEndMidStart) {
			// Ping-pong: the direction flips at either end before the next index is chosen, e.g.
			// with 3 sizes going up, step 2 leads back to 1.
			if (isCurrentlyAscending && currentStepIndex == sizeList.Count - 1) {
				isCurrentlyAscending = false;
			} else if (!isCurrentlyAscending && currentStepIndex == 0) {
				isCurrentlyAscending = true;
			} 

			if (isCurrentlyAscending) {
				nextStepIndex = currentStepIndex + 1;
			} else {
				nextStepIndex = currentStepIndex - 1;
			}
		} else if (looping == Looping.StartMidEndStartMidEnd) {
			// Wrap-around: the direction never changes; the last entry leads to 0 when ascending,
			// and 0 leads to the last when descending.
			if (isCurrentlyAscending && currentStepIndex == sizeList.Count - 1) {
				nextStepIndex = 0;
			} else if (!isCurrentlyAscending && currentStepIndex == 0) {
				nextStepIndex = sizeList.Count - 1;
			} else {
				if (isCurrentlyAscending) {
					nextStepIndex = currentStepIndex + 1;
				} else {
					nextStepIndex = currentStepIndex - 1;
				}
			}
		}
	}

	public void setNextStepIndex(){
		setStepIndex (nextStepIndex);
	}
}
