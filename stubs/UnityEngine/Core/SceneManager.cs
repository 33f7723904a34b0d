// Stand-in for Unity's SceneManager and AsyncOperation (engine not available here): scenes are
// builders registered with EngineLoop.RegisterScene.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		int frames;
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;

		// Progress climbs over a few frames to 0.9, then the scene loads at the end of a frame.
		internal void Tick()
		{
			if (isDone || EngineLoop.sceneToLoad != null) return;
			frames++;
			progress = Mathf.Min(0.9f, frames * 0.3f);
			if (progress >= 0.9f && allowSceneActivation) EngineLoop.sceneToLoad = scene;
		}
		internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.ActiveScene }; }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { scene = sceneName };
			EngineLoop.loadOperation = op;
			return op;
		}
	}
}
