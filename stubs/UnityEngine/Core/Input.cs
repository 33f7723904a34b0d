// Stand-in for Unity's Input (engine not available here): the state the host or a test sets
// through EngineLoop before each frame. Unknown axis and button names read 0/false.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>(), buttonsNow = new Dictionary<string, bool>(), buttonsBefore = new Dictionary<string, bool>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector2? pointer, pointerNow, pointerBefore;
		static Touch[] touchList = new Touch[0];

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

		internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void SetButton(string name, bool down) { buttons[name] = down; }
		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void SetPointer(Vector2? position) { pointer = position; }
		internal static void Reset() { keys.Clear(); keysNow.Clear(); keysBefore.Clear(); buttons.Clear(); buttonsNow.Clear(); buttonsBefore.Clear(); axes.Clear(); pointer = pointerNow = pointerBefore = null; touchList = new Touch[0]; }

		internal static void BeginFrame()
		{
			keysBefore.Clear(); keysBefore.UnionWith(keysNow);
			keysNow.Clear(); keysNow.UnionWith(keys);
			buttonsBefore.Clear(); foreach (var b in buttonsNow) buttonsBefore[b.Key] = b.Value;
			buttonsNow.Clear(); foreach (var b in buttons) buttonsNow[b.Key] = b.Value;
			pointerBefore = pointerNow;
			pointerNow = pointer;
			if (pointerNow.HasValue)
			{
				TouchPhase phase = !pointerBefore.HasValue ? TouchPhase.Began : pointerBefore.Value == pointerNow.Value ? TouchPhase.Stationary : TouchPhase.Moved;
				Vector2 delta = pointerBefore.HasValue ? pointerNow.Value - pointerBefore.Value : Vector2.zero;
				touchList = new[] { new Touch { position = pointerNow.Value, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = Time.unscaledDeltaTime } };
			}
			else if (pointerBefore.HasValue)
				touchList = new[] { new Touch { position = pointerBefore.Value, phase = TouchPhase.Ended, tapCount = 1 } };
			else touchList = new Touch[0];
		}

		public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
		public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k); }
		public static bool anyKey { get { return keysNow.Count > 0 || pointerNow.HasValue; } }
		public static bool anyKeyDown { get { foreach (KeyCode k in keysNow) if (!keysBefore.Contains(k)) return true; return GetMouseButtonDown(0); } }

		// The default input manager's buttons: Cancel is Escape, Submit is Return, besides what is set by name.
		static bool Button(Dictionary<string, bool> state, HashSet<KeyCode> keyState, string name)
		{
			if (state.TryGetValue(name, out bool v) && v) return true;
			if (name == "Cancel") return keyState.Contains(KeyCode.Escape);
			if (name == "Submit") return keyState.Contains(KeyCode.Return) || keyState.Contains(KeyCode.KeypadEnter);
			return false;
		}
		public static bool GetButton(string name) { return Button(buttonsNow, keysNow, name); }
		public static bool GetButtonDown(string name) { return Button(buttonsNow, keysNow, name) && !Button(buttonsBefore, keysBefore, name); }
		public static bool GetButtonUp(string name) { return !Button(buttonsNow, keysNow, name) && Button(buttonsBefore, keysBefore, name); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		public static Vector3 mousePosition { get { Vector2? p = pointerNow ?? pointerBefore; return p.HasValue ? (Vector3)p.Value : Vector3.zero; } }
		public static bool GetMouseButton(int button) { return button == 0 && pointerNow.HasValue; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pointerNow.HasValue && !pointerBefore.HasValue; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pointerNow.HasValue && pointerBefore.HasValue; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
