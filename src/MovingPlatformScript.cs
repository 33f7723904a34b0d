/*
 * Drives a platform along an ordered list of point objects by writing each step's new position
 * into the PlatformController, not into the transform. Start wires the trigger callbacks: if any
 * activating list has entries, movement waits until TriggerActivate clears waitForTrigger, and
 * TriggerDeactivate puts the platform back at its initial step and makes it wait again.
 * UpdateScript takes a time step and spends it first on the start delay. Move then accelerates
 * toward speed and advances along directionVec. When it overshoots a point, setStepIndex picks the
 * next target according to the looping mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MovingPlatformScript : MonoBehaviour {
    /// <summary>
    /// Sets what setStepIndex does at either end of the list. None stops there. StartMidEndMidStart
    /// reverses direction (0,1,2,1,0). StartMidEndStartMidEnd jumps to the other end and keeps its
    /// direction (0,1,2,0,1,2).
    /// </summary>
    public enum Looping {
        None,
        StartMidEndMidStart,
        StartMidEndStartMidEnd,
    }


    public List<GameObject> points;

    public float speed;
    public float TimeToGetFullSpeed;
    /// <summary>
    /// Ramps from 0 toward speed over TimeToGetFullSpeed seconds; TriggerDeactivate resets it to 0.
    /// </summary>
    private float currentSpeed;

    //point the platform is currently moving to
    private GameObject objectToMove;

    private Vector2 directionVec;
    /// <summary>
    /// Pivot-adjusted position (controller position plus deltaPivotVector), used as the origin of
    /// the direction vector.
    /// </summary>
    private Vector2 currentPosition;

    //trigger stuff
    public  List<TriggerScript> triggerObjectScriptList;
    /// <summary>
    /// While true, UpdateScript does nothing.
    /// </summary>
    private bool                waitForTrigger;

    [Tooltip("If true - will set position of object to position on point[InitStepIndex]")]
    public bool startFromInitStepIndex;

    [Tooltip("point[InitStepIndex] where will begin to move")]
    public int InitStepIndex;

    public Looping looping;
    private int    currentStepIndex;
    private int    nextStepIndex;

    private bool isCurrentlyAscending;
    public  bool isAscending = true;

    /// <summary>
    /// Set when Looping.None reaches the last point in the current direction; this stops
    /// UpdateScript.
    /// </summary>
    private bool finished;

    /// <summary>
    /// True while the platform travels from its editor-placed position to points[InitStepIndex]; on
    /// arrival it calls setStepIndex(InitStepIndex) instead of advancing.
    /// </summary>
    private bool movingToInitIndexFromPositionSetInEditor;

    private PlatformController controller;

    public float delay;

    //Trigger continous stuff
    [Header("Trigger continous stuff")]
    public List<TriggerContinuousScript> ActivateTrigContEnterList;
    public List<TriggerContinuousScript> ActivateTrigContExitList;
    public List<TriggerContinuousScript> DeactivateTrigContEnterList;
    public List<TriggerContinuousScript> DeactivateTrigContExitList;



    //INIT

    void Start() {
        controller = GetComponent<PlatformController>();
		// Runs before StartInitStepCode, which reads controller.deltaPivotVector and may overwrite
		// controller.currentPosition.
		controller.setCurrentPositionAndAngleAtStart();

        finished = false;

        isCurrentlyAscending = isAscending;

        StartInitStepCode();

        // Only the activating lists decide whether movement waits; the deactivating lists below
        // are hooked up in either case.
        if (triggerObjectScriptList != null && triggerObjectScriptList.Count != 0 ||
            ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count != 0 ||
            ActivateTrigContExitList != null && ActivateTrigContExitList.Count != 0) {
            waitForTrigger = true;

            //add callback for script, that activates this script
            foreach (TriggerScript item in triggerObjectScriptList) {
                item.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback(TriggerActivate);
            }

            //Trigger continuous stuff
            foreach (TriggerContinuousScript item in ActivateTrigContEnterList) {
                item.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback(TriggerActivate);
            }

            foreach (TriggerContinuousScript item in ActivateTrigContExitList) {
                item.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback(TriggerActivate);
            }

        }
        else {
            waitForTrigger = false;
        }

        //Trigger continuous stuff
        foreach (TriggerContinuousScript item in DeactivateTrigContEnterList) {
            item.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback(TriggerDeactivate);
        }

        foreach (TriggerContinuousScript item in DeactivateTrigContExitList) {
            item.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback(TriggerDeactivate);
        }

    }
	
	/// <summary>
	/// With startFromInitStepIndex, the transform snaps to the point (offset back by the pivot) and
	/// stepping starts there. Otherwise the editor position is kept and the point becomes the first
	/// target. Either way, currentPosition is then recomputed from the transform.
	/// </summary>
	private void StartInitStepCode()
	{
		if (startFromInitStepIndex)
		{
			transform.position = points[InitStepIndex].transform.position - controller.deltaPivotVector;
			controller.currentPosition = transform.position;
			setStepIndex(InitStepIndex);
		}
		else
		{
			movingToInitIndexFromPositionSetInEditor = true;
			objectToMove = points[InitStepIndex];
		}

		currentPosition = transform.position + controller.deltaPivotVector;
	}

    //this callback will be called when trigger activates
    public void TriggerActivate() {
        waitForTrigger = false;
        controller.changeMovingScriptActiveIndex(this);
    }

	//Another callback, that waits for trigger from other trigger
	public void TriggerDeactivate()
	{
		// Returns the platform to its starting state and parks it until the next activation;
		// zeroing currentSpeed makes the next run accelerate from rest.
		waitForTrigger = true;
		finished = false;
		isCurrentlyAscending = isAscending;

		StartInitStepCode();
		currentSpeed = 0.0f;
	}

    /// <summary>
    /// Records the point just reached and chooses the next one. Example with 3 points, ascending,
    /// at index 2: None sets finished, StartMidEndMidStart flips to descending and targets 1, and
    /// StartMidEndStartMidEnd targets 0.
    /// </summary>
    public void setStepIndex(int stepIndex, float delay = 0.0f /* not used anymore, but remains in case it will be needed*/ ) {
        currentStepIndex = stepIndex;

        //calculate next index to step to
        if (looping == Looping.None) {
            if (currentStepIndex == points.Count - 1 && isCurrentlyAscending ||
                currentStepIndex == 0 && !isCurrentlyAscending) {
                // Returns before objectToMove is reassigned, so the target stays on the final
                // point.
                finished = true;
                return;
            }
            else {
                if (isCurrentlyAscending) {
                    nextStepIndex = currentStepIndex + 1;
                }
                else {
                    nextStepIndex = currentStepIndex - 1;
                }
            }
        }
        else if (looping == Looping.StartMidEndMidStart) {
            // Direction flips only at the ends, so isCurrentlyAscending carries over between
            // calls.
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1) {
                isCurrentlyAscending = false;
            }
            else if (!isCurrentlyAscending && currentStepIndex == 0) {
                isCurrentlyAscending = true;
            }

            if (isCurrentlyAscending) {
                nextStepIndex = currentStepIndex + 1;
            }
            else {
                nextStepIndex = currentStepIndex - 1;
            }
        }
        else if (looping == Looping.StartMidEndStartMidEnd) {
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1) {
                nextStepIndex = 0;
            }
            else if (!isCurrentlyAscending && currentStepIndex == 0) {
                nextStepIndex = points.Count - 1;
            }
            else {
                if (isCurrentlyAscending) {
                    nextStepIndex = currentStepIndex + 1;
                }
                else {
                    nextStepIndex = currentStepIndex - 1;
                }
            }
        }

        objectToMove = points[nextStepIndex];
    }

    public void setNextStepIndex() {
        setStepIndex(nextStepIndex);
    }

    private void CalculateDirectionVector() {
        // If the target and the position coincide, Normalize leaves a zero vector and the platform
        // does not move this step.
        directionVec = (Vector2)(objectToMove.transform.position) - currentPosition;
        directionVec.Normalize();
    }

    public void UpdateScript(float deltaTime) {
        if (!waitForTrigger && !finished) {
            // The delay is used up across frames, and in the frame it runs out only the remaining
            // time moves the platform. Example: delay 0.05 with deltaTime 0.02 waits two frames
            // (0.03, then 0.01 left), then moves for 0.01 s. After that it stays 0.
            if (deltaTime >= delay) {
                Move(deltaTime - delay);
                delay = 0.0f;
            }
            else {
                delay -= deltaTime;
            }
        }
    }

    private void Move(float deltaTime) {
        if (TimeToGetFullSpeed == 0.0f) {
            currentSpeed = speed;
        }
        else {
            // Speed grows by speed/TimeToGetFullSpeed per second; for example, speed 4 and time 2
            // add 2 per second and reach 4 after 2 s. A time of zero skips the ramp and avoids
            // dividing by zero.
            currentSpeed = Mathf.Clamp(currentSpeed + (speed/TimeToGetFullSpeed)*deltaTime, 0.0f, speed);
        }

        float dist = currentSpeed*deltaTime;
        float objDist = ((Vector2)(objectToMove.transform.position -
                         (controller.currentPosition + controller.deltaPivotVector))).magnitude;

        currentPosition = controller.currentPosition + controller.deltaPivotVector;

        // On overshoot the platform snaps to the point, picks the next target and spends the
        // leftover distance toward it. Only one point is handled per call.
        if (dist > objDist) {
            currentPosition = (Vector2) objectToMove.transform.position;
            if (movingToInitIndexFromPositionSetInEditor) {
                setStepIndex(InitStepIndex);
                movingToInitIndexFromPositionSetInEditor = false;
            }
            else {
                setNextStepIndex();
            }
            // For example, dist 0.5 with 0.2 left to the point leaves 0.3 to travel from the point
            // toward the new target.
            dist -= objDist;
        }

        CalculateDirectionVector();

        // Converts back from pivot space by subtracting deltaPivotVector and keeps z unchanged.
        controller.currentPosition = new Vector3(currentPosition.x - controller.deltaPivotVector.x + directionVec.x*dist,
                                             currentPosition.y - controller.deltaPivotVector.y + directionVec.y*dist,
                                             controller.currentPosition.z);

        controller.positionChanged = true;
    }
}
