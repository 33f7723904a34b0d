/*
 * Applies the inspector sorting layer and order to the attached TrailRenderer at start, optionally
 * clearing its existing points.
 */
using UnityEngine;

public class TrailSript : MonoBehaviour {

	public int SortingOrder;
	public bool ClearOnStart;
	public string SortingLayer = "Foreground";


	// Use this for initialization
	void Start () {
		TrailRenderer trailRenderer = GetComponent<TrailRenderer> ();

		trailRenderer.sortingLayerName = SortingLayer;
		trailRenderer.sortingOrder = SortingOrder;

		if (ClearOnStart)
			trailRenderer.Clear ();
	}
}
