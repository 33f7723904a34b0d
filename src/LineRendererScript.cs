/*
 * Draws a line through a list of transforms. Start applies the sorting layer, sorting order and
 * material. Update then copies each transform's position into the line vertex with the same index,
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineRendererScript : MonoBehaviour {

	private LineRenderer lineR;
	public List<Transform> objects;
	public Material material;
	public string sortinLayerName;
	public int sortinLayerID;

	void Start () {
		lineR = GetComponent<LineRenderer> ();
		lineR.sortingLayerName = sortinLayerName;
		lineR.sortingOrder = sortinLayerID;
		lineR.material = material;
	}

	void Update () {
		int index = 0;
		// The renderer's position count is not set here, so it must already match objects.Count.
		foreach (Transform t in objects) {
			lineR.SetPosition (index, t.position);
			++index;
		}
	}
}
