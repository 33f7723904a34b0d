// Stand-in for Unity's Camera (engine not available here): projection from its transform; it renders blank frames.
namespace UnityEngine
{
	public partial class Camera
	{
		float fieldOfView = 60f, nearClipPlane = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelWidth / (float)pixelHeight; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// Screen origin bottom-left; the camera looks along +z of its transform; the ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float x = 2f * pos.x / pixelWidth - 1f, y = 2f * pos.y / pixelHeight - 1f;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.rotation * new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane), t.forward);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = t.rotation * new Vector3(x * h * aspect, y * h, 1f);
			return new Ray(t.position + d * nearClipPlane, d);
		}

		public void Render() { if (targetTexture != null) targetTexture.Fill(backgroundColor); }
	}
}
