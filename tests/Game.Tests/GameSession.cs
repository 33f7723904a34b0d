using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// Starts the game as the host does (scene "0", then "1") in a fresh data folder, and drives it
// with the host's own commands.
static class GameSession
{
	static bool registered;

	public static string DataDir { get; private set; }

	public static GameController Game { get { return GameController.instance; } }

	// A new data folder unless one is given (a restart keeps it); prepare may write files into it first.
	public static void Start(string dataDir = null, Action<string> prepare = null, int frames = 12)
	{
		ResetStatics();
		EngineLoop.Reset();
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		prepare?.Invoke(DataDir);
		if (!registered) { Scenes.Register(); registered = true; }
		EngineLoop.LoadScene("0");
		EngineLoop.Frames(frames);
	}

	public static void Restart() { Start(DataDir); }

	// Runs host commands ("click PlayButton", "frames 60", ...); each must succeed without game exceptions.
	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Commands.Execute(command);
			Assert.False(Commands.Failed, command);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	public static void StartLevel(int pack, int index)
	{
		Do("click PlayButton", "click Level pack " + pack, "click " + index);
	}

	// Statics the game and its services keep for the life of a process, as in one run of the app.
	static void ResetStatics()
	{
		GPG.explicitSignInCall = false;
		GameController.MSAAOverrideDisable = false;
		object ads = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
		foreach (FieldInfo f in ads.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(ads, null);
		typeof(GooglePlayGames.PlayGamesPlatform).GetProperty("Instance").SetValue(null, null);
		UnityEngine.Purchasing.BillingTestSwitch.AnswerPaid = false;
		Time.timeScale = 1f;
	}
}
