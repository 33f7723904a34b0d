/*
 * Fades and positions a title mesh that shares its material with a child DelaunayDemo component.
 * Awake takes that material, makes it opaque white and publishes it in the static materialStat, so
 * any code holding the static reference sees the same color changes. Enabling the object starts a
 * coroutine that places the mesh vertically once per second. Show reactivates the object (which
 * starts that coroutine again), resets alpha to zero and runs Fade. Fade changes only alpha and
 * keeps the material's RGB. Hide deactivates the object, and Unity stops its running coroutines
 * with it.
 */
using UnityEngine;
using System.Collections;

public class LCTitleMeshScript : MonoBehaviour
{
	public static Material materialStat;
	public Material material;

	public float DefaultY;
	public float LowerLimitY;

	private void Awake()
	{
		material = GetComponentInChildren<DelaunayDemo> ().material;
		material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		materialStat = material;
	}

	private IEnumerator SetYPos()
	{
		while (true) 
		{
			// On the light background the fixed DefaultY is used. Otherwise the mesh sits halfway
			// between LowerLimitY and the world height of the top screen edge.
			if (GameController.instance.activeBackground == GameController.Background.ExperimentalLightBackground)
				transform.position = new Vector3 (transform.position.x, DefaultY, transform.position.z);
			else
			{
				float yPosWorld = ScreenEdgeIndicatorScript.GetWorldPositionOnPlane(new Vector3(Screen.width, Screen.height, 0), 0).y;
				// Example: LowerLimitY -2 and a top edge at world y 6 give y = (-2 + 6) / 2 = 2.
				transform.position = new Vector3 (transform.position.x, (LowerLimitY + yPosWorld) / 2.0f, transform.position.z);
			}

			yield return new WaitForSeconds (1.0f);
		}
	}

	private void OnEnable()
	{
		StartCoroutine (SetYPos ());
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void Show(Color startCol, Color endCol, float transtitionTime, float delay)
	{
		gameObject.SetActive (true);

		// Set inital alpha to zero.
		Color materialColor = material.GetColor ("_Color");
		material.SetColor ("_Color", new Color (materialColor.r, materialColor.g, materialColor.b, 0.0f));

		StartCoroutine (Fade(startCol, endCol, transtitionTime, delay));
	}
		
	private IEnumerator Fade(Color startCol, Color endCol, float transitionTime, float delay)
	{
		float elapsedTime = 0.0f;
		while (elapsedTime < delay)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		// Keeps the time that overshot the delay, so the fade starts slightly advanced rather than
		// from zero.
		elapsedTime -= delay;

		// Set start alpha 
		Color materialColor = material.GetColor ("_Color");
		material.SetColor ("_Color", new Color(materialColor.r, materialColor.g, materialColor.b, startCol.a));

		while (elapsedTime < transitionTime)
		{
			materialColor = material.GetColor ("_Color");
			// Alpha ramps from 0 to 1, not toward startCol.a, whatever startCol holds; with
			// transitionTime 2, at 0.5 s elapsed alpha is 0.25.
			material.SetColor ("_Color", new Color(materialColor.r, materialColor.g, materialColor.b, Mathf.Lerp(0.0f, 1.0f, elapsedTime / transitionTime)));
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		// Set end alpha 
		materialColor = material.GetColor ("_Color");
		// Only endCol's alpha is used, and it replaces the ramp's last value.
		material.SetColor ("_Color", new Color(materialColor.r, materialColor.g, materialColor.b, endCol.a));
	}
}
