/*
 * Reacts to any subscribed trigger by waiting delayDestroyAfterTrigger seconds, then either
 * breaking the player rocket into pieces or destroying its own GameObject. Start hooks
 * DestroyMethod into the one-shot, enter and exit trigger lists, and AddDestroyTrigger adds one at
 * runtime. The coroutine's first step sets isDestroyActivated, so only the first trigger counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyOnTriggerScript : MonoBehaviour {

    public List<TriggerScript> triggerList = new List<TriggerScript>();

    public float delayDestroyAfterTrigger = 0f;
    public List<TriggerContinuousScript> DestroyTrigContEnterList;
    public List<TriggerContinuousScript> DestroyTrigContExitList;
    public bool DestroyRocket = false;
    public bool setRocketEngineBlockMassOnDestroy = false;
    public float RocketEngineBlockMassOnDestroy = 0.01f;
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
        while(delay > 0) {
            delay -= Time.deltaTime;
            yield return null;
        }
        // In rocket mode this object itself is left in place; only the rocket is replaced with
        // pieces through GameController.
        if(DestroyRocket) {
            GameController.instance.rocket.ReplaceRocketBodyWithPieces();
            if(setRocketEngineBlockMassOnDestroy) {
                // Auto mass is switched off first because Unity computes the mass from the
                // colliders while useAutoMass is on, and would ignore the assigned value.
                GameController.instance.rocket.engineBlockRigidBody.useAutoMass = false;
                GameController.instance.rocket.engineBlockRigidBody.mass = RocketEngineBlockMassOnDestroy;
            }
        } else {
            Destroy(gameObject);
        }
        yield return null;
    }
}
