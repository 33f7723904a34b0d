// Stand-in for Unity's Application, Resources and TextAsset (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "rocket-landing-game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static SystemLanguage systemLanguage { get { return EngineLoop.systemLanguage; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only flags and prints; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { EngineLoop.QuitRequested = true; Console.WriteLine("Application.Quit"); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; } = "";
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// Text files come from Resources/<path>.xml|.txt beside the game; any other asset is a blank placeholder.
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
				{
					string file = Path.Combine(Folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			// Any other type gets a fresh blank object even when nothing is at the path, where
			// Unity returns null.
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = Path.GetFileName(path);
			return placeholder;
		}
	}
}
