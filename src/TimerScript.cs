/*
 * Runs the level timer UI. While in Play mode it adds scaled game time and shows it as minutes,
 * seconds and fraction. It colours the text against the stored best time for the current level,
 * taken from the hardcore table in hardcore mode. StartTimer moves to Play, PauseTimer moves Play
 * to Paused, ResumeTimer returns to Play, and StopTimer resets. StartTimer and Show also begin or
 * continue gif recording; PauseTimer pauses it off the play screen. The global timerMode decides
 * whether the running time and the best time are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TimerScript : MonoBehaviour {

    public enum Mode { Play, Paused, Stopped }

    public Mode mode { get; private set; } = Mode.Stopped;

    public float SingleTimeWidth = 85f;

    public float DoubleTimeWidth = 160f;

    [Tooltip("Just default text color - usually close to black")]
    public Color TextDefaultColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1);

    [Tooltip("Color when time beats best result - usually green")]
    public Color TextBetterColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1);

    [Tooltip("Color changes from better closing to worse - usually orange")]
    public Color TextGettingToWorseColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1);

    [Tooltip("Color when time worse than best result - usually red")]
    public Color TextWorseColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1);

    public Text timerText;

    public Text textSplit;

    public Text bestTimeText;

    float timePassed;
	/// <summary>
	/// Starts at -1. After StartTimer's TryGetValue, a missing level leaves 0, and any value not
	/// above 0 counts as no best time.
	/// </summary>
	float bestTime = -1f;

    RectTransform rt;

    Image timerBckgImage;

    // Use this for initialization
    void Awake() {
        timerBckgImage = GetComponent<Image>();
        rt = GetComponent<RectTransform>();
    }

    public float getTimePassed() {
        return timePassed;
    }

    public bool ShowingTimer() {
		return bestTime > 0 && (GameController.instance.global.timerMode == TimerMode.OnReplays || GameController.instance.global.timerMode == TimerMode.Always);
    }

    public void StartTimer(bool resetTime = true) {
        if (resetTime) {
            timePassed = 0;            
        }

		gameObject.SetActive(true);
		timerText.color = TextDefaultColor;    
		bestTime = -1;
		Dictionary<string, float> bestTimes = GameController.instance.global.bestTimesLevels;
        if(GameController.instance.global.hardcore) {
            bestTimes = GameController.instance.global.bestTimesLevelsHardcore;
        }
        bestTimes.TryGetValue(GameController.instance.getResourceLabyrinthLevelName(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId),out bestTime);

        // The best time and separator show only when a record exists and the mode is OnReplays or
        // Always. The background widens to make room for them.
        if (bestTime > 0 && (GameController.instance.global.timerMode == TimerMode.OnReplays || GameController.instance.global.timerMode == TimerMode.Always)) {
            bestTimeText.gameObject.SetActive(true);
            textSplit.gameObject.SetActive(true);
            bestTimeText.text = this.GetTimeString(bestTime);
            rt.sizeDelta = new Vector2(DoubleTimeWidth, rt.sizeDelta.y);            
        } else {
            bestTimeText.gameObject.SetActive(false);
            textSplit.gameObject.SetActive(false);
            rt.sizeDelta = new Vector2(SingleTimeWidth, rt.sizeDelta.y);            
        }
        mode = Mode.Play;

        bool ShowTimer = true;
        // Sets visibility of the running time: Always shows it, Never hides it, and OnReplays
        // shows it only when a best time exists.
        switch (GameController.instance.global.timerMode) {
            case TimerMode.Always:
                ShowTimer = true;
                break;
            case TimerMode.Never:
                ShowTimer = false;
                break;
            case TimerMode.OnReplays:
                if (bestTime > 0)
                    ShowTimer = true;
                else
                    ShowTimer = false;
                break;
            default:
                throw new System.NotImplementedException("timerMode = " + GameController.instance.global.timerMode);

        }
        timerBckgImage.enabled = ShowTimer;
        timerText.gameObject.SetActive(ShowTimer);

        StartOrContinueGifRecording();
    }

    void StartOrContinueGifRecording() {
        GifRecordScript grScript = GameController.instance.GetComponent<GifRecordScript>();//or just play record, we don't care for other stuffs, we have them right there

        // Begins a new recording or continues a paused one, depending on recorder state; any other
        // state is left alone.
        if (grScript.m_Recorder.State == Moments.RecorderState.WaitingToBeginRecord)
            grScript.Record();
        else if (grScript.m_Recorder.State == Moments.RecorderState.WaitingToContinueRecord)
            grScript.ContinueRecording();
    }

    public void ResumeTimer() {
        // Paused keeps the elapsed time, Stopped starts from zero, and Play is left unchanged.
        if (mode == Mode.Paused) {            
            StartTimer(false);
        } else if (mode == Mode.Stopped) {
            StartTimer();
        }
    }

    public void PauseTimer(bool hideTimer = false) {
        // Only a playing timer becomes Paused. The gif pause below runs in any mode whenever the
        // screen is not the play screen.
        if (mode == Mode.Play) {
            mode = Mode.Paused;          
            if (hideTimer)
                gameObject.SetActive(false);            
        }

        if (GameController.instance.currentScreen != ScreenType.PlayScreen) { // so it cannot be paused and can be stopped
            GifRecordScript grScript = GameController.instance.GetComponent<GifRecordScript>();
            if (grScript.m_Recorder.State == Moments.RecorderState.Recording) {
                grScript.PauseRecord();
            }
        }
    }

    public void UpdateTimerTextWithHighestPrecision() {
        timerText.text = this.GetTimeString(timePassed,true);
        bestTimeText.text = this.GetTimeString(bestTime, true);
    }

    public void StopTimer(bool hideTimer = true) {        
        mode = Mode.Stopped;       
        // Clears the elapsed time but keeps bestTime and the text colour until the next
        // StartTimer.
        timePassed = 0;
        if (hideTimer)
            gameObject.SetActive(false);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);

        StartOrContinueGifRecording();
    }

    public void RocketCrashed() {
        timerText.color = TextWorseColor;        
    }

    // Update is called once per frame
    void Update() {
        if (mode == Mode.Play) {
			// Time.deltaTime follows the time scale, so the timer stands still while the scale is
			// zero. The text updates only while visible, but the colour keeps tracking the best
			// time.
			timePassed += Time.deltaTime;
			if (timerText.gameObject.activeSelf) {
				this.timerText.text = GetTimeString (timePassed);
			}


			if (bestTime > 0) {
				if (timePassed < bestTime) {
					timerText.color = TextBetterColor;
				} else {
					timerText.color = TextWorseColor;
				}
			}


        }
    }

    string GetTimeString(float time, bool thousandFractionPrecision = false) {
        int min = (int)(time / 60);
        int sec = (int)(time % 60);
        // Example: 75.5 gives min 1, sec 15 and frac 50, so "01:15:50"; with
        // thousandFractionPrecision frac is 500, giving "01:15:500". Minutes above 99 print more
        // than two digits.
        int frac = (int)((time * 100) % 100);

        if (thousandFractionPrecision) {
            frac = (int)((time * 1000) % 1000);
        }

        string minStr = (min < 10) ? "0" + min : min.ToString();
        string secStr = (sec < 10) ? ":0" + sec : ":"+ sec.ToString();
        // Pads the fraction to two digits, or to three with thousandFractionPrecision.
        string fracStr = thousandFractionPrecision ? (frac < 10) ? ":00" + frac : (frac < 100) ? ":0" + frac : ":" + frac.ToString() : (frac < 10) ? ":0" + frac : ":" + frac.ToString();

        return minStr + secStr + fracStr;
    }
}
