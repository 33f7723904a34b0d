// Stand-in for Unity's Time (engine not available here): frames advance by a fixed step set by
// the host, so runs are repeatable.
namespace UnityEngine
{
	/// <summary>
	/// Every clock advances only by the step passed to BeginFrame, realtimeSinceStartup included,
	/// which Unity reads from the real clock instead.
	/// </summary>
	public static class Time
	{
		static float frameTime, frameDelta, unscaledFrameDelta, fixedTimeNow;
		static bool inFixed;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float time { get { return inFixed ? fixedTimeNow : frameTime; } }
		public static float fixedTime { get { return fixedTimeNow; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float unscaledDeltaTime { get { return unscaledFrameDelta; } }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledFrameDelta = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			frameDelta = Mathf.Min(dt, maximumDeltaTime) * timeScale;
			frameTime += frameDelta;
		}
		internal static void BeginFixedStep() { fixedTimeNow += fixedDeltaTime; inFixed = true; }
		internal static void EndFixedStep() { inFixed = false; }
		internal static void Reset()
		{
			frameTime = frameDelta = unscaledFrameDelta = fixedTimeNow = 0f;
			unscaledTime = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}
}
