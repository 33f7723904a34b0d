/*
 * One row of the level-pack list. set shows the pack name and its completion count, and a single
 * click reports the stored pack id through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelPackListItemScript : MonoBehaviour, IPointerClickHandler
{
	public delegate void SingleClickCallback(int id);
	public SingleClickCallback m_callbackSingleClick = null;

	private int id;
	private string name;
	public Text text1;
	public Text text2;

	// Called when user clicked item button.
	public void OnPointerClick(PointerEventData eventData)
	{
		// Single click
		if (eventData.clickCount == 1)
		{
			// The callback must be assigned before the row is clicked.
			m_callbackSingleClick.Invoke (id);
			eventData.clickCount = 0;
		}
	}

	public void set(int id, string name, int levelsCompleted, int levelsTotal)
	{
		this.id = id;

		text1.text = L.levelPack;
		if(name != string.Empty)
			text1.text += " \"" + name + "\"";
		// Shows the completed and total counts, for example "3/10", after the localized label.
		text2.text = L.levelsCompleted + " " + levelsCompleted.ToString() + "/" + levelsTotal.ToString();
	}
}
