/*
 * Moves a Rigidbody2D's linear drag step by step toward TargetLinearDrag in FixedUpdate, but only
 * while not waiting for a trigger. Activating triggers start the change, optionally setting the
 * drag at once and counting down a limited number of activations; deactivating triggers pause it
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeLinearDragScript : MonoBehaviour
{


    public float TargetLinearDrag;

    [Tooltip("Change of drag per second")]
    public float DragChangeSpeed;

    [Tooltip("If < 0 - then it wont override drag value")]
    public float SetDragOnTrigger;

    Rigidbody2D rb2D;

    [Header("Trigger stuff")]
    public List<TriggerScript> ActivateTriggerList;

    public List<TriggerScript> DeactivateTriggerList;

    /// <summary>
    /// Starts true only when some activating list has entries and DisableWaitingForTriggerOnStart
    /// is not set.
    /// </summary>
    bool waitForTrigger;

    public List<TriggerContinuousScript> ActivateTrigContEnterList;
    public List<TriggerContinuousScript> ActivateTrigContExitList;
    public List<TriggerContinuousScript> DeactivateTrigContEnterList;
    public List<TriggerContinuousScript> DeactivateTrigContExitList;

    [Tooltip("Disable waiting on trigger on start even if has activating triggers")]
    public bool DisableWaitingForTriggerOnStart;

    [Tooltip("Set -1 for unliminted number of trigger activation")]
    public int numberTriggerActivations = -1;

    void Awake()
    {
        // Cached in Awake, before Start subscribes TriggerActivate, which writes rb2D.drag.
        rb2D = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start()
    {


        if (ActivateTriggerList != null && ActivateTriggerList.Count > 0 ||
            ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count > 0 ||
            ActivateTrigContExitList != null && ActivateTrigContExitList.Count > 0)
        {
            waitForTrigger = true;

            if (DisableWaitingForTriggerOnStart)
	        {
                waitForTrigger = false;
            }

            foreach (TriggerScript triggerScript in ActivateTriggerList)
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

        foreach (TriggerScript triggerScript in DeactivateTriggerList)
        {
            triggerScript.m_callbackOnTrigger += TriggerDeactivate;
        }

        foreach (TriggerContinuousScript tTriggerContinuousScript in DeactivateTrigContEnterList)
        {
            tTriggerContinuousScript.m_callbackOnTriggerEnter += TriggerDeactivate;
        }

        foreach (TriggerContinuousScript tTriggerContinuousScript in DeactivateTrigContExitList)
        {
            tTriggerContinuousScript.m_callbackOnTriggerExit += TriggerDeactivate;
        }
    }

    public void TriggerActivate()
    {
		// Activations while the change is already running are ignored and don't use up the count.
		if (waitForTrigger)
		{
            // With numberTriggerActivations 2, the first two accepted activations leave 1 and then
            // 0, and a third is ignored even after TriggerDeactivate.
            if (numberTriggerActivations < 0 || numberTriggerActivations > 0)
            {
                waitForTrigger = false;
                if (SetDragOnTrigger >= 0)
                {
                    rb2D.drag = SetDragOnTrigger;
                }

                if (numberTriggerActivations > 0)
                {
                    --numberTriggerActivations;
                }
			}
		}

    }

    public void TriggerDeactivate()
    {
        // Only pauses the change; the current drag and the remaining activation count stay as they
        // are.
        waitForTrigger = true;
    }


	// Update is called once per frame
    void FixedUpdate()
    {
        if (!waitForTrigger)
        {

            // Values within 0.0001 count as equal, so no further step is taken.
            if (rb2D != null && Mathf.Abs(TargetLinearDrag - rb2D.drag) >= 0.0001f)//linear drags are not equals
            {
                float sign = Mathf.Sign(TargetLinearDrag - rb2D.drag);
                // The step is a fixed amount per physics step, not scaled by time, and the sign of
                // DragChangeSpeed is ignored.
                rb2D.drag += Mathf.Abs(DragChangeSpeed) * sign;
                // Clamps on overshoot: drag 1, target 2 and step 0.3 give 1.3, 1.6, 1.9, then 2.2
                // clamped to 2.
                if (sign > 0 && rb2D.drag > TargetLinearDrag ||
                    sign < 0 && rb2D.drag < TargetLinearDrag)
                {
                    rb2D.drag = TargetLinearDrag;
                }
            }

        }

    }


}
