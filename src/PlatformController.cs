/*
 * Moves a platform on each physics step by running, in a fixed order, one chosen script from each
 * of five kinds of platform script found on the same GameObject. Before the scripts run, it copies
 * the transform's position and Z angle into currentPosition and currentAngleZ, unless
 * positionChanged or angleChanged is already set. Afterwards, any value whose flag is set is
 * applied through the Rigidbody2D if one exists, otherwise through the transform, and that flag is
 * cleared. The first run can wait for a trigger callback and for the delay to count down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    [Space(10)]
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    public int rotatingScriptActiveIndex;
    [Tooltip("Mutually exclusive with MoveRotatePlatformScript - use only one at a time")]
    public List<RotatingPlatformScript> rotatingPlatformScriptList;

    [Space(10)]
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    public int movingScriptActiveIndex;
    public List<MovingPlatformScript> movingPlatformScriptList;

    [Space(10)]
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    public int changeDistanceFromPointScriptActiveIndex;
    public List<ChangeDistanceFromPointPlatformScript> changeDistanceFromPointPlatformScriptList;

    [Space(10)]
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    public int moveRotateScriptActiveIndex;
    [Tooltip("Do not use with MovingPlatformScript - instead set as pivot object with MovingPlatformScript on it")]
    public List<MoveRotatePlatformScript> moveRotatePlatformScriptList;

    [Space(10)]
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    public int sizeChangeScriptActiveIndex;
    public List<SizeChangeScript> sizeChangeScriptList;

    [Space(10)]
    [Tooltip("It is like general delay - because you can have some moving scripts here. Still you can use additionally delay on each inner script")]
    public float delay;

    public List<TriggerScript> triggerObjectScriptList;
    /// <summary>
    /// True only while at least one trigger is listed and none has fired yet; nothing here sets it
    /// back to true.
    /// </summary>
    bool waitForTrigger;

    [HideInInspector]
    public Rigidbody2D rb2D;
    /// <summary>
    /// Pivot in normalized units where (0.5, 0.5) is the centre; calculateDeltaPivot measures
    /// offsets from that centre.
    /// </summary>
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    [HideInInspector]
    public Vector3 deltaPivotVector = new Vector3();
    [HideInInspector]
    public Vector3 currentPosition;
    [HideInInspector]
    public float currentAngleZ;
    [HideInInspector]
    public bool positionChanged;
    [HideInInspector]
    public bool angleChanged;
    bool currentPositionAndAngleSet;

    void Awake()
    {
        // May be null; PhysicsUpdate then writes the transform directly.
        rb2D = GetComponent<Rigidbody2D>();
        // Any lists set in the inspector are replaced by the components on this GameObject, in
        // component order, so the active indices refer to that order.
        rotatingPlatformScriptList = GetComponents<RotatingPlatformScript>().ToList();
        movingPlatformScriptList = GetComponents<MovingPlatformScript>().ToList();
        moveRotatePlatformScriptList = GetComponents<MoveRotatePlatformScript>().ToList();
        sizeChangeScriptList = GetComponents<SizeChangeScript>().ToList();
        changeDistanceFromPointPlatformScriptList = GetComponents<ChangeDistanceFromPointPlatformScript>().ToList();

        // An empty list becomes null, which the null checks in PhysicsUpdate treat as nothing to
        // run.
        if(rotatingPlatformScriptList.Count == 0)
        {
            rotatingPlatformScriptList = null;
        }
        if(movingPlatformScriptList.Count == 0)
        {
            movingPlatformScriptList = null;
        }
        if (moveRotatePlatformScriptList.Count == 0)
        {
            moveRotatePlatformScriptList = null;
        }
        if (sizeChangeScriptList.Count == 0)
        {
            sizeChangeScriptList = null;
        }
        if (changeDistanceFromPointPlatformScriptList.Count == 0)
        {
            changeDistanceFromPointPlatformScriptList = null;
        }

        // A null or empty trigger list lets the platform start at once; otherwise every listed
        // trigger gets the same callback, and the first one to fire releases the platform.
        if (triggerObjectScriptList == null)
        {
            waitForTrigger = false;
        }
        else if (triggerObjectScriptList.Count == 0)
        {
            waitForTrigger = false;
        }
        else
        {
            waitForTrigger = true;

            foreach (var item in triggerObjectScriptList)
            {
                item.m_callbackOnTrigger += Trigger;
            }
        }
        setCurrentPositionAndAngleAtStart();
    }

    public void setCurrentPositionAndAngleAtStart()
    {
        // Only the first call takes effect, because the flag is never reset.
        if (currentPositionAndAngleSet == false)
        {
            currentPosition = transform.position;
            currentAngleZ = transform.rotation.eulerAngles.z;

            // Must run after currentAngleZ is read, since the pivot offset is rotated by that
            // angle.
            calculateDeltaPivot();

            currentPositionAndAngleSet = true;
        }
    }

    public void Trigger()
    {
        waitForTrigger = false;
    }

    void FixedUpdate()
    {
        if (waitForTrigger == false)
        {
            // Counts the delay down in fixed steps: with delay 0.05 and a step of 0.02 it goes to
            // 0.03, then 0.01, and on the third step 0.02 >= 0.01, so PhysicsUpdate runs.
            if (Time.fixedDeltaTime >= delay)
            {
                PhysicsUpdate(Time.fixedDeltaTime);
            }
            else
            {
                delay -= Time.fixedDeltaTime;
            }
        }
    }

    public void PhysicsUpdate(float deltaTime)
    {
        // Picks up outside changes to the transform, unless a pending change is waiting to be
        // applied.
        if (positionChanged == false)
        {
            currentPosition = transform.position;
        }

        if (angleChanged == false)
        {
            currentAngleZ = transform.rotation.eulerAngles.z;
        }

        // Kinds run in this order: rotating, moving, move-rotate, distance-from-point, size
        // change. A later script sees the shared values left by earlier ones.
        if (rotatingPlatformScriptList != null && rotatingScriptActiveIndex >= 0 && rotatingPlatformScriptList.Count > 0)
        {
            // Disabled components are skipped but still occupy their index.
            RotatingPlatformScript activeScript = rotatingPlatformScriptList[rotatingScriptActiveIndex];
            if (activeScript.enabled == true)
            {
                activeScript.UpdateScript(deltaTime);
            }
        }

        if (movingPlatformScriptList != null && movingScriptActiveIndex >= 0 && movingPlatformScriptList.Count > 0)
        {
            MovingPlatformScript activeScript = movingPlatformScriptList[movingScriptActiveIndex];
            if (activeScript.enabled == true)
            {
                activeScript.UpdateScript(deltaTime);
            }
        }
        
        if (moveRotatePlatformScriptList != null && moveRotateScriptActiveIndex >= 0 && moveRotatePlatformScriptList.Count > 0)
        {
            MoveRotatePlatformScript activeScript = moveRotatePlatformScriptList[moveRotateScriptActiveIndex];
            if (activeScript.enabled == true)
            {
                activeScript.UpdateScript(deltaTime);
            }
        }

        if (changeDistanceFromPointPlatformScriptList != null && changeDistanceFromPointScriptActiveIndex >= 0 && changeDistanceFromPointPlatformScriptList.Count > 0)
        {
            ChangeDistanceFromPointPlatformScript activeScript = changeDistanceFromPointPlatformScriptList[changeDistanceFromPointScriptActiveIndex];
            if (activeScript.enabled == true)
            {
                activeScript.UpdateScript(deltaTime);
            }
        }
        
        if (sizeChangeScriptList != null && sizeChangeScriptActiveIndex >= 0 && sizeChangeScriptList.Count > 0)
        {
            SizeChangeScript activeScript = sizeChangeScriptList[sizeChangeScriptActiveIndex];
            if (activeScript.enabled == true)
            {
                activeScript.UpdateScript(deltaTime);
            }
        }

        if(positionChanged == true)
        {
            if(rb2D != null)
            {
                // MovePosition lets the physics engine carry out the move during the step, rather
                // than teleporting the transform.
                rb2D.MovePosition(currentPosition);
            }
            else
            {
                transform.position = currentPosition;
            }
            positionChanged = false;
        }

        if(angleChanged == true)
        {
            if(rb2D != null)
            {
                rb2D.MoveRotation(currentAngleZ);
            }
            else
            {
                // Setting eulerAngles this way zeroes any X and Y rotation.
                transform.eulerAngles = new Vector3(0, 0, currentAngleZ);
            }
            angleChanged = false;
        }

        // Once the platform has run, the delay stays zero, so every later step passes the check in
        // FixedUpdate.
        delay = 0.0f;
    }

    public void calculateDeltaPivot()
    {
        float angleInRad = currentAngleZ * Mathf.Deg2Rad;
        float cosValue = Mathf.Cos(angleInRad);
        float sinValue = Mathf.Sin(angleInRad);

        // Computes (pivot − 0.5) × scale, rotated by the angle. Example: pivot (0, 0.5) and scale
        // (2, 1) at 0° give (−1, 0); at 90° (cos 0, sin 1) they give (0, −1).
        deltaPivotVector.x = -((0.5f - pivot.x) * transform.localScale.x) * cosValue + ((0.5f - pivot.y) * transform.localScale.y) * sinValue;
        deltaPivotVector.y = -((0.5f - pivot.y) * transform.localScale.y) * cosValue - ((0.5f - pivot.x) * transform.localScale.x) * sinValue;
        deltaPivotVector.z = 0.0f;
    }

    public void changeMovingScriptActiveIndex(MovingPlatformScript movingPlatformScript)
    {
        // A script that is not in the list gives −1, and the current index is then left unchanged.
        int changeIndex = movingPlatformScriptList.IndexOf(movingPlatformScript);

        if (changeIndex != -1)
        {
            movingScriptActiveIndex = changeIndex;
        }
    }

    public void changeChangeDistanceFromPointScriptActiveIndex(ChangeDistanceFromPointPlatformScript changeDistanceFromPointPlatformScript)
    {
        int changeIndex = changeDistanceFromPointPlatformScriptList.IndexOf(changeDistanceFromPointPlatformScript);

        if (changeIndex != -1)
        {
            changeDistanceFromPointScriptActiveIndex = changeIndex;
        }
    }

    public void changeMoveRotateScriptActiveIndex(MoveRotatePlatformScript moveRotatePlatformScript)
    {
        int changeIndex = moveRotatePlatformScriptList.IndexOf(moveRotatePlatformScript);

        if (changeIndex != -1)
        {
            moveRotateScriptActiveIndex = changeIndex;
        }
    }

    public void changeSizeChangeScriptActiveIndex(SizeChangeScript sizeChangePlatformScript)
    {
        int changeIndex = sizeChangeScriptList.IndexOf(sizeChangePlatformScript);

        if (changeIndex != -1)
        {
            sizeChangeScriptActiveIndex = changeIndex;
        }
    }

    public void changeRotatingScriptActiveIndex(RotatingPlatformScript rotatingPlatformScript)
    {
        int changeIndex = rotatingPlatformScriptList.IndexOf(rotatingPlatformScript);

        if (changeIndex != -1)
        {
            rotatingScriptActiveIndex = changeIndex;
        }
    }
}
