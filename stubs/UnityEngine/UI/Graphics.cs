// Stand-in for Unity's UI graphics: Graphic, Text, Image (engine not available here; nothing is drawn).
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		string value = "";
		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
	}

	public class Image : Graphic { }
}
