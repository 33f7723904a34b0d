// Stand-in for the Google Analytics plugin component: screens and events go to Debug.Log (no analytics here).
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;

	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}
