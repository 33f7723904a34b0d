// Stand-in for the Google Play Games sign-in, achievements and saved-games service (service not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		class LocalUser : ILocalUser { public bool authenticated { get; set; } }

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get; private set; }
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		readonly Dictionary<string, int> steps = new Dictionary<string, int>();

		PlayGamesPlatform() { SavedGame = new FileSavedGameClient(() => user.authenticated); }

		/// <summary>
		/// The configuration is ignored here; the real call applies it, for example to enable saved
		/// games.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { if (Instance == null) Instance = new PlayGamesPlatform(); }
		public static PlayGamesPlatform Activate() { InitializeInstance(null); return Instance; }

		public ILocalUser localUser { get { return user; } }
		public ISavedGameClient SavedGame { get; private set; }

		// A silent sign-in (at start) fails; an asked one succeeds.
		public void Authenticate(Action<bool> callback, bool silent)
		{
			if (!silent) user.authenticated = true;
			callback(user.authenticated);
		}
		public void SignOut() { user.authenticated = false; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			this.progress[achievementID] = Math.Max(progress, this.progress.GetValueOrDefault(achievementID));
			// The callback always gets true here; the real call can report false when the update
			// fails.
			callback(true);
		}
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			this.steps[achievementID] = this.steps.GetValueOrDefault(achievementID) + steps;
			callback(true);
		}
		public void ShowAchievementsUI()
		{
			// This only logs; the real call opens the achievements screen.
			var lines = progress.Where(p => p.Value >= 100).Select(p => p.Key + ": unlocked").Concat(steps.Select(s => s.Key + ": " + s.Value + " steps"));
			Debug.Log("Achievements: " + string.Join(", ", lines));
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
