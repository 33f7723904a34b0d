/*
 * Drives a platform so that its distance from a pivot object steps through the distances of a list
 * of point objects from that pivot, moving only along the line from the pivot through the
 * platform. The platform's reference point is controller.currentPosition plus
 * controller.deltaPivotVector. Each UpdateScript call first spends any delay, then Move advances
 * that point radially, calling setStepIndex whenever a target radius is reached to pick the next
 * point according to the looping mode. Triggers can hold the motion until TriggerActivate and
 * reset it with TriggerDeactivate. The new position goes to the controller with a positionChanged
 * flag rather than being written to the transform here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChangeDistanceFromPointPlatformScript : MonoBehaviour
{
    public enum Looping
    {
        None,
        StartMidEndMidStart,
        StartMidEndStartMidEnd
    }
    public GameObject Pivot;
    public List<GameObject> points;
    public float speed;
    public float TimeToGetFullSpeed = 0;
    /// <summary>
    /// Ramps up from zero toward speed when TimeToGetFullSpeed is non-zero; TriggerDeactivate
    /// resets it to zero.
    /// </summary>
    float currentSpeed;
    /// <summary>
    /// The point whose distance from Pivot is the current target radius.
    /// </summary>
    GameObject objectToMove;
    Vector2 directionVec;

    Vector2 currentPosition;

    public List<TriggerScript> triggerObjectScriptList;
    /// <summary>
    /// While true, UpdateScript does nothing.
    /// </summary>
    bool waitForTrigger;

    [Tooltip("If true - will set position of object to position on point[InitStepIndex]")]
    public bool startFromInitStepIndex = false;
    [Tooltip("point[InitStepIndex] where will begin to move")]
    public int InitStepIndex = 0;
    public Looping looping = Looping.None;

    int currentStepIndex;
    int nextStepIndex;

    bool isCurrentlyAscending;
    public bool isAscending = true;
    bool finished;
    /// <summary>
    /// Set when the platform starts from its editor position and must first reach the radius of
    /// points[InitStepIndex] before normal stepping begins.
    /// </summary>
    bool movingToInitIndexFromPositionSetInEditor;

    PlatformController controller;

    public float delay;

    [Header("Trigger continous stuff")]
    public List<TriggerContinuousScript> ActivateTrigContEnterList;
    public List<TriggerContinuousScript> ActivateTrigContExitList;
    public List<TriggerContinuousScript> DeactivateTrigContEnterList;
    public List<TriggerContinuousScript> DeactivateTrigContExitList;


    float currentDistanceFromPivot;
    float currentDistanceFromPivotToNextPoint;

    [Header("Debug info")]
    public float DistanceToPivot;

    [Header("Time to calc speed")]
    public float TimeToCalcSpeed;
    public bool SetTimeToCalcSpeedOnStart;

    // Use this for initialization
    void Start()
    {
        controller = GetComponent<PlatformController>();
        // Runs before StartInitStepCode, which reads controller.deltaPivotVector and may overwrite
        // controller.currentPosition.
        controller.setCurrentPositionAndAngleAtStart();
        finished = false;
        isCurrentlyAscending = isAscending;
        if (SetTimeToCalcSpeedOnStart)
        {
            // Done before any movement so Move uses the derived speed.
            CalculateSpeedFromTime();
        }

        StartInitStepCode();
        // Only the activating lists decide whether the platform starts out waiting; the
        // deactivating lists are subscribed either way.
        if (triggerObjectScriptList != null && triggerObjectScriptList.Count > 0 ||
            ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count > 0 ||
            ActivateTrigContExitList != null && ActivateTrigContExitList.Count > 0)
        {
            waitForTrigger = true;
            foreach (TriggerScript triggerScript in triggerObjectScriptList)
            {
                triggerScript.m_callbackOnTrigger += TriggerActivate;
            }

            foreach (TriggerContinuousScript tTriggerContinuousScript in ActivateTrigContEnterList)
            {
                tTriggerContinuousScript.m_callbackOnTriggerEnter += TriggerActivate;
            }

            foreach (TriggerContinuousScript tTriggerContinuousScript in ActivateTrigContExitList)
            {
                tTriggerContinuousScript.m_callbackOnTriggerExit += TriggerActivate;
            }
        }
        else
            waitForTrigger = false;

        foreach (TriggerContinuousScript tTriggerContinuousScript in DeactivateTrigContEnterList)
        {
            tTriggerContinuousScript.m_callbackOnTriggerEnter += TriggerDeactivate;
        }

        foreach (TriggerContinuousScript tTriggerContinuousScript in DeactivateTrigContExitList)
        {
            tTriggerContinuousScript.m_callbackOnTriggerExit += TriggerDeactivate;
        }
    }

    void StartInitStepCode()
    {
        if (startFromInitStepIndex)
        {
            // Places the platform at once at the radius of points[InitStepIndex], keeping its
            // current bearing from Pivot; the direction vector below is a local, not the field.
            currentDistanceFromPivotToNextPoint = ((Vector2)(Pivot.transform.position - points[InitStepIndex].transform.position)).magnitude;
            Vector2 directionVec = ((Vector2)(transform.position + controller.deltaPivotVector - Pivot.transform.position)).normalized;
            // Subtracting deltaPivotVector turns the reference point back into a transform
            // position.
            transform.position = Pivot.transform.position + (Vector3)(directionVec * currentDistanceFromPivotToNextPoint) - controller.deltaPivotVector;
            controller.currentPosition = transform.position;

            setStepIndex(InitStepIndex);
        }
        else
        {
            // The first time Move reaches this point's radius, it calls
            // setStepIndex(InitStepIndex) instead of advancing.
            movingToInitIndexFromPositionSetInEditor = true;
            objectToMove = points[InitStepIndex];
        }
        currentPosition = transform.position + controller.deltaPivotVector;

    }

    public void TriggerActivate()
    {
        waitForTrigger = false;
        controller.changeChangeDistanceFromPointScriptActiveIndex(this);
    }

    public void TriggerDeactivate()
    {
        // Returns the platform to its starting state: waiting, unfinished, original direction,
        // re-placed or re-targeted by StartInitStepCode, and at zero speed so acceleration starts
        // over.
        waitForTrigger = true;
        finished = false;
        isCurrentlyAscending = isAscending;
        StartInitStepCode();
        currentSpeed = 0;
    }

    /// <summary>
    /// Records stepIndex as reached and chooses nextStepIndex and objectToMove. With None the
    /// platform finishes at the last index when ascending, or at index 0 when descending, and
    /// objectToMove is left unchanged. StartMidEndMidStart reverses at either end, e.g. with 4
    /// points ascending: 2, 3, 2, 1, 0, 1. StartMidEndStartMidEnd wraps while keeping direction: 2,
    /// 3, 0, 1.
    /// </summary>
    public void setStepIndex(int stepIndex, float delay = 0)
    {
        currentStepIndex = stepIndex;
        if (looping == Looping.None)
        {
            if (currentStepIndex == points.Count - 1 && isCurrentlyAscending || currentStepIndex == 0 && !isCurrentlyAscending)
            {
                finished = true;
                return;
            }

            if (isCurrentlyAscending)
            {
                nextStepIndex = currentStepIndex + 1;
            }
            else
            {
                nextStepIndex = currentStepIndex - 1;
            }
        }
        else if (looping == Looping.StartMidEndMidStart)
        {
            // The direction flips before nextStepIndex is computed, so from the last index the
            // next one is Count - 2.
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1)
            {
                isCurrentlyAscending = false;
            }
            else if (!isCurrentlyAscending && currentStepIndex == 0)
            {
                isCurrentlyAscending = true;
            }
            if (isCurrentlyAscending)
            {
                nextStepIndex = currentStepIndex + 1;
            }
            else
            {
                nextStepIndex = currentStepIndex - 1;
            }

        }
        else if (looping == Looping.StartMidEndStartMidEnd)
        {
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1)
            {
                nextStepIndex = 0;
            }
            else if (!isCurrentlyAscending && currentStepIndex == 0)
            {
                nextStepIndex = points.Count - 1;
            }
            else if (isCurrentlyAscending)
            {
                nextStepIndex = currentStepIndex + 1;
            }
            else
            {
                nextStepIndex = currentStepIndex - 1;
            }

        }
        objectToMove = points[nextStepIndex];
    }

    public void setNextStepIndex()
    {
        setStepIndex(nextStepIndex, 0);
    }

    void CalculateDirectionVector()
    {
        // Moves along the pivot-to-platform line: outward when closer than the target radius,
        // inward (factor -1) when farther. The platform's angle around the pivot is never changed.
        directionVec = ((Vector2)(controller.currentPosition + controller.deltaPivotVector - Pivot.transform.position)).normalized *
        (currentDistanceFromPivot > currentDistanceFromPivotToNextPoint ? -1 : 1);

    }

    /// <summary>
    /// Called by an outside caller rather than from Update. A pending delay is spent first and only
    /// the rest of the time moves the platform. With delay 0.3 and deltaTime 0.5, this gives
    /// Move(0.2) and clears the delay; with deltaTime 0.1 the delay drops to 0.2 and nothing moves.
    /// </summary>
    public void UpdateScript(float deltaTime)
    {
        if (!waitForTrigger)
        {
            if (!finished)
            {
                if (deltaTime >= delay)
                {
                    Move(deltaTime - delay);
                    delay = 0;
                }
                else
                {
                    delay -= deltaTime;
                }
            }

        }
    }
    void Move(float deltaTime)
    {
        if (TimeToGetFullSpeed == 0)
        {
            currentSpeed = speed;
        }
        else
        {
            // Linear ramp: with speed 4 and TimeToGetFullSpeed 2, each 0.5 s of deltaTime adds 1,
            // capped at speed.
            currentSpeed = Mathf.Clamp(currentSpeed + speed * deltaTime / TimeToGetFullSpeed, 0, speed);
        }
        float stepDistance = currentSpeed * deltaTime;
        // Both distances are measured in 2D, ignoring z.
        currentDistanceFromPivot = ((Vector2)(Pivot.transform.position - (controller.currentPosition + controller.deltaPivotVector))).magnitude;
        currentDistanceFromPivotToNextPoint = ((Vector2)(Pivot.transform.position - objectToMove.transform.position)).magnitude;

        // Remaining radial distance to the target: a platform 5 from Pivot with a target point 3
        // from Pivot gives 2.
        float deltaToNextPoint = Mathf.Abs(currentDistanceFromPivot - currentDistanceFromPivotToNextPoint);
        currentPosition = controller.currentPosition + controller.deltaPivotVector;
        // If this step would pass the target radius, snap exactly onto it, advance the step, and
        // spend the remaining time on the next target by recursion.
        if (stepDistance > deltaToNextPoint)
        {
            CalculateDirectionVector();
            controller.currentPosition = new Vector3(currentPosition.x - controller.deltaPivotVector.x + directionVec.x * deltaToNextPoint,
                currentPosition.y - controller.deltaPivotVector.y + directionVec.y * deltaToNextPoint, controller.currentPosition.z);
            controller.positionChanged = true;
            if (movingToInitIndexFromPositionSetInEditor)
            {
                setStepIndex(InitStepIndex);
                movingToInitIndexFromPositionSetInEditor = false;
            }
            else
            {
                setNextStepIndex();
                // When the last point is reached under Looping.None, the leftover distance is
                // dropped.
                if (finished)
                {
                    return;
                }
            }
            stepDistance -= deltaToNextPoint;

            // The leftover distance is converted back to time so the next call can reapply
            // acceleration; currentSpeed must be non-zero here, which holds because stepDistance
            // exceeded a non-negative distance.
            Move(stepDistance / currentSpeed);
        }
        else
        {
            CalculateDirectionVector();
            controller.currentPosition = new Vector3(currentPosition.x - controller.deltaPivotVector.x + directionVec.x * stepDistance,
                currentPosition.y - controller.deltaPivotVector.y + directionVec.y * stepDistance, controller.currentPosition.z);
            controller.positionChanged = true;
        }

    }

    /// <summary>
    /// Derives speed so that travelling the path through all points, in list order and measured in
    /// 3D, takes TimeToCalcSpeed. For example, points 3 apart and then 4 apart with time 2 give
    /// speed 3.5. A time of zero throws, and fewer than two points give speed 0.
    /// </summary>
    public void CalculateSpeedFromTime()
    {
        if (TimeToCalcSpeed == 0)
        {
            throw new ArgumentException("Can not set time == 0");
        }

        float dist = 0;

        for (int i = 0; i < points.Count - 1; i++)
        {
            dist += (points[i].transform.position - points[i + 1].transform.position).magnitude;

        }

        speed = dist / TimeToCalcSpeed;
    }
}
