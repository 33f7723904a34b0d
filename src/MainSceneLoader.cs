/*
 * Loads the scene named "1" asynchronously when this object starts. While loading runs, each frame
 * shows the progress as a percentage and stretches the progress bar from minWidth toward maxWidth.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainSceneLoader : MonoBehaviour
{
	private AsyncOperation async = null;
	public Text progressText;

	[Header ("Progress bar")]
	public RectTransform progressBarRT;
	public float minWidth = 140.0f;
	public float maxWidth = 3000.0f;

	void Start ()
	{
		StartCoroutine (StartLoadingScene ());
	}

	IEnumerator StartLoadingScene()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync ("1");
		while (!async.isDone) 
		{
			// Example: progress 0.9 is shown as "90%".
			progressText.text = Mathf.RoundToInt (async.progress * 100) + "%";
			// Example: progress 0.5 with widths 140 and 3000 gives 140 + 2860 × 0.5 = 1570.
			progressBarRT.sizeDelta = new Vector2 (minWidth + (maxWidth - minWidth) * async.progress, progressBarRT.sizeDelta.y);
			yield return null;
		}

		yield return null;
	}
}
