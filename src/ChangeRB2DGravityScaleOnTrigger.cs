/*
 * Sets a Rigidbody2D's gravity scale when triggers fire. Each TriggerEvent holds its own trigger
 * lists and gravity scale. Start hands every event a back-reference to this component, and each
 * event subscribes its Trigger method, so whichever event fires last decides the gravity scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChangeRB2DGravityScaleOnTrigger : MonoBehaviour
{
    public Rigidbody2D rb2D;

    [Header("Trigger continous stuff")]
    public TriggerEvent[] triggerEventList;

    // Use this for initialization
    void Start()
    {
        foreach (var tEvent in triggerEventList)
        {
            tEvent.Init(this);
        }
    }

    [Serializable]
    public class TriggerEvent
    {
        [HideInInspector]
        public ChangeRB2DGravityScaleOnTrigger changeRB2DGravityScaleOnTrigger;

        public List<TriggerScript> TriggerList;
        public List<TriggerContinuousScript> TriggerContinuousEnterObjectScriptList;
        public List<TriggerContinuousScript> TriggerContinuousExitObjectScriptList;
        public float GravityScale;

        public void Init(ChangeRB2DGravityScaleOnTrigger changeRB2DGravityScaleOnTrigger)
        {
            this.changeRB2DGravityScaleOnTrigger = changeRB2DGravityScaleOnTrigger;

            foreach (var tTriggerScript in TriggerList)
            {
                tTriggerScript.m_callbackOnTrigger += Trigger;
            }

            foreach (var tTriggerContinuousScript in TriggerContinuousEnterObjectScriptList)
            {
                tTriggerContinuousScript.m_callbackOnTriggerEnter += Trigger;
            }

            foreach (var tTriggerContinuousScript in TriggerContinuousExitObjectScriptList)
            {
                tTriggerContinuousScript.m_callbackOnTriggerExit += Trigger;
            }
        }

        public void Trigger()
        {
            // With no rb2D assigned, firing does nothing.
            if (changeRB2DGravityScaleOnTrigger.rb2D != null)
            {
                changeRB2DGravityScaleOnTrigger.rb2D.gravityScale = GravityScale;
            }
        }
    }
}
