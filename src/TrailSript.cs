using UnityEngine;

public class TrailSript : MonoBehaviour {

	public int SortingOrder;
	public bool ClearOnStart;
	public string SortingLayer = "Foreground";


	// Use this for initialization
	void Start () {
		TrailRenderer Ren = GetComponent<TrailRenderer> ();

		Ren.sortingLayerName = SortingLayer;
		Ren.sortingOrder = SortingOrder;

		// Clear removes any points the trail has already emitted.
		if (ClearOnStart)
			Ren.Clear ();
	}
}
