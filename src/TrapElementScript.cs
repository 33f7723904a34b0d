/*
 * Pushes shared settings to platform scripts on this object and its children. Every
 * distance-change script gets step index 1, and an optional calculation time. Every rotating
 * script gets the optional rotation speed. SetValues runs in Awake unless SetInAwake is cleared;
 * in that case a caller must invoke it.
 */
using UnityEngine;

public class TrapElementScript : MonoBehaviour
{
    public bool SetRotationSpeed;
    public float RotationSpeed;
    public bool SetTimeToCalcSpeedForChangeDistance;
    public float TimeToCalcSpeedForChangeDistance;

    ChangeDistanceFromPointPlatformScript[] changeDistanceScripts;
    MoveRotatePlatformScript[] moveRotatePlatformScripts;
    RotatingPlatformScript[] rotatingPlatformScripts;

    public bool SetInAwake = true;

    void Awake()
    {
        if (SetInAwake)
        {
            SetValues();
        }
    }

    public void SetValues()
    {
        changeDistanceScripts = GetComponentsInChildren<ChangeDistanceFromPointPlatformScript>();
        
        if (SetTimeToCalcSpeedForChangeDistance)
        {
            foreach (var script in changeDistanceScripts)
            {
                script.TimeToCalcSpeed = TimeToCalcSpeedForChangeDistance;
            }
        }

        foreach (var script in changeDistanceScripts)
        {
            // This is set on every distance script, whatever the flags say.
            script.InitStepIndex = 1;
        }

        moveRotatePlatformScripts = GetComponentsInChildren<MoveRotatePlatformScript>();
        rotatingPlatformScripts = GetComponentsInChildren<RotatingPlatformScript>();

        // Returning early skips only the rotation settings; both component arrays have already
        // been gathered.
        if (!SetRotationSpeed)
        {
            return;
        }

        foreach (var script in moveRotatePlatformScripts)
        {
            script.rotationSpeed = RotationSpeed;
            // rotateAngle takes the sign of the speed: -1 for a negative speed, 1 for zero or a
            // positive one.
            script.rotateAngle = RotationSpeed < 0? -1:1;
        }

        foreach(var script in rotatingPlatformScripts)
        {
            script.rotationSpeed = RotationSpeed;
        }
    }
}
