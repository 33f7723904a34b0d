/*
 * Decides when the rocket body shatters and finishes detaching its landing legs. Unless the rocket
 * has exploded, any non-leg hit, or a second contact from the same leg object, makes RocketScript
 * replace the body with pieces. When the first hinge joint breaks, a coroutine picks the other
 * joint, plays its spark effect, waits about 2.5 seconds, then sets its break limits to zero and
 * pushes the freed leg outward shortly after.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketBodyScript : MonoBehaviour
{
    private List<HingeJoint2D> legsJointList;

    public RocketScript rocketScript;
    private List<GameObject> listOfCollidedLegs = new List<GameObject>();

    public List<HingeJoint2D> legsJointBrokenList { get; private set; }


    private void Start()
    {
        legsJointList = new List<HingeJoint2D>();
        legsJointBrokenList = new List<HingeJoint2D>();
        var hJointArray = GetComponents<HingeJoint2D>();
        foreach (var hJoint in hJointArray)
        {
            legsJointList.Add(hJoint);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (!rocketScript.isRocketExploded)
        {
            if (coll.gameObject.CompareTag("rocketLeg"))
            {
                // A leg's first contact is only recorded; entries are never removed, so any later
                // contact from that same leg shatters the body.
                if (listOfCollidedLegs.Contains(coll.gameObject))
                {
                    rocketScript.ReplaceRocketBodyWithPieces();
                }
                else
                {
                    listOfCollidedLegs.Add(coll.gameObject);
                }
            }
            else
            {
                rocketScript.ReplaceRocketBodyWithPieces();
            }
        }
    }

    private void OnJointBreak2D(Joint2D brokenJoint)
    {
        if (brokenJoint is HingeJoint2D)
        {
            legsJointBrokenList.Add(brokenJoint as HingeJoint2D);
            if (legsJointBrokenList.Count == 1)
            {
                StartCoroutine(AutoBreakSecondLeg());
            }
        }
    }

    private System.Collections.IEnumerator AutoBreakSecondLeg()
    {
        float delay = 2.5f;
        HingeJoint2D legJoint = null;
        ParticleSystem ps = null;
        if (legsJointBrokenList.Count == 1)
        {
            foreach (var joint in legsJointList)
            {
                if (joint != legsJointBrokenList[0])
                {
                    legJoint = joint;
                    legsJointBrokenList.Add(legJoint);
                    ps = rocketScript.rightLegSparkAutoDropPS;
                    if (legJoint.connectedBody.gameObject.name == "legLeft")
                    {
                        ps = rocketScript.leftLegSparkAutoDropPS;
                    }
                    ps.Play();
                }
            }
        }
        yield return 0;
        // Counts frame time down from 2.5 until it goes negative.
        while (delay >= 0)
        {
            delay -= Time.deltaTime;
            yield return 0;
        }
        if (legJoint != null)
        {
            legJoint.breakForce = 0;
            legJoint.breakTorque = 0;
            var forceVector = transform.right.normalized;
            if (legJoint.connectedBody.gameObject.name == "legLeft")
            {
                // The left leg is pushed along the body's negative right axis, the other leg along
                // the positive one.
                forceVector = new Vector3(-forceVector.x, -forceVector.y);
            }
            ps.Emit(30);
            StartCoroutine(ApplyForceForAutoBrokenLeg(legJoint.connectedBody, forceVector));
        }
    }

    private System.Collections.IEnumerator ApplyForceForAutoBrokenLeg(Rigidbody2D rb2D, Vector3 forceVector)
    {
        // Waiting past one fixed timestep lets at least one physics step run after the break
        // limits were zeroed.
        float delay = Time.fixedDeltaTime + 0.001f;
        yield return 0;
        while (delay >= 0)
        {
            delay -= Time.deltaTime;
            yield return 0;
        }
        // The leg's rigidbody may have been destroyed during the wait.
        if (rb2D != null)
        {
            rb2D.AddForce(forceVector * 4f, ForceMode2D.Impulse);
        }
    }
}
