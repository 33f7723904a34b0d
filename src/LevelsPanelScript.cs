/*
 * Holds the level list panel's mask rectangle and the grid object that contains the items.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsPanelScript : MonoBehaviour
{
	public RectTransform maskRT;
	public GameObject gridWithItems = null;
}
