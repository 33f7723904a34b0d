/*
 * Teleports the rocket when any configured trigger fires. Start subscribes Trigger to plain
 * triggers and to continuous-trigger enter or exit events. Trigger attaches a departure effect,
 * fixes the destination, plays the in-sound and schedules TeleportRocketTo 0.2 s later. That
 * method then moves the rocket, adds the arrival effect, stops all bodies and plays the out-sound.
 * TeleportToTempPos and initialTeleportEffect carry state between the two calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportOnTrigger : MonoBehaviour
{
    public Transform TeleportTo;
    public List<TriggerScript> TriggerList;
    public List<TriggerContinuousScript> TriggerContinuousEnterObjectScriptList;
    public List<TriggerContinuousScript> TriggerContinuousExitObjectScriptList;
    public GameObject TeleportEffect;
    public GameObject TeleportEffectReversed;
    public AudioSource InAudioSource;
    public AudioSource OutAudioSource;
    public AudioClip audioClip;
    private Vector3 TeleportToTempPos;
    private GameObject initialTeleportEffect;
    void Start()
    {
        foreach (TriggerScript script in TriggerList)
        {
            script.m_callbackOnTrigger += Trigger;
        }
        foreach (TriggerContinuousScript script in TriggerContinuousEnterObjectScriptList)
        {
            script.m_callbackOnTriggerEnter += Trigger;
        }
        foreach (TriggerContinuousScript script in TriggerContinuousExitObjectScriptList)
        {
            script.m_callbackOnTriggerExit += Trigger;
        }
    }
    public void Trigger()
    {
        if (TeleportTo != null)
        {
            initialTeleportEffect = Instantiate(TeleportEffectReversed, GameController.instance.rocket.RocketBody.transform.position, Quaternion.identity);
            initialTeleportEffect.transform.SetParent(GameController.instance.rocket.RocketBody.transform);
            // The offset is measured from RocketBody but applied to the rocket root, so the body
            // lands on TeleportTo. Example: root at (0,0), body at (1,0) and target at (10,5) give
            // a vector of (9,5) and a root at (9,5).
            Vector3 TeleportVector = (TeleportTo.position - GameController.instance.rocket.RocketBody.transform.position);
            TeleportToTempPos = GameController.instance.rocket.transform.position + TeleportVector;
            // The destination is fixed now, so if TeleportTo moves during the delay, the jump is
            // not affected.
            Invoke("TeleportRocketTo", 0.2f);
            OutAudioSource.gameObject.SetActive(false);
            InAudioSource.gameObject.SetActive(true);
            InAudioSource.Play();
        }
    }

    public void TeleportRocketTo()
    {
        // Reparented to the teleporter so the departure effect stays behind instead of moving with
        // the rocket.
        initialTeleportEffect.transform.SetParent(transform);
        GameController.instance.rocket.transform.position = TeleportToTempPos;
        GameObject teleportEffect = Instantiate(TeleportEffect, GameController.instance.rocket.RocketBody.transform.position, Quaternion.identity);
        teleportEffect.transform.SetParent(GameController.instance.rocket.RocketBody.transform);
        StopRocket();
        InAudioSource.gameObject.SetActive(false);
        OutAudioSource.gameObject.SetActive(true);
        OutAudioSource.transform.position = GameController.instance.rocket.RocketBody.transform.position;
        OutAudioSource.Play();
    }

    private void StopRocket()
    {
        // Only the linear velocity of every child Rigidbody2D is zeroed, so the rocket arrives
        // without drift.
        foreach(Rigidbody2D body in GameController.instance.rocket.GetComponentsInChildren<Rigidbody2D>())
        {
            body.velocity = Vector2.zero;
        }
    }
}
