// Stand-in for Unity's Screen (engine not available here): 1920x1080 unless set.
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		static int w = 1920, h = 1080;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
		// As in Unity, the switch happens when the current frame is finished.
		static int[] pending;
		public static void SetResolution(int width, int height, bool fullscreen) { pending = new[] { width, height }; fullScreen = fullscreen; }
		internal static void EndFrame() { if (pending != null) { w = pending[0]; h = pending[1]; pending = null; } }
		internal static void Reset() { w = 1920; h = 1080; pending = null; orientation = ScreenOrientation.LandscapeLeft; }
	}
}
