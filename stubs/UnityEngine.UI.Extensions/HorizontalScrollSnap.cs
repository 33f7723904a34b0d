// Stand-in for the UI Extensions horizontal scroll snap: a plain paging holder (no layout here).
namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public int StartingScreen;
		public int CurrentPage { get; private set; }

		public void AwakeMethod() { }
		public void StartMethod() { CurrentPage = StartingScreen; }
	}
}
