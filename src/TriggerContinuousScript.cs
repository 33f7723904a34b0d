/*
 * Turns per-collider trigger events into one enter and one exit for the whole rocket. It keeps a
 * list of rocket colliders currently inside: the enter callback fires when the list goes from
 * empty to one, and the exit callback fires when it empties again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerContinuousScript : MonoBehaviour
{
    public delegate void OnTriggerCallback();
    public OnTriggerCallback m_callbackOnTriggerEnter;
    public OnTriggerCallback m_callbackOnTriggerExit;

    // The rocket enters with its first part and leaves with its last.
    List<Collider2D> rocketPartsInside = new List<Collider2D>();

    void OnTriggerEnter2D(Collider2D other)
    {
        // Contains stops a repeated enter from the same collider from being counted twice.
        if (!TriggerScript.IsRocketPart(other) || rocketPartsInside.Contains(other))
            return;
        // A destroyed collider sends no exit, so its entry compares equal to null and is dropped
        // before counting.
        rocketPartsInside.RemoveAll(c => c == null);
        rocketPartsInside.Add(other);
        if (rocketPartsInside.Count == 1 && m_callbackOnTriggerEnter != null)
            m_callbackOnTriggerEnter();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!rocketPartsInside.Remove(other))
            return;
        rocketPartsInside.RemoveAll(c => c == null);
        if (rocketPartsInside.Count == 0 && m_callbackOnTriggerExit != null)
            m_callbackOnTriggerExit();
    }
}
