// The host's typed commands, one a line: frames N, key NAME down|up, touch X Y, release, click OBJECT,
// set OBJECT VALUE, screen, quit. A failed command or an exception in game code makes the exit code 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Reads text commands one per line and turns each into an action on the running game: stepping
	/// frames through EngineLoop, holding a key or a pointer, clicking or setting a UI control by
	/// name, or printing a snapshot of the screen. Run loops over the input and hands each line to
	/// Execute, which dispatches to Click, Set or PrintScreen. A usage error goes through Fail,
	/// which prints it and sets the shared Failed flag but lets the script go on, so a run stops
	/// only at quit, at the end of input or when the game asks to quit. Clicks and value changes
	/// are parked on a hidden UiInput component and delivered inside one extra frame's Update.
	/// </summary>
	public static class Commands
	{
		/// <summary>
		/// Set by Fail and never cleared here, so one bad command makes Run return 1 even though
		/// later commands still execute.
		/// </summary>
		public static bool Failed { get; set; }

		// Runs the reader's commands until quit, its end or Application.Quit; returns the exit code.
		public static int Run(TextReader input, bool echo)
		{
			string line;
			// The quit check comes before ReadLine, so once the game asks to quit no further line
			// is consumed.
			while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				// Blank lines and lines starting with # are skipped without being echoed, so a
				// script can carry its own comments.
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (echo) Console.WriteLine("> " + line);
				// Execute returns false only for quit; errors return true and the script keeps
				// going.
				if (!Execute(line)) break;
			}
			// With Failed false and two recorded exceptions, this prints "2 exception(s) in game
			// code" and the next line returns 1.
			if (EngineLoop.Exceptions.Count > 0) Console.WriteLine(EngineLoop.Exceptions.Count + " exception(s) in game code");
			return Failed || EngineLoop.Exceptions.Count > 0 ? 1 : 0;
		}

		// Runs one command; false for quit.
		public static bool Execute(string line)
		{
			// The line is split at most once, so arg keeps its inner spaces for click and set,
			// while a holds arg's words for key and touch.
			string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = w.Length > 1 ? w[1].Trim() : "";
			string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Run passes only trimmed, nonempty lines, so w holds at least the command word.
			switch (w[0])
			{
			case "quit":
				return false;
			case "frames":
				// "frames 0" is accepted and runs nothing; the loop also stops early if a frame
				// makes the game ask to quit.
				if (!int.TryParse(arg, out int n) || n < 0) return Fail("usage: frames N");
				for (int i = 0; i < n && !EngineLoop.QuitRequested; i++) EngineLoop.Frame();
				return true;
			case "key":
				// Key names match without regard to case ("leftarrow" works), but the state must
				// be exactly "down" or "up".
				if (a.Length != 2 || !Enum.TryParse(a[0], true, out KeyCode key) || (a[1] != "down" && a[1] != "up")) return Fail("usage: key NAME down|up (NAME: a KeyCode name such as LeftArrow, D, Escape)");
				EngineLoop.SetKey(key, a[1] == "down");
				return true;
			case "touch":
				// Invariant culture makes "1.5" parse the same on every machine; the pointer stays
				// down at that spot until release or the next touch.
				if (a.Length != 2 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				    || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return Fail("usage: touch X Y (screen pixels)");
				EngineLoop.SetPointer(new Vector2(x, y));
				return true;
			case "release":
				EngineLoop.SetPointer(null);
				return true;
			case "click":
				return Click(arg);
			case "set":
				return Set(arg);
			case "screen":
				PrintScreen();
				return true;
			default:
				return Fail("unknown command " + w[0] + "; commands: frames N, key NAME down|up, touch X Y, release, click OBJECT, set OBJECT VALUE, screen, quit");
			}
		}

		/// <summary>
		/// Returns true rather than false, so the failure ends up only in the exit code and never
		/// stops the script.
		/// </summary>
		static bool Fail(string message)
		{
			Console.WriteLine(message);
			Failed = true;
			return true;
		}

		// Clickable: an active button, toggle or list row; a row cloned from a prefab goes by its first text.
		static List<(string label, GameObject go)> Clickables()
		{
			// Each GameObject is listed once, even when it carries several click handlers.
			var list = new List<(string, GameObject)>();
			foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				if (b is IPointerClickHandler && b.isActiveAndEnabled && !list.Exists(c => c.Item2 == b.gameObject))
				{
					// GetComponentInChildren looks at the object itself first, then at its
					// children, so a row's label is the first Text found in that order.
					Text first = b.GetComponentInChildren<Text>();
					// An object named "LevelRow(Clone)" whose first Text reads Level 3 is listed
					// as "Level 3"; any other object is listed under its own name, such as
					// "PlayButton".
					list.Add((b.name.EndsWith("(Clone)") && first != null ? first.text.Replace("\"", "") : b.name, b.gameObject));
				}
			return list;
		}

		static bool Click(string name)
		{
			// Quotes are stripped on both sides, and a label also matches by the part before a
			// colon: "click A" matches a label "A: anything". The first match in Clickables order
			// wins.
			string wanted = name.Replace("\"", "");
			foreach (var (label, go) in Clickables())
				if (label == wanted || label.StartsWith(wanted + ":"))
				{
					DuringUpdate(() => EventSystem.current.Click(go));
					return true;
				}
			return Fail("no active button, toggle or row named " + name);
		}

		static bool Set(string arg)
		{
			// The object name ends at the first space, and the rest, trimmed, is the value: "set
			// ExportPathInputField a b" sets the text "a b".
			int space = arg.IndexOf(' ');
			if (space < 0) return Fail("usage: set OBJECT VALUE");
			string name = arg.Substring(0, space), value = arg.Substring(space + 1).Trim();
			Selectable control = null;
			foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
				if (s.name == name && s.isActiveAndEnabled && !(s is Button)) { control = s; break; }
			if (control == null) return Fail("no active slider, dropdown, toggle or input field named " + name);
			Action change;
			// The value must suit the control: a float for a slider, an int for a dropdown, on or
			// off for a toggle, any text for an input field. The input field also gets onEndEdit
			// invoked by hand, since setting its text alone does not raise that event.
			if (control is Slider slider && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) change = () => slider.value = f;
			else if (control is Dropdown dropdown && int.TryParse(value, out int index)) change = () => dropdown.value = index;
			else if (control is Toggle toggle && (value == "on" || value == "off")) change = () => toggle.isOn = value == "on";
			else if (control is InputField field) change = () => { field.text = value; field.onEndEdit.Invoke(value); };
			else return Fail("set " + name + ": a number for a slider, an index for a dropdown, on/off for a toggle, text for an input field");
			DuringUpdate(change);
			return true;
		}

		// Clicks and changes reach the UI in a frame's Update, as Unity's event system delivers them, so
		// what they destroy is gone before the next physics step.
		class UiInput : MonoBehaviour
		{
			/// <summary>
			/// A single slot: Update copies it and clears it before invoking, so the action runs in
			/// one Update only, even if it throws.
			/// </summary>
			internal static Action pending;
			void Update() { Action a = pending; pending = null; a?.Invoke(); }
		}

		/// <summary>
		/// Created on the first click or set and kept across scene loads, so one component serves
		/// both scenes.
		/// </summary>
		static UiInput input;

		static void DuringUpdate(Action action)
		{
			// Unity's overloaded equality also treats a destroyed component as null, so it is
			// created again.
			if (input == null)
			{
				input = new GameObject("HostInput").AddComponent<UiInput>();
				UnityEngine.Object.DontDestroyOnLoad(input.gameObject);
			}
			UiInput.pending = action;
			EngineLoop.Frame();
		}

		static void PrintScreen()
		{
			GameController gc = GameController.instance;
			// Without a GameController the loading scene is still up, and its name is printed
			// instead.
			Console.WriteLine("screen: " + (gc != null ? gc.currentScreen.ToString() : "loading (scene " + SceneManager.GetActiveScene().name + ")"));
			if (gc != null && (gc.currentScreen == ScreenType.PlayScreen || gc.currentScreen == ScreenType.PlayPausedScreen))
			{
				Level level = gc.getLevel(gc.currentLevelPackId, gc.currentLevelId);
				// The shown number is the zero-based index plus one: index 8 in pack 1 prints
				// "level: 1-9" and the level's name.
				if (level != null) Console.WriteLine("level: " + gc.currentLevelPackId + "-" + (gc.getLevelIndex(gc.currentLevelPackId, gc.currentLevelId) + 1) + " " + level.levelName);
			}
			// The toast and message Texts are kept aside so the general list leaves them out and
			// they print on their own lines.
			Text toast = gc != null ? gc.toast.text : null, message = gc != null ? gc.messageText.text : null;
			Console.WriteLine("texts:");
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
				if (t.isActiveAndEnabled && t.text.Length > 0 && t != toast && t != message) Console.WriteLine("  " + t.name + ": " + OneLine(t.text));
			if (toast != null && toast.text.Length > 0) Console.WriteLine("toast: " + OneLine(toast.text));
			if (message != null && MessageText.IsActive()) Console.WriteLine("message: " + OneLine(message.text));
			if (gc != null && gc.rocket != null)
			{
				RocketScript r = gc.rocket;
				Vector3 p = r.engineBlockTransform.position;
				// DeltaAngle maps eulerAngles.z from 0..360 to -180..180, so 350 prints as -10. A
				// won level reads "landed" even if the rocket has exploded.
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "rocket: position ({0:0.00}, {1:0.00}), angle {2:0}, speed {3:0.00}, {4}", p.x, p.y, Mathf.DeltaAngle(0f, r.engineBlockTransform.eulerAngles.z), r.speed,
					gc.isLevelWon ? "landed" : r.isRocketExploded ? "exploded" : "flying"));
			}
			// The same labels Click matches against, in the same order.
			Console.WriteLine("clickable: " + string.Join(", ", Clickables().ConvertAll(c => c.label)));
		}

		/// <summary>
		/// "\r" is removed first, so "a\r\nb" becomes "a / b" with a single separator.
		/// </summary>
		static string OneLine(string s) { return s.Replace("\r", "").Replace("\n", " / "); }
	}
}
