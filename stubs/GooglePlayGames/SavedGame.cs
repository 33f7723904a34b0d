// Stand-in for the Google Play Games saved-games client: games are files under <data>/saved-games (service not available here).
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, AuthenticationError = -3 }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	public class SavedGameMetadataUpdate
	{
		public string Description { get; private set; }
		public TimeSpan? PlayedTime { get; private set; }

		public class Builder
		{
			readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
			public Builder WithUpdatedDescription(string description) { update.Description = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { update.PlayedTime = newPlayedTime; return this; }
			/// <summary>
			/// The cover image is dropped here; the real builder sets it as the save's cover image.
			/// </summary>
			public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { return this; }
			public SavedGameMetadataUpdate Build() { return update; }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	// Each game is <data>/saved-games/<name> (the bytes) and <name>.meta (description and played seconds); one device, so no conflicts.
	class FileSavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata { public string Filename { get; set; } }

		readonly Func<bool> signedIn;
		public FileSavedGameClient(Func<bool> signedIn) { this.signedIn = signedIn; }

		static string Folder { get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "saved-games")).FullName; } }
		static string PathOf(ISavedGameMetadata game) { return Path.Combine(Folder, game.Filename); }

		/// <summary>
		/// source is ignored here, while the real client uses it to choose between cached and
		/// network data; conflictCallback is never called.
		/// </summary>
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!signedIn()) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (string.IsNullOrEmpty(filename)) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			var game = new Metadata { Filename = filename };
			if (!File.Exists(PathOf(game))) File.WriteAllBytes(PathOf(game), new byte[0]);
			completedCallback(SavedGameRequestStatus.Success, game);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!signedIn()) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
			else if (metadata == null || !File.Exists(PathOf(metadata))) completedCallback(SavedGameRequestStatus.BadInputError, null);
			else completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(PathOf(metadata)));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!signedIn()) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (metadata == null || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
			File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			string[] meta = File.Exists(PathOf(metadata) + ".meta") ? File.ReadAllLines(PathOf(metadata) + ".meta") : new string[0];
			File.WriteAllLines(PathOf(metadata) + ".meta", new[] {
				updateForMetadata.Description ?? meta.ElementAtOrDefault(0) ?? "",
				updateForMetadata.PlayedTime.HasValue ? ((long)updateForMetadata.PlayedTime.Value.TotalSeconds).ToString() : meta.ElementAtOrDefault(1) ?? "0" });
			callback(SavedGameRequestStatus.Success, metadata);
		}

		// The "player" picks the most recently written game; with none stored the picker is closed.
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			if (!signedIn()) { callback(SelectUIStatus.AuthenticationError, null); return; }
			var newest = new DirectoryInfo(Folder).GetFiles().Where(f => f.Extension != ".meta").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
			if (newest == null) callback(SelectUIStatus.UserClosedUI, null);
			else callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = newest.Name });
		}
	}
}
