/*
 * Plays a short countdown at a given position, then hands control back to the game timer and
 * destroys its own object. StartTimer321 stores the canvas script and the flag, then starts the
 * coroutine. The coroutine waits out the delay and optionally deactivates the level and rocket.
 * For 0.65 s it then animates numberTwoObj followed by numberOneObj, with a click at the start of
 * each. Afterwards it reactivates the level on the play screen, starts, resumes or shows the
 * timer, and pauses the timer off the play screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class TimerBlockyNumbers : MonoBehaviour {

	public GameObject numberOneObj;
	public GameObject numberTwoObj;
	public GameObject numberThreeObj;

	ToolCanvasScript toolCanvasScript;
	bool stopTimeScale;

    public void StartTimer321(Vector3 position, ToolCanvasScript toolCanvasScript, bool stopTimeScale, float delay, bool onResume) {        
        this.toolCanvasScript = toolCanvasScript;        
        this.stopTimeScale = stopTimeScale;        
        StartCoroutine(timer321Coroutine(0.65f, position, delay, onResume));        
	}

	IEnumerator timer321Coroutine(float timeDuration, Vector2 position, float delay, bool onResume) {        
        float timeElapsed = 0;
        // Both the delay and the animation use real time, so they progress even while the time
        // scale is zero.
        float timeSinceStartup = Time.realtimeSinceStartup;

        while (timeElapsed < delay) {            
            timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;            
            yield return null;            
        }

        if (stopTimeScale) {
            toolCanvasScript.setLoadedLevelAndRocketActive(false);
        }

        // Two numbers share the duration: numberTwoObj in the first half and numberOneObj in the
        // second; numberThreeObj is only hidden.
        float amountOfNumberObjects = 2;
		float timePerNumber = timeDuration / amountOfNumberObjects;
		gameObject.transform.position = position;

		numberOneObj.SetActive (false);
		numberTwoObj.SetActive (false);

        bool clickedAudioOne = false;
        bool clickedAudioTwo = false;

        timeElapsed = 0;
        timeSinceStartup = Time.realtimeSinceStartup;
        do {
            timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;
            float normalisedTime = Mathf.Clamp(timeElapsed / timeDuration, 0.0f, 1.0f);
            GameObject currentNumber = numberOneObj;
            // Per-number progress from 0 to 1. Example: at 0.4 s, normalisedTime is about 0.615,
            // which is past 0.5. numberOneObj therefore shows with progress (0.615 - 0.5) / 0.5 ≈
            // 0.23 and scale Lerp(0.5, 1.1, 0.23) ≈ 0.64.
            float normalizedNumberTime = normalisedTime / (1 / amountOfNumberObjects);

            if (normalisedTime <= 1/amountOfNumberObjects) {
                numberThreeObj.SetActive(false);
                numberTwoObj.SetActive(true);

                currentNumber = numberTwoObj;
                normalizedNumberTime = normalisedTime / (1 / amountOfNumberObjects);
            } else {
                numberOneObj.SetActive(true);
                numberTwoObj.SetActive(false);
                numberThreeObj.SetActive(false);

                currentNumber = numberOneObj;
                normalizedNumberTime = (normalisedTime - 1 / amountOfNumberObjects) / (1 / amountOfNumberObjects);
            }

            float scale = Mathf.Lerp(0.5f, 1.1f, normalizedNumberTime);
            currentNumber.transform.localScale = new Vector3(scale, scale, scale);            

            float fadeTime = 0.5f;
            // The fade covers the second half of each number's progress: alpha is 1 at 0.5 and 0
            // at 1.
            if (normalizedNumberTime >= fadeTime) {
                float alpha = Mathf.Lerp(1, 0, (normalizedNumberTime - fadeTime) / (1- fadeTime));
                Color color = new Color(1f, 1f, 1f, alpha);                
                // Renderer.material returns a per-renderer material instance, so the fade changes
                // only this number.
                currentNumber.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", color);
            }

            if (!clickedAudioOne) {
                clickedAudioOne = true;                
                MusicManager.instance.audioCountdown.Play();
            }

            // The second click fires on the first frame at or past timePerNumber (0.325 s), which
            // is when numberOneObj takes over.
            if (!clickedAudioTwo && timeElapsed >= timePerNumber) {
                clickedAudioTwo = true;                
                MusicManager.instance.audioCountdown.Play();
            }            

            yield return null;            
        } while (timeElapsed < timeDuration);

		if (stopTimeScale && GameController.instance.currentScreen == ScreenType.PlayScreen) {
			toolCanvasScript.setLoadedLevelAndRocketActive (true);
		}

        // onResume continues a paused timer or only shows a stopped one; otherwise the timer
        // restarts from zero.
        if (onResume) {
            if (GameController.instance.Timer.mode == TimerScript.Mode.Paused) {
                GameController.instance.Timer.ResumeTimer();
            } else if (GameController.instance.Timer.mode == TimerScript.Mode.Stopped) {
                GameController.instance.Timer.Show();
            }
        } else {
            GameController.instance.Timer.StartTimer(true);
        }

        if (GameController.instance.currentScreen != ScreenType.PlayScreen) {//could be testing down below
            GameController.instance.Timer.PauseTimer(true);
        }

        Destroy(gameObject);
    }    
}
