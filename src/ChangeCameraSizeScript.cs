/*
 * Animates the landscape camera size through GameController when a configured trigger fires. In
 * Start, each TriggerEvent subscribes its Trigger method to the one-shot triggers and to the enter
 * or exit callbacks of continuous triggers. Trigger stops any change already running on the owner,
 * then starts a linear change from the current size to its own target over its own duration.
 * Because older coroutines are stopped first, the most recent trigger always wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeCameraSizeScript : MonoBehaviour
{
    [System.Serializable]
    public class TriggerEvent
    {
        /// <summary>
        /// Init walks all three lists, so none of them may be null.
        /// </summary>
        public List<TriggerScript> triggerObjectScriptList;
        public List<TriggerContinuousScript> triggerContinuousEnterObjectScriptList;
        public List<TriggerContinuousScript> triggerContinuousExitObjectScriptList;
        public float CameraSize;
        public float TimeToChangeCameraSize;
        ChangeCameraSizeScript changeCameraSizeScript;

        public void Init(ChangeCameraSizeScript changeCameraSizeScript)
        {
            this.changeCameraSizeScript = changeCameraSizeScript;

            foreach (var triggerScript in triggerObjectScriptList)
            {
                triggerScript.m_callbackOnTrigger += Trigger;
            }

            foreach (var triggerContinuousEnterScript in triggerContinuousEnterObjectScriptList)
            {
                triggerContinuousEnterScript.m_callbackOnTriggerEnter += Trigger;
            }

            foreach (var triggerContinuousExitScript in triggerContinuousExitObjectScriptList)
            {
                triggerContinuousExitScript.m_callbackOnTriggerExit += Trigger;
            }
        }

        public void Trigger()
        {
            changeCameraSizeScript.StopAllCoroutines();
            // The starting size is read when the trigger fires, so an interrupted change continues
            // from wherever the size had reached.
            changeCameraSizeScript.StartCoroutine(changeCameraSizeScript.ChangeCameraSize(CameraSize, GameController.instance.GetCameraCurrentLandscapeSize(), TimeToChangeCameraSize));
        }
    }

    [Header("Trigger continous stuff")]
    public TriggerEvent[] triggerEventList;

    // Use this for initialization
    void Start () {
		
        foreach (var triggerEvent in triggerEventList)
        {
            triggerEvent.Init(this);
        }
	}

    IEnumerator ChangeCameraSize(float cameraSize, float initialCameraSize, float timeToChange)
    {
        float initialTime = Time.time;
        while (Time.time - initialTime < timeToChange)
        {
            yield return null;
            // Going from 5 to 8 over 2 seconds, the size at 1 second is 5 + 3 * 0.5 = 6.5; the
            // clamp keeps the last frame from passing the target once the elapsed time exceeds the
            // duration.
            float calcCamSize = Mathf.Clamp(initialCameraSize + (cameraSize - initialCameraSize) * (Time.time - initialTime) / timeToChange, Mathf.Min(initialCameraSize, cameraSize), Mathf.Max(initialCameraSize, cameraSize));
            GameController.instance.SetCameraCurrentLandscapeSize(calcCamSize);
        }
        // Sets the exact target after the loop; with a duration of zero or less the loop is
        // skipped and the size jumps straight to the target.
        GameController.instance.SetCameraCurrentLandscapeSize(cameraSize);
        yield return null;
    }

    /// <summary>
    /// Stops any camera change that is still running when this object goes away.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
