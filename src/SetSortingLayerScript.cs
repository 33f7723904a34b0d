/*
 * Applies a sorting layer name to this object's MeshRenderer at Start, with sortinLayerID used as
 * the sorting order.
 */
using UnityEngine;

public class SetSortingLayerScript : MonoBehaviour {
	public string sortinLayerName;
	public int sortinLayerID;

	// Use this for initialization
	void Start () {
		MeshRenderer rendereMesh = GetComponent<MeshRenderer> ();
		rendereMesh.sortingLayerName = sortinLayerName;
		rendereMesh.sortingOrder = sortinLayerID;
	}
}
