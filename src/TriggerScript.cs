/*
 * Fires once, when a rocket part first touches this trigger. It plays the trigger sound, spawns
 * the good or evil explosion chosen by this object's tag, and then calls m_callbackOnTrigger. The
 * triggered flag turns every later contact into a no-op for this instance. IsRocketPart is public
 * and static so TriggerContinuousScript can apply the same rule.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    public delegate void OnTriggerCallback();
    public OnTriggerCallback m_callbackOnTrigger;

    bool triggered = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (triggered || !IsRocketPart(other))
            return;
        triggered = true;

        if (MusicManager.instance != null)
            MusicManager.instance.audioTrigger.Play();

        GameController gc = GameController.instance;
        // The fourth chapter swaps in the 3D explosion prefabs; a tag other than the two gives no
        // explosion, but the callback still runs.
        bool fourthChapter = gc.activeBackground == GameController.Background.FourthChapter;
        GameObject explosionPrefab = null;
        if (CompareTag("triggerGood"))
            explosionPrefab = fourthChapter ? gc.triggerExplosionGood3DPrefab : gc.triggerExplosionGoodPrefab;
        else if (CompareTag("triggerEvil"))
            explosionPrefab = fourthChapter ? gc.triggerExplosionEvil3DPrefab : gc.triggerExplosionEvilPrefab;
        if (explosionPrefab != null)
        {
            GameObject explosion = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
            if (gc.loadedLevel != null)
                explosion.transform.parent = gc.loadedLevel.transform;
        }

        if (m_callbackOnTrigger != null)
            m_callbackOnTrigger();
    }

    // The rocket's parts: engine block, legs and the body.
    public static bool IsRocketPart(Collider2D other)
    {
        if (other.CompareTag("engineBlock") || other.CompareTag("rocketLeg"))
            return true;
        // Other colliders count only if they belong to the rocket's body object; with no rocket,
        // the answer is false.
        RocketScript rocket = GameController.instance.rocket;
        return rocket != null && other.gameObject == rocket.RocketBody;
    }
}
