/*
 * Removes this object's Joint2D once any subscribed trigger fires, after an optional delay. Start
 * hooks DestroyMethod into every listed one-shot, enter and exit trigger, and AddDestroyTrigger
 * adds more at runtime. The coroutine sets isDestroyActivated before its first yield, so later
 * triggers start nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyJointOnTrigger : MonoBehaviour {

    public List<TriggerScript> triggerList = new List<TriggerScript>();

    public float delayDestroyAfterTrigger = 0f;
    public List<TriggerContinuousScript> DestroyTrigContEnterList;
    public List<TriggerContinuousScript> DestroyTrigContExitList;
    bool isDestroyActivated = false;

    void Start () {
        if(triggerList != null && triggerList.Count > 0) {
            foreach(TriggerScript trig in triggerList) {
                trig.m_callbackOnTrigger += DestroyMethod;
            }
        }
        if (DestroyTrigContEnterList != null && DestroyTrigContEnterList.Count > 0) {
            foreach (TriggerContinuousScript trig in DestroyTrigContEnterList) {
                trig.m_callbackOnTriggerEnter += DestroyMethod;
            }
        }
        if (DestroyTrigContExitList != null && DestroyTrigContExitList.Count > 0) {
            foreach (TriggerContinuousScript trig in DestroyTrigContExitList) {
                trig.m_callbackOnTriggerExit += DestroyMethod;
            }
        }
    }

    public void AddDestroyTrigger(TriggerScript triggerScript) {
        triggerScript.m_callbackOnTrigger += DestroyMethod;
        triggerList.Add(triggerScript);
    }

    void DestroyMethod() {
        if(!isDestroyActivated) {
            StartCoroutine(DestroyCoroutine());
        }
    }

    IEnumerator DestroyCoroutine() {
        isDestroyActivated = true;
        float delay = delayDestroyAfterTrigger;
        // The delay counts down by frame time; with 0 the joint is removed in the coroutine's
        // first step, before StartCoroutine returns.
        while(delay > 0) {
            delay -= Time.deltaTime;
            yield return null;
        }
        Destroy(GetComponent<Joint2D>());
        yield return null;
    }
}
