/*
 * Moves a Rigidbody2D toward the rocket, away from it, toward a Transform, or along the heading to
 * that Transform taken at Start. It moves by easing its speed up, by a force that ramps up and can
 * scale with distance, or by one impulse per activation. When any activate list has entries, it
 * idles until one fires, and deactivate triggers idle it again. While moving, it sets the four
 * control points of an optional line curve between itself and its target, fading that line in or
 * out on activation, on deactivation, and when the rocket is gone or exploded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FollowRocketScript : MonoBehaviour
{
    public enum FollowMode
    {
        Rocket,
        RocketOpposite,
        Object,
        ObjectOnStart
    };

    //follow rocket or go opposite to its position or follow received object
    public FollowMode followMode;


    //following by Speed (initialSpeed -> Speeds incrementally) or Force(additional force to rigidbody every fixed update)
    public enum MoveMode
    {
        Speed,
        Force,
        /// <summary>
        /// Pushes once, then deactivates, so another impulse needs another activation.
        /// </summary>
        Impulse
    };
    public MoveMode moveMode;
    public float Speed = 1.0f;

    [Tooltip("If SpeedMax > Speed then it will take random value between Speed and SpeedMax on start")]
    public float SpeedMax = 1.0f;
    public float Force = 1.0f;

    [Tooltip("If ForceMax > Force then it will take random value between Force and ForceMax on start")]
    public float ForceMax = 1.0f;

    [Tooltip("Matters when we have force mode set to Linear, InverseLinear, Squared, InverseSquared")]
    public float ForceRadius = 1.0f;

    /// <summary>
    /// Seconds to ramp from zero to full value; 0 gives the full value on the first step.
    /// </summary>
    public float TimeToGetFullSpeed = 1.0f;
    public float TimeToGetFullForce = 1.0f;

    [Tooltip("If we want to rotate towards pursued object")]
    public bool RotateTowardsObject = false;
    /// <summary>
    /// Its offset from this object defines the body's forward; it must be set when rotating in
    /// Rocket or Object mode.
    /// </summary>
    public Transform ForwardDirectionObject;
    /// <summary>
    /// Used as a Slerp fraction per second, not as degrees per second.
    /// </summary>
    public float RotateSpeed=0.0f;
    [Tooltip("If RotateSpeedMax > RotateSpeed then it will take random value between RotateSpeed and RotateSpeedMax on start")]
    public float RotateSpeedMax = 0.0f;

    /// <summary>
    /// Applied only after a trigger activation; with no activate triggers, movement starts at once.
    /// </summary>
    public float delay = 0.0f;

    public enum ForceMode
    {
        Constant,
        Linear,
        InverseLinear,
        Squared,
        InverseSquared
    };
    public ForceMode forceMode;

	/// <summary>
	/// currentForceTemp is the ramped force, reset on each activation; currentSpeed is the ramped
	/// speed, reset on deactivation.
	/// </summary>
	private float currentForce, currentForceTemp, currentSpeed, initialSpeed;

    private Rigidbody2D rb2D;

    [Tooltip("For Rocket follow mode - leave this empty")]
	public Transform followObject;

    private Vector2 initialDirVec;

    [Header("Trigger stuff")]
    public List<TriggerScript> ActivateTriggerList;
    public List<TriggerScript> DeactivateTriggerList;

    [Tooltip("Set -1 for unlimited number of trigger activation")]
    public int numberTriggerActivations = -1;
    private bool waitForTrigger;

    public List<TriggerContinuousScript> ActivateTrigContEnterList;
    public List<TriggerContinuousScript> ActivateTrigContExitList;
    public List<TriggerContinuousScript> DeactivateTrigContEnterList;
    public List<TriggerContinuousScript> DeactivateTrigContExitList;

	public System.Action m_callbackOnTriggerActivate;

    [Header("Gravity Line Renderer stuff")]
    [Tooltip("If null - just wont do anything here")]
	public LineRendererGravityAnimatedScript LRGrAnim;

    [HideInInspector]
    public Vector2 previousPosition, currentPosition;
    private float currentRotateSpeed;
    

    void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }
	// Use this for initialization
	public void Start () 
	{
		currentSpeed = 0;

        // Captured once, so the heading stays fixed even if followObject moves later.
        if (followMode == FollowMode.ObjectOnStart)
            initialDirVec = followObject.position - transform.position;

		//set random speed
		if (SpeedMax <= Speed)
			initialSpeed = Speed;
		else
			initialSpeed = UnityEngine.Random.Range (Speed, SpeedMax);

        SetCurrentForce();

        if (RotateSpeedMax <= RotateSpeed)
            currentRotateSpeed = RotateSpeed;
        else
            currentRotateSpeed = UnityEngine.Random.Range(RotateSpeed, RotateSpeedMax);

        if (!HasActivateTriggers())
        {
            waitForTrigger = false;
        }
        else
        {
            waitForTrigger = true;

            foreach (TriggerScript trigger in ActivateTriggerList)
            {
                trigger.m_callbackOnTrigger += TriggerActivate;
            }

            foreach (TriggerContinuousScript triC in ActivateTrigContEnterList)
            {
                triC.m_callbackOnTriggerEnter += TriggerActivate;
            }
            foreach (TriggerContinuousScript triC in ActivateTrigContExitList)
            {
                triC.m_callbackOnTriggerExit += TriggerActivate;
            }
        }

        foreach (TriggerScript trigger in DeactivateTriggerList)
        {
            trigger.m_callbackOnTrigger += TriggerDeactivate;
        }

        foreach (TriggerContinuousScript triC in DeactivateTrigContEnterList)
        {
            triC.m_callbackOnTriggerEnter += TriggerDeactivate;
        }
        foreach (TriggerContinuousScript triC in DeactivateTrigContExitList)
        {
            triC.m_callbackOnTriggerExit += TriggerDeactivate;
        }
	}

    /// <summary>
    /// Public so the force can be rolled again from [Force, ForceMax].
    /// </summary>
    public void SetCurrentForce()
    {
        if (ForceMax <= Force)
            currentForce = Force;
        else
            currentForce = UnityEngine.Random.Range(Force, ForceMax);
    }

    public bool HasActivateTriggers()
    {
        return ActivateTriggerList != null && ActivateTriggerList.Count != 0 ||
            ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count != 0 ||
            ActivateTrigContExitList != null && ActivateTrigContExitList.Count != 0;
    }


    public void TriggerActivate()
    {
        //Can be activated only if waiting for
        if (waitForTrigger && (numberTriggerActivations<0 || numberTriggerActivations > 0))
        {
			currentForceTemp = 0.0f;

            waitForTrigger = false;

			SetGravityLineRendererActive (true);

			if (m_callbackOnTriggerActivate != null)
				m_callbackOnTriggerActivate ();

            if(numberTriggerActivations > 0)
                --numberTriggerActivations;

            if (delay > 0)
            {
                delayLeft = delay;
            }
        }
    }

	private float delayLeft;

    public void TriggerDeactivate()
    {
        waitForTrigger = true;
        // Speed restarts from zero on the next activation; the force ramp is reset in
        // TriggerActivate instead.
        currentSpeed = 0;

		SetGravityLineRendererActive (false);
	}

	private void SetGravityLineRendererActive(bool active)
	{
		if (LRGrAnim != null) {
			LRGrAnim.StopAllCoroutines ();
			LRGrAnim.FadeInOutCoroutineIsRunning = false;
			LRGrAnim.StartCoroutine (LRGrAnim.FadeInOutCoroutine (active));
		} 
	}

	void FixedUpdate()
	{
		if (!waitForTrigger && rb2D != null && GameController.instance.rocket!= null) {
			//if Delay then wait
			if (delayLeft > 0) {
				delayLeft -= Time.fixedDeltaTime;

				if (delayLeft > 0)
					return;
			}
			Vector2 direction = Vector2.zero;
			Vector2 targetDirection = Vector2.zero;
			switch (followMode) {
			case FollowMode.Rocket:
				//prejdeny smercik
				direction = GameController.instance.rocket.RocketBody.transform.position - transform.position;
				break;
			case FollowMode.RocketOpposite:
				//prejdeny smercik
				direction = transform.position - GameController.instance.rocket.RocketBody.transform.position;
				break;
            case FollowMode.Object:
                    if (followObject != null)
                    direction = followObject.position - transform.position;
                    else
                    {
                        direction = Vector2.zero;
                    }
				break;
			case FollowMode.ObjectOnStart:
				direction = initialDirVec;
				break;
			default:
				throw new System.NotImplementedException ("Not implemented follow mode: " + followMode);
			}

            if (RotateTowardsObject)
            {
                if (followMode == FollowMode.Rocket || followMode == FollowMode.Object)
                {
                    // Keeps the target heading for the rotation below while movement follows the
                    // forward marker, so the body travels where it faces and turns toward its
                    // target.
                    targetDirection = direction;
                    direction = ForwardDirectionObject.position - transform.position;
                }
            }
                
            //set up movement speed
            switch (moveMode)
            {
                case MoveMode.Force:
				//additional force
				float radius=0.0f;

				//calculate radius if Rocket following mode else keep if Opposite
                if(followMode == FollowMode.Rocket || followMode == FollowMode.RocketOpposite)
                {
					// Distance used by the distance-based force modes; it stays 0 in Object mode
					// with no followObject.
					radius = ((Vector2)transform.position - (Vector2)GameController.instance.rocket.RocketBody.transform.position).magnitude;
                    }
                else if(followMode == FollowMode.Object)
                {
                    if (followObject != null)
                    radius = ((Vector2)transform.position - (Vector2)followObject.position).magnitude;
                }
                    else if(forceMode != ForceMode.Constant)
                    {
                        // Reached only in ObjectOnStart, which has no live distance, so only
                        // Constant force works there.
                        throw new System.Exception("Follow mode: " + followMode + " is not compatible with force mode: " + forceMode);
                    }



                float coef = 1.0f;
				switch (forceMode) {
				case ForceMode.Constant:
					coef = 1;
					break;
				case ForceMode.Linear:
					// With ForceRadius 4 and distance 1: Linear gives 0.75, Squared 0.5625,
					// InverseLinear 0.25 and InverseSquared 0.0625. At or beyond the radius,
					// Linear and Squared give 0 and the inverse modes give 1.
					coef = 1 - Mathf.Clamp (radius, 0, ForceRadius) / ForceRadius;
					break;
				case ForceMode.InverseLinear:
					coef = Mathf.Clamp (radius, 0, ForceRadius) / ForceRadius;
					break;
				case ForceMode.Squared:
					coef = Mathf.Pow (1 - Mathf.Clamp (radius, 0, ForceRadius) / ForceRadius, 2);
					break;
				case ForceMode.InverseSquared:
					coef = Mathf.Pow (Mathf.Clamp (radius, 0, ForceRadius) / ForceRadius, 2);
					break;
				default:
					throw new System.NotImplementedException ("Not implemented force mode: " + forceMode);
				} 


				//Change overtime
                if (TimeToGetFullForce == 0)
                {
                    currentForceTemp = currentForce;
                }
                else
                {
					// A force of 10 over 2 seconds, with steps of 0.02, adds 0.1 per step and
					// reaches full force after 100 steps.
					currentForceTemp = Mathf.Clamp(currentForceTemp + currentForce * Time.fixedDeltaTime / TimeToGetFullForce, 0, currentForce);
                }

                // The extra fixedDeltaTime factor makes each step's force currentForceTemp times
                // coef times the step.
                rb2D.AddForce(direction.normalized * currentForceTemp * coef * Time.fixedDeltaTime);
                    break;
                case MoveMode.Impulse:
                    rb2D.AddForce(direction.normalized * currentForce, ForceMode2D.Impulse);
                    TriggerDeactivate();
                    break;
                case MoveMode.Speed:
                //Change overtime
                if (TimeToGetFullSpeed == 0)
                {
                    currentSpeed = initialSpeed;
                }
                else
                {
                    currentSpeed = Mathf.Clamp(currentSpeed + initialSpeed * Time.fixedDeltaTime / TimeToGetFullSpeed, 0, initialSpeed);
                }

                // A zero direction vector normalizes to zero, so a missing followObject leaves it
                // still.
                rb2D.MovePosition((Vector2)transform.position + direction.normalized * currentSpeed * Time.fixedDeltaTime);
                    break;
                default:
                    throw new System.NotImplementedException("Not implemented move mode: " + moveMode);
            }

                if (RotateTowardsObject)
            {
                if (followMode == FollowMode.Rocket || followMode == FollowMode.Object)
                {
                    // Turns the body so the marker points along the target heading: a target
                    // straight up (90) with the marker on local +x (0) gives a goal rotation of 90
                    // degrees.
                    float targetAngle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
                    Vector2 diff = ForwardDirectionObject.position - transform.position;
                    float forwardAngle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - transform.rotation.eulerAngles.z;
                    Quaternion qTo = Quaternion.AngleAxis(targetAngle - forwardAngle, Vector3.forward);
                    // A rotate speed of 5 with step 0.02 covers 10% of the remaining turn each
                    // step.
                    Quaternion quat = Quaternion.Slerp(transform.rotation, qTo, currentRotateSpeed * Time.fixedDeltaTime);
                    rb2D.MoveRotation(quat.eulerAngles.z);
                }
            }

            //update queue for linerendergravityAnimated
            if (LRGrAnim != null && !GameController.instance.rocket.isRocketExploded && followMode != FollowMode.ObjectOnStart) {
				//check wheter to follow ocket or object
				Transform toFollow = followMode == FollowMode.Object ? followObject : GameController.instance.rocket.RocketBody.transform;

				Vector3 targetVelocity = followMode == FollowMode.Object ? Vector3.zero : (Vector3)GameController.instance.rocket.velocityVec;


				//get positions
				currentPosition = transform.position;

				// Displacement since the last update, not a per-second velocity.
				Vector3 ownVelocity = currentPosition - previousPosition;

				previousPosition = currentPosition;

				// Scales both velocities into offsets for the inner control points, bending the
				// line toward where each end is heading.
				float stretchConst = 15.0f;

				LRGrAnim.curve.points [0] = toFollow.position;
                LRGrAnim.curve.points[1] = (toFollow.position + targetVelocity * stretchConst);


				LRGrAnim.curve.points [2] = transform.position + ownVelocity * stretchConst;
				LRGrAnim.curve.points [3] = transform.position;
                
                //opposite direction
                if (followMode == FollowMode.RocketOpposite)
                {
                    LRGrAnim.curve.points[0] = transform.position;
                    LRGrAnim.curve.points[1] = transform.position;

                    LRGrAnim.curve.points[2] = toFollow.position + targetVelocity * stretchConst;
                    LRGrAnim.curve.points[3] = toFollow.position;
                }
        	}
		}

        // Runs even while waiting for a trigger; the enabled and running checks start one fade-out
        // instead of restarting it every step.
        if (GameController.instance.rocket == null || GameController.instance.rocket.isRocketExploded)
        {
            if (LRGrAnim != null && LRGrAnim.lr.enabled && !LRGrAnim.FadeInOutCoroutineIsRunning)
            {
                SetGravityLineRendererActive(false);
            }
        }
	}
}
