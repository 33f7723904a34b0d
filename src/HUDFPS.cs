using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows the average frame rate on a Text component on the same object, refreshed every
/// updateInterval seconds of real time.
/// </summary>
public class HUDFPS : MonoBehaviour 
{
	public float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	private Text guiTextObj;
	
	void Start()
	{
		timeleft = updateInterval;

        guiTextObj = GetComponent<Text>();

        // Coroutines started by name can only be stopped by name. OnEnable and Start both run on
        // first activation, so stopping first keeps two loops from running.
        StopCoroutine("UpdateCoroutine");
        StartCoroutine("UpdateCoroutine");
    }
	
	void OnEnable()
	{
        StopCoroutine("UpdateCoroutine");
        StartCoroutine("UpdateCoroutine");
    }
	
	IEnumerator UpdateCoroutine()
	{
        // Real time ignores Time.timeScale, so measuring continues when timeScale slows or pauses
        // the game.
        float time = Time.realtimeSinceStartup;
        // The first sample waits a frame, so its delta is not zero.
        yield return null;
        while (true)
		{
			UpdateMethod(Time.realtimeSinceStartup - time);
            time = Time.realtimeSinceStartup;
            yield return null;
		}
	}

	/// <summary>
	/// The figure is the mean of per-frame rates, not frames over elapsed time: deltas of 0.01 s
	/// and 0.03 s give (100 + 33.3) / 2 ≈ 67. A zero delta adds float infinity rather than
	/// throwing.
	/// </summary>
	void UpdateMethod(float timeDelta)
	{
        // Update interval
        timeleft -= timeDelta;
        
        // Add the current frame
        accum += (1.0F / (timeDelta));
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display no fractional digits (F0 format)
            float fps = (accum / frames);
            string fpsText = System.String.Format("{0:F0}", fps);
            if (guiTextObj != null)
            {
                guiTextObj.text = fpsText;
                if (fps < 10)
                    guiTextObj.color = UnityEngine.Color.red;
                else if (fps < 30)
                    guiTextObj.color = UnityEngine.Color.yellow;
                else
                    guiTextObj.color = UnityEngine.Color.green;
            }
            // Counters reset even without a Text component, so each interval starts clean.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
