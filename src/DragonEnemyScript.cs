/*
 * Drives a chain of rigidbody segments joined by FixedJoint2D. Each unbroken run of segments is
 * pulled by the FollowRocketScript of its first segment, with a force proportional to the run's
 * length. Update counts the surviving joints and regroups the segments only when that count
 * changes.
 */
using UnityEngine;

public class DragonEnemyScript : MonoBehaviour
{
    public Rigidbody2D[] RB2DArray;
    public FixedJoint2D[] FixedJoint2DArray;
    public FollowRocketScript[] FollowRocketScriptArray;
    private int activeJoints;
    public float ForcePerEachDragonSegment = 100;
    public float RotateSpeed = 1.5f;

    void Start()
    {
        // At start the head pulls the whole chain: number of segments times the force per segment.
        FollowRocketScriptArray[0].Force = RB2DArray.Length * ForcePerEachDragonSegment;

        foreach (var followRocketScript in FollowRocketScriptArray)
        {
            followRocketScript.RotateSpeed = RotateSpeed;
        }
        // Starts at one less than the number of joint slots, because slot 0 is never read when
        // regrouping; segment 0 always starts a run.
        activeJoints = FixedJoint2DArray.Length - 1;
    }

    void Update()
    {
        // With no joints left, every segment already leads its own run, so there is nothing to
        // regroup.
        if (activeJoints == 0)
            return;

        int currentActiveJoints = 0;
        foreach (var fixedJoint in FixedJoint2DArray)
        {
            if (fixedJoint != null)
            {
                ++currentActiveJoints;
            }
        }
        if (currentActiveJoints == activeJoints)
            return;

        activeJoints = currentActiveJoints;
        int indexFollowRocketScript = 0;
        int currentDragonSegmentsCount = 1;
        // A null joint at i means segment i has come loose from i-1, so the run before it is
        // activated and i begins a new run. With 5 segments and joint 2 destroyed, the runs are 0
        // to 1 (force 2F) and 2 to 4 (force 3F).
        for (int i = indexFollowRocketScript + 1; i < FixedJoint2DArray.Length; ++i)
        {
            if (FixedJoint2DArray[i] == null)
            {
                ActivateFollowRocketScriptSegment(indexFollowRocketScript, currentDragonSegmentsCount);
                indexFollowRocketScript = i;
                currentDragonSegmentsCount = 1;
            }
            else
            {
                ++currentDragonSegmentsCount;
            }
        }
        // Activates the last run, which the loop leaves open.
        ActivateFollowRocketScriptSegment(indexFollowRocketScript, currentDragonSegmentsCount);
    }

    public void ActivateFollowRocketScriptSegment(int index, int numberOfSegments)
    {
        // Enables the follower at the head of the run, sets its force from the run's length, and
        // applies it through SetCurrentForce.
        FollowRocketScriptArray[index].enabled = true;
        FollowRocketScriptArray[index].Force = numberOfSegments * ForcePerEachDragonSegment;
        FollowRocketScriptArray[index].SetCurrentForce();
    }
}
