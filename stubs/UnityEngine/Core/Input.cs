// Stand-in for Unity's Input (engine not available here): the state the host or a test sets
// through EngineLoop before each frame. Unknown axis and button names read 0/false.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The pointer state stands in for mouse button 0 and also for a single touch, which Unity on
	/// desktop does not synthesize from the mouse. TouchPhase here lacks Unity's Canceled.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static Vector2? pointer, pointerNow, pointerBefore;
		static Touch[] touchList = new Touch[0];

		internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void SetPointer(Vector2? position) { pointer = position; }
		internal static void Reset() { keys.Clear(); keysNow.Clear(); keysBefore.Clear(); pointer = pointerNow = pointerBefore = null; touchList = new Touch[0]; }

		internal static void BeginFrame()
		{
			keysBefore.Clear(); keysBefore.UnionWith(keysNow);
			keysNow.Clear(); keysNow.UnionWith(keys);
			pointerBefore = pointerNow;
			pointerNow = pointer;
			if (pointerNow.HasValue)
			{
				TouchPhase phase = !pointerBefore.HasValue ? TouchPhase.Began : pointerBefore.Value == pointerNow.Value ? TouchPhase.Stationary : TouchPhase.Moved;
				touchList = new[] { new Touch { position = pointerNow.Value, phase = phase } };
			}
			else if (pointerBefore.HasValue)
				touchList = new[] { new Touch { position = pointerBefore.Value, phase = TouchPhase.Ended } };
			else touchList = new Touch[0];
		}

		public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
		public static bool anyKeyDown { get { foreach (KeyCode k in keysNow) if (!keysBefore.Contains(k)) return true; return GetMouseButtonDown(0); } }

		// The default input manager's buttons: Cancel is Escape, Submit is Return.
		static bool Button(HashSet<KeyCode> keyState, string name)
		{
			if (name == "Cancel") return keyState.Contains(KeyCode.Escape);
			if (name == "Submit") return keyState.Contains(KeyCode.Return) || keyState.Contains(KeyCode.KeypadEnter);
			return false;
		}
		public static bool GetButton(string name) { return Button(keysNow, name); }
		public static bool GetButtonDown(string name) { return Button(keysNow, name) && !Button(keysBefore, name); }
		/// <summary>
		/// This always gives 0, even for Horizontal and Vertical, which Unity's default input
		/// manager drives from the arrow and WASD keys.
		/// </summary>
		public static float GetAxis(string name) { return 0f; }

		/// <summary>
		/// This falls to zero one frame after the pointer is cleared, whereas Unity keeps reporting
		/// the last mouse position.
		/// </summary>
		public static Vector3 mousePosition { get { Vector2? p = pointerNow ?? pointerBefore; return p.HasValue ? (Vector3)p.Value : Vector3.zero; } }
		public static bool GetMouseButton(int button) { return button == 0 && pointerNow.HasValue; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pointerNow.HasValue && !pointerBefore.HasValue; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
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
