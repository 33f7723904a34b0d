// Part of the Unity engine stand-in, and the one public class outside Unity's API: the frame
// loop the host and the tests run, the input state they set, the UI object under the pointer,
// and the scenes they register.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static int creatingAssets, deferDepth, fixedStepCount;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string sceneToLoad;
		internal static AsyncOperation loadOperation;
		internal static string activeScene = "";

		/// <summary>Length of one frame in seconds (unscaled).</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>The UI object the pointer is over (EventSystem raycasts return it).</summary>
		public static GameObject PointerTarget;
		/// <summary>The language Application.systemLanguage reports.</summary>
		public static SystemLanguage systemLanguage = SystemLanguageFromCulture();
		/// <summary>Exceptions thrown by game code inside messages and coroutines (they are logged, as Unity does).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static string ActiveScene { get { return activeScene; } }

		/// <summary>Loads a scene now: the old scene's objects go (DontDestroyOnLoad ones stay), the builder runs, then Awake/OnEnable.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered");
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			activeScene = name;
			Build(build);
			ProcessDestroys(); // what the scene's Awakes destroy goes once loading completes, before the first frame
		}

		/// <summary>Creates objects with Awake and OnEnable held back until the builder returns, as a scene load does.</summary>
		public static void Build(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			FlushPending();
		}

		/// <summary>Runs the builder in asset mode: the objects it creates are prefabs that get no messages.</summary>
		public static T CreateAsset<T>(Func<T> build)
		{
			creatingAssets++;
			try { return build(); }
			finally { creatingAssets--; }
		}

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		/// <summary>A finger (and the mouse's left button) down at the screen position, or lifted with null.</summary>
		public static void SetPointer(Vector2? position) { Input.SetPointer(position); }

		/// <summary>Destroys every object and resets time, input, screen and quality (between tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear(); pending.Clear(); startQueue.Clear(); toDestroy.Clear(); invokes.Clear();
			Coroutines.Clear();
			Exceptions.Clear();
			sceneToLoad = null; loadOperation = null; activeScene = ""; PointerTarget = null; QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			QualitySettings.antiAliasing = 0;
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.timeScale > 0f)
			{
				Time.BeginFixedStep();
				RunStarts();
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				fixedStepCount++;
				Coroutines.Run(Phase.Fixed);
				Time.EndFixedStep();
			}
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			Coroutines.Run(Phase.Update);
			Broadcast("LateUpdate");
			foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				if (cam.enabled) { SendAll(cam.gameObject, "OnPreRender"); SendAll(cam.gameObject, "OnPostRender"); }
			Coroutines.Run(Phase.EndOfFrame);
			// Destroys land after the camera callbacks and end-of-frame coroutines, so those still
			// see objects destroyed this frame; Unity completes destruction after the update loop,
			// before rendering.
			ProcessDestroys();
			Screen.EndFrame();
			if (loadOperation != null) loadOperation.Tick();
			if (sceneToLoad != null) { string s = sceneToLoad; sceneToLoad = null; LoadScene(s); if (loadOperation != null) loadOperation.Finish(); loadOperation = null; }
			objects.RemoveAll(o => o.destroyed);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		static void SendAll(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && b.enabled && !c.destroyed) Messages.Send(c, message);
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.enabled && go.activeInHierarchy)
						Messages.Send(mb, message);
			}
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				Component[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (Component c in batch)
				{
					if (c.destroyed || c.started || !((Behaviour)c).isActiveAndEnabled) continue;
					c.started = true;
					Messages.Send(c, "Start");
				}
			}
		}

		// Messages on activation, in Unity's order: Awake once, then OnEnable for enabled behaviours.
		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Messages.Send(c, "Awake"); }
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (c is Behaviour b && b.enabled && !c.enableSent)
			{
				c.enableSent = true;
				Messages.Send(c, "OnEnable");
				if (!c.started && c is MonoBehaviour) startQueue.Add(c);
			}
		}

		internal static void FlushPending()
		{
			if (deferDepth > 0) return;
			while (pending.Count > 0)
			{
				Component[] batch = pending.ToArray();
				pending.Clear();
				foreach (Component c in batch) Wake(c);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (deferDepth > 0) { pending.Add(c); return; }
			Wake(c);
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray()) Subtree(child.gameObject, into);
		}

		internal static void Activated(GameObject go)
		{
			if (go.isAsset) return;
			var all = new List<GameObject>();
			Subtree(go, all);
			foreach (GameObject o in all)
				foreach (Component c in o.components.ToArray())
					if (deferDepth > 0) pending.Add(c); else Wake(c);
		}

		internal static void Deactivating(GameObject go)
		{
			if (go.isAsset) return;
			var all = new List<GameObject>();
			Subtree(go, all);
			foreach (GameObject o in all)
			{
				if (!o.activeInHierarchy) continue;
				foreach (Component c in o.components.ToArray())
					if (c.enableSent) { c.enableSent = false; Messages.Send(c, "OnDisable"); }
				Coroutines.StopAllOn(o);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy || !b.awoken) return;
			if (b.enabled && !b.enableSent)
			{
				b.enableSent = true;
				Messages.Send(b, "OnEnable");
				if (!b.started && b is MonoBehaviour) startQueue.Add(b);
			}
			else if (!b.enabled && b.enableSent) { b.enableSent = false; Messages.Send(b, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object obj, float t) { toDestroy.Add((obj, Time.time + t)); }

		static void ProcessDestroys()
		{
			var due = toDestroy.FindAll(d => d.at <= Time.time + 1e-5f);
			toDestroy.RemoveAll(d => d.at <= Time.time + 1e-5f);
			foreach (var d in due) if (d.obj) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivating(go);
				var all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject o in all)
				{
					foreach (Component c in o.components.ToArray()) DestroyComponent(c);
					o.destroyed = true;
					CancelInvoke(o);
				}
				Transform p = go.transform.parentTransform;
				if (p != null) p.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c.enableSent) { c.enableSent = false; Messages.Send(c, "OnDisable"); }
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
				obj.OnEngineDestroy();
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken) Messages.Send(c, "OnDestroy");
			c.destroyed = true;
			c.OnEngineDestroy();
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) { invokes.Add((mb, method, Time.time + time, repeat)); }
		internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method)); }
		static void CancelInvoke(GameObject go) { invokes.RemoveAll(i => i.mb.gameObject == (object)go); }

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-5f) continue;
				invokes.Remove(inv);
				if (!inv.mb) continue;
				if (inv.repeat > 0f) invokes.Add((inv.mb, inv.method, inv.at + inv.repeat, inv.repeat));
				if (inv.mb.gameObject.activeInHierarchy) Messages.Send(inv.mb, inv.method);
			}
		}

		static SystemLanguage SystemLanguageFromCulture()
		{
			switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
				case "ru": return SystemLanguage.Russian;
				case "uk": return SystemLanguage.Ukrainian;
				case "de": return SystemLanguage.German;
				case "ja": return SystemLanguage.Japanese;
				// Any other language reports English here; Unity reports the device's actual
				// language, or Unknown when it has no member for it.
				default: return SystemLanguage.English;
			}
		}
	}

	public static partial class Physics2D
	{
		/// <summary>
		/// Unless another part of Physics2D implements StepWorld, C# drops this call and no physics
		/// runs, unlike Unity, which simulates the world each fixed step.
		/// </summary>
		internal static void Step(float dt) { StepWorld(dt); }
		static partial void StepWorld(float dt);
	}

	public partial class Camera : Behaviour { }
}
