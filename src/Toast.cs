/*
 * Shows one on-screen message panel that stays at full alpha for a set time, then fades its two
 * background images and its text to transparent and clears the text. All state is static, so the
 * one instance registered by init serves every static call. Show resets the alphas and the
 * countdown. The countdown runs either from Update with scaled frame time or, on request, from a
 * coroutine using real time. Hide either ends the countdown or zeroes alpha and freezes the
 * countdown, and Unhide restores alpha to match the time left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Toast : MonoBehaviour 
{
	public static float timeWithFullAlpha;
	public static float timeForFade;
		
	public static float timeWithFullAlphaDefault = 2.0f;
	public static float timeForFadeDefault = 1.0f;
			
	/// <summary>
	/// init overwrites these with the alphas the images and text start with, so fades scale from
	/// the designed look.
	/// </summary>
	private static float initialBckgAlpha = 1.0f;
	private static float initialBckg2Alpha = 0.15686275f; // 40 / 255
	private static float initialTextAlpha = 1.0f;
	
	public Text text;
	private static Text textObj;
	
	/// <summary>
	/// Seconds left across the full-alpha phase plus the fade; fading begins once this drops below
	/// timeForFade.
	/// </summary>
	private static float timeLeft;
	private static bool hidden = false;
	
	/// <summary>
	/// init and every alpha change read index 0 and 1, so the hierarchy needs at least two Image
	/// components.
	/// </summary>
	private static Image[] imgComponents;
	
	private static Toast selfScript;
	private static GameObject selfObj;
	
	private static bool initialized = false;
	
	private static bool updateInCoroutine;
	
	private void Awake()
	{
		init();
	}
	
	public void init()
	{
		// A destroyed toast (a scene reload) gives way to the next one that wakes.
		if (initialized == false || selfObj == null)
		{
			imgComponents = GetComponentsInChildren<Image>();
			
			textObj = text;
					
			selfObj = gameObject;
			selfScript = this;
					
			initialBckgAlpha = imgComponents[0].color.a;
			initialBckg2Alpha = imgComponents[1].color.a;			
			initialTextAlpha = text.color.a;
			
			initialized = true;
		}
	}
	
	private void Update()
	{
		// While the coroutine drives the countdown, this is skipped so timeLeft is not decremented
		// twice per frame.
		if (updateInCoroutine == false)
		{
			UpdateMethod(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Example: with 2 s full alpha and 1 s fade, timeLeft starts at 3. At 2.5 nothing changes, at
	/// 0.5 every alpha is half its initial value, and at 0 or below alpha is 0 and the text is
	/// cleared. While hidden, the countdown is frozen.
	/// </summary>
	private void UpdateMethod(float deltaTime)
	{
		if (hidden == false)
		{
			timeLeft -= deltaTime;
		
			if (timeLeft < timeForFade)
			{
				float alphaMult = timeLeft / timeForFade;
				
				if (alphaMult < 0.0f)
				{
					alphaMult = 0.0f;
				}
			
				imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha * alphaMult);
				imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha * alphaMult);
				text.color = new Color(text.color.r, text.color.g, text.color.b, initialTextAlpha * alphaMult);
			
				if (timeLeft <= 0.0f)
				{
					// Clearing the text makes the next ShowAppend start a fresh message instead of
					// appending to an expired one.
					textObj.text = string.Empty;
				}
			}
		}
	}
	
	private void StartUpdateCoroutine()
	{
		StartCoroutine(UpdateCoroutine());
	}
	
	/// <summary>
	/// Measures each frame with Time.realtimeSinceStartup, so the countdown and fade still run when
	/// Time.timeScale is 0. The loop ends once timeLeft reaches zero or below (also when Hide has
	/// zeroed it between frames); a last UpdateMethod call then sets alpha to zero and clears the text.
	/// </summary>
	private IEnumerator UpdateCoroutine()
	{
		float timeSinceStartup = Time.realtimeSinceStartup;
		float elapsed;
		while (timeLeft > 0.0f)
		{			
			elapsed = Time.realtimeSinceStartup - timeSinceStartup;
			UpdateMethod(elapsed);
			timeSinceStartup = Time.realtimeSinceStartup;
			yield return null;
		}
		UpdateMethod(Time.realtimeSinceStartup - timeSinceStartup);
	}
	
	/// <summary>
	/// Does nothing once the countdown has ended. With abilityToUnhide false, the countdown is
	/// zeroed, so the next update fades to nothing and clears the text. Otherwise the panel goes
	/// transparent at once and the countdown pauses until Unhide.
	/// </summary>
	public static void Hide(bool abilityToUnhide)
	{
		if (timeLeft > 0.0f) 
		{
			if (abilityToUnhide == false)
			{
				timeLeft = 0.0f;
			}
			else 
			{
				hidden = true;
				imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, 0.0f);
				imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, 0.0f);
				textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, 0.0f);
			}
		}
	}

	public static void Unhide()
	{
		if (hidden == true) 
		{
			hidden = false;
			
			// Above the fade window the ratio is capped at 1, so alpha comes back to its initial
			// value.
			float alphaMult = Mathf.Min(timeLeft / timeForFade, 1.0f);
			
			imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha * alphaMult);
			imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha * alphaMult);
			textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, initialTextAlpha * alphaMult);
		}
	}
		
	public static void ShowAppendInDebug(string message, float timeWithFullAlphaCustom, bool _updateInCoroutine = false)
	{
		// Messages go through only while the game controller's debug flag is set.
		if (GameController.instance.isDebug)
		{
			ShowAppend(message, timeWithFullAlphaCustom, _updateInCoroutine);
		}
	}
	
	public static void ShowAppend(string message)
	{
		ShowAppend(message, timeWithFullAlphaDefault);
	}
	
	public static void ShowAppend(string message, float timeWithFullAlphaCustom, bool _updateInCoroutine = false, bool isException = false)
	{
		if (isException)
			Debug.LogError(message);
		// Joins the new message to the visible text with a newline, and the countdown restarts
		// with the default fade.
		string newText = textObj.text + "\n" + message;
		if (textObj.text == string.Empty)
		{
			newText = message;
		}
		
		Show(newText, timeWithFullAlphaCustom, timeForFadeDefault, _updateInCoroutine);
	}
	
	public static void Show(string message)
	{
		Show(message, timeWithFullAlphaDefault, timeForFadeDefault, false);
	}
	
	public static void Show(string message, float timeWithFullAlphaCustom)
	{
		Show(message, timeWithFullAlphaCustom, timeForFadeDefault, false);
	}
		
	public static void Show(string message, float timeWithFullAlphaCustom, float timeForFadeCustom, bool _updateInCoroutine)
	{
		if (initialized == true)
		{
			// Clears a pending hide first, so the new countdown is not frozen.
			Unhide();
			
			textObj.text = message;
			// Update and coroutines do not run on an inactive object, so the panel is activated
			// before timing starts.
			if (selfObj.activeSelf == false)
			{
				selfObj.SetActive(true);
			}
			
			imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha);
			imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha);
			textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, initialTextAlpha);
			
			timeWithFullAlpha = timeWithFullAlphaCustom;
			timeForFade = timeForFadeCustom;
			
			timeLeft = timeWithFullAlpha + timeForFade;
			
			updateInCoroutine = _updateInCoroutine;
			
			// Stops any earlier coroutine so two loops never decrement timeLeft together.
			selfScript.StopAllCoroutines();
			if (_updateInCoroutine)
			{
				selfScript.StartUpdateCoroutine();
			}
		}
		else
		{
			Debug.Log("Toast is not initialized");
		}
	}
}
