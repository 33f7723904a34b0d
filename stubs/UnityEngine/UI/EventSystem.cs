// Stand-in for Unity's EventSystem and pointer events (engine not available here); Click(target) is the host's click on a UI object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public int clickCount { get; set; }
	}

	public struct RaycastResult { public GameObject gameObject { get; set; } }

	public class EventSystem : MonoBehaviour
	{
		static EventSystem instance;
		public static EventSystem current
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("EventSystem");
					go.isAsset = false;
					instance = go.AddComponent<EventSystem>();
				}
				return instance;
			}
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			GameObject t = EngineLoop.PointerTarget;
			if (t != null && t.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = t });
		}

		public void Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return;
			Transform t = target.transform;
			while (t != null && t.GetComponent<IPointerClickHandler>() == null) t = t.parent;
			if (t == null) return;
			var data = new PointerEventData(this) { position = Input.mousePosition, clickCount = 1 };
			// The handlers are gathered first, so a handler that hides the object does not stop the others.
			foreach (IPointerClickHandler h in System.Array.FindAll(t.GetComponents<IPointerClickHandler>(), h => !(h is Behaviour b) || b.isActiveAndEnabled))
				h.OnPointerClick(data);
		}
	}
}
