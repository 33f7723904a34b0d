/*
 * Swings centerObject around pivotObject about the z axis, either without end or back and forth
 * within rotateAngle. It passes the result to a PlatformController on the same object through its
 * currentPosition, currentAngleZ and change flags. An outside caller drives it through
 * UpdateScript. Nothing moves until delay has run out and, if any activation trigger is listed,
 * until one fires. Callbacks registered in Start call TriggerActivate and TriggerDeactivate, which
 * either pause the motion or, with ReverseOnTriggerDeactivate, reverse it at a changed speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveRotatePlatformScript : MonoBehaviour
{
    public enum Rotation
    {
        FullCircleLooping,
        LimitedAngleLooping,
        LimitedAngleNonLooping,
    }

    public GameObject centerObject;
    public GameObject pivotObject;
    Vector3 pivotPrevPos;

    public Rotation rotation;
    public float rotateAngle;
    public float rotationSpeed;
    public bool isSelfRotate;
    public float RotateOnStartAngle;
    public float RotateOnStartSelfAngle;
    /// <summary>
    /// Angle swung so far, measured from the pose left by Start; the limited modes keep it between
    /// 0 and rotateAngle.
    /// </summary>
    public float currentAngleRotated;
    public float delay;
    public List<TriggerScript> triggerObjectScriptList;
    bool waitForTrigger;
    PlatformController controller;
    bool finishedLimitedAngleRotation;
    /// <summary>
    /// Degrees the platform turns about itself per degree it swings around the pivot.
    /// </summary>
    public float selfRotateAngleRatio = 1.0f;
    [Header("Trigger stuff")]
    public List<TriggerScript> DeactivateTriggerList;
    public List<TriggerContinuousScript> ActivateTrigContEnterList;
    public List<TriggerContinuousScript> ActivateTrigContExitList;
    public List<TriggerContinuousScript> DeactivateTrigContEnterList;
    public List<TriggerContinuousScript> DeactivateTrigContExitList;
    /// <summary>
    /// true moves currentAngleRotated toward rotateAngle, and false moves it back toward 0.
    /// </summary>
    public bool isRotatingTowardsTargetAngle = true;
    public bool ReverseOnTriggerDeactivate = false;
    bool currentlyReverseOnTriggerDeactivate = false;
    public float ReverseOnTriggerDeactivateSpeedMultiplier = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<PlatformController>();
        pivotPrevPos = pivotObject.transform.position;
        // Any listed activation trigger makes the platform wait. The deactivation hooks below are
        // attached either way.
        if ((triggerObjectScriptList != null && triggerObjectScriptList.Count > 0) ||
            (ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count > 0) ||
            (ActivateTrigContExitList != null && ActivateTrigContExitList.Count > 0))
        {
            waitForTrigger = true;
            foreach (TriggerScript scr in triggerObjectScriptList)
            {
                scr.m_callbackOnTrigger += TriggerActivate;
            }
            foreach (TriggerContinuousScript scr in ActivateTrigContEnterList)
            {
                scr.m_callbackOnTriggerEnter += TriggerActivate;
            }
            foreach (TriggerContinuousScript scr in ActivateTrigContExitList)
            {
                scr.m_callbackOnTriggerExit += TriggerActivate;
            }
        }
        else
        {
            waitForTrigger = false;
        }

        foreach (TriggerScript scr in DeactivateTriggerList)
        {
            scr.m_callbackOnTrigger += TriggerDeactivate;
        }
        foreach (TriggerContinuousScript scr in DeactivateTrigContEnterList)
        {
            scr.m_callbackOnTriggerEnter += TriggerDeactivate;
        }
        foreach (TriggerContinuousScript scr in DeactivateTrigContExitList)
        {
            scr.m_callbackOnTriggerExit += TriggerDeactivate;
        }

        // The start rotation is not added to currentAngleRotated, so the limits are measured from
        // this rotated pose.
        if(RotateOnStartAngle != 0)
        {
            controller.calculateDeltaPivot();
            centerObject.transform.RotateAround(pivotObject.transform.position, Vector3.forward, RotateOnStartAngle);
            transform.position = centerObject.transform.position - controller.deltaPivotVector;
        }
        if(RotateOnStartSelfAngle != 0)
        {
            transform.Rotate(new Vector3(0, 0, RotateOnStartSelfAngle * selfRotateAngleRatio));
        }
        if(RotateOnStartAngle != 0 || RotateOnStartSelfAngle != 0)
        {
            controller.calculateDeltaPivot();
            transform.position -= controller.deltaPivotVector;
        }

        finishedLimitedAngleRotation = false;
    }

    public void TriggerActivate()
    {
        waitForTrigger = false;
        controller.changeMoveRotateScriptActiveIndex(this);
        if(ReverseOnTriggerDeactivate)
        {
            if(finishedLimitedAngleRotation)
            {
                finishedLimitedAngleRotation = false;
            }
            // Undoes the reversal made by TriggerDeactivate. For example, with speed 10 and
            // multiplier 2, deactivation gives 20 in the opposite direction, and activation
            // restores 10 in the first direction.
            if (currentlyReverseOnTriggerDeactivate)
            {
                isRotatingTowardsTargetAngle = !isRotatingTowardsTargetAngle;
                rotationSpeed /= ReverseOnTriggerDeactivateSpeedMultiplier;
                currentlyReverseOnTriggerDeactivate = false;
            }
        }
    }

    public void TriggerDeactivate()
    {
        // Without reverse mode, deactivation pauses motion until the next activation.
        if(!ReverseOnTriggerDeactivate)
        {
            waitForTrigger = true;
        }
        else if (!currentlyReverseOnTriggerDeactivate)
        {
            // In reverse mode, deactivation flips direction instead of stopping, once until the next
            // activation. It also clears the finished flag so a non-looping platform can travel back.
            isRotatingTowardsTargetAngle = !isRotatingTowardsTargetAngle;
            rotationSpeed *= ReverseOnTriggerDeactivateSpeedMultiplier;
            currentlyReverseOnTriggerDeactivate = true;

            if (finishedLimitedAngleRotation)
            {
                finishedLimitedAngleRotation = false;
            }
        }
    }

    public void UpdateScript(float deltaTime)
    {
        if (waitForTrigger == false)
        {
            // delay counts down only while not waiting, and the step that crosses zero moves by
            // the time left over. For example, with delay 0.5 and steps of 0.2, delay goes to 0.3,
            // then 0.1, and the third step calls MoveRotate(0.1).
            if(deltaTime >= delay)
            {
                MoveRotate(deltaTime - delay);
                delay = 0.0f;
            }
            else
            {
                delay -= deltaTime;
            }
        }
    }

    void MoveRotate(float deltaTime)
    {
        // A finished non-looping platform skips all of this, including following the pivot.
        // pivotPrevPos then stays old, so the pivot's whole movement is applied at once when
        // motion resumes.
        if(rotation == Rotation.FullCircleLooping ||
            rotation == Rotation.LimitedAngleLooping ||
            (rotation == Rotation.LimitedAngleNonLooping && finishedLimitedAngleRotation == false))
        {
            float rotationDeltaAngle = Mathf.Abs(rotationSpeed * deltaTime);

            float criticalAngle;
            float newAngleRotated = currentAngleRotated;
            if (rotation == Rotation.LimitedAngleLooping || 
                (rotation == Rotation.LimitedAngleNonLooping && finishedLimitedAngleRotation == false))
            {
                if(isRotatingTowardsTargetAngle == true)
                {
                    // criticalAngle is the angle left to the end being approached.
                    criticalAngle = Mathf.Abs(rotateAngle - currentAngleRotated);
                }
                else
                {
                    criticalAngle = Mathf.Abs(currentAngleRotated);
                }
                // An overshoot clamps to that end. Looping modes turn round and spend the
                // remainder in the new direction. For example, with rotateAngle 90, at 85 and a
                // step of 10: clamp to 90, reverse, 5 left, ending at 85.
                if(rotationDeltaAngle > criticalAngle)
                {
                    if(isRotatingTowardsTargetAngle == true)
                    {
                        newAngleRotated = rotateAngle;
                    }
                    else
                    {
                        newAngleRotated = 0.0f;
                    }
                    //now rotate angle is max
                    if(rotation == Rotation.LimitedAngleNonLooping)
                    {
                        finishedLimitedAngleRotation = true;
                        rotationDeltaAngle = 0.0f;
                    }
                    else
                    {
                        isRotatingTowardsTargetAngle = !isRotatingTowardsTargetAngle;
                        rotationDeltaAngle -= criticalAngle;
                    }
                }
            }

            // A negative rotateAngle makes the range run downward, and moving back flips the sign
            // again. Full-circle mode has no clamp, so currentAngleRotated grows without bound.
            if(rotateAngle < 0)
            {
                rotationDeltaAngle *= (-1.0f);
            }
            if(isRotatingTowardsTargetAngle == false)
            {
                rotationDeltaAngle *= (-1.0f);
            }
            newAngleRotated += rotationDeltaAngle;

            // Moves the centre by the pivot's displacement since the last step so it keeps
            // orbiting a moving pivot, then turns it by the change in angle only.
            centerObject.transform.position += pivotObject.transform.position - pivotPrevPos;
            centerObject.transform.RotateAround(pivotObject.transform.position, Vector3.forward, newAngleRotated - currentAngleRotated);
            if (isSelfRotate == true)
            {
                controller.currentAngleZ = controller.currentAngleZ + (newAngleRotated - currentAngleRotated) * selfRotateAngleRatio;
                controller.angleChanged = true;
                controller.calculateDeltaPivot();
            }
            // The result goes to the controller as a position with its changed flag set; this
            // method does not move the transform itself.
            controller.currentPosition = centerObject.transform.position - controller.deltaPivotVector;
            controller.positionChanged = true;
            currentAngleRotated = newAngleRotated;
            pivotPrevPos = pivotObject.transform.position;
        }
    }
}
