/*
 * Exercises the settings, about, workshop and GIF recorder panels through GameSession, checking
 * what each control changes at once and what is still there after GameSession.Restart. Output
 * captures console text so that opened links and logs can be asserted, CloudFile reads the save
 * written under the data folder's saved-games folder, and SetGif seeds every recorder setting in
 * Global before the panel reads it. Purchases go through the billing test switch that GameSession
 * sets to answer unpaid, and any shared storage folder the GIF tests create is removed afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

public class PanelTests
{
	static GameController G { get { return GameSession.Game; } }
	static string ToastText { get { return G.toast.text.text; } }

	/// <summary>
	/// Includes inactive children, so labels of hidden buttons can be read too.
	/// </summary>
	static string Label(Component c) { return c.GetComponentInChildren<Text>(true).text; }

	// What the game prints while the action runs (Debug.Log, Application.OpenURL).
	static string Output(Action action)
	{
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		// The console is restored in finally, even when a command fails an assertion.
		try { action(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	[Fact]
	public void ChoosingALanguageChangesEveryTextAtOnce()
	{
		GameSession.Start();
		GameSession.Do("click SettingsButton", "frames 10", "click LanguageDeButton");
		SettingsPanelScript s = G.ToolCanvas.settingsPanelScript;
		Assert.Equal("Einstellungen", s.SettingsText.text);
		Assert.Equal("Erstellt von", s.GetComponentInChildren<AboutPanelScript>().createdByText.text);
		Assert.Equal("AN", Label(s.SoundButton));
		Assert.Equal("Wähle ein Level", G.ToolCanvas.chooseLevelText.text);
		Assert.Equal("Weiter", Label(G.ToolCanvas.ResumeButton));
		// Button names follow the language, so the pack button is found by its German label.
		GameSession.Do("click BackButton", "click PlayButton", "click Levelpaket 1", "frames 1");
		Assert.Contains(Object.FindObjectsOfType<LevelListItemScript>(), r => r.text1.text == "2: Freier Fall");

		GameSession.Restart();
		// The chosen language is saved and applied again at start.
		Assert.Equal(Language.DE, G.global.language);
		Assert.Equal("Einstellungen", L.settings);
	}

	[Fact]
	public void SettingsApplyAtOnceAndAreThereAfterARestart()
	{
		GameSession.Start();
		// Compass index 3, antialiasing index 3, timer index 1 and orientation index 1 are set
		// here; the asserts below pin down what those indexes mean.
		GameSession.Do("click SettingsButton", "frames 10", "click ShowFPSButton", "set CompassDropdown 3", "click ControlsButton",
			"set AntialiasingDropdown 3", "set TimerDropdown 1", "set OrientationDropdown 1", "click PausePositionButton");
		SettingsPanelScript s = G.ToolCanvas.settingsPanelScript;
		Assert.True(G.FPSCounter.activeSelf);
		Assert.Equal(L.on.ToUpper(), Label(s.ShowFPSButton));
		Assert.Equal(L.inverse.ToUpper(), s.ControlsButtonText.text);
		// Antialiasing index 3 means 8 samples and orientation index 1 means Portrait.
		Assert.Equal(8, QualitySettings.antiAliasing);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Equal(ButtonPosition.BottomRight, G.global.pausePosition);
		Assert.Equal(GameController.FirstLetterToUpper(L.bottom) + " " + GameController.FirstLetterToUpper(L.right), Label(s.PausePositionDropdown));
		GameSession.Do("set PausePositionDropdown 3", "set ResolutionDropdown 2", "frames 2");
		Assert.Equal(1536, Screen.width);
		// Resolution index 2 scales a 1920 x 1080 screen by 0.8 to 1536 x 864 and reports both
		// sizes in the toast.
		Assert.True(ToastText.Contains("1920 x 1080 => 1536 x 864"), ToastText);
		GameSession.Do("click DebugButton", "click ControlsHintButton");
		// Debug mode shows the version text; it is not kept after a restart.
		Assert.True(G.isDebug && G.versionText.gameObject.activeSelf);
		Assert.StartsWith(L.touchLeftScreenRightThrust, ToastText);
		GameSession.Do("click BackButton");

		// A new process: the screen and quality settings as the device has them.
		GameSession.Restart();
		GameSession.Do("frames 3");
		Global g = G.global;
		Assert.True(G.FPSCounter.activeSelf);
		// Compass index 3 shows the compass with speed but without distance, and timer index 1
		// means always.
		Assert.True(g.showFPS && g.showCompass && g.showCompassSpeed && !g.showCompassDistance && g.controlsInverse);
		Assert.Equal(TimerMode.Always, g.timerMode);
		Assert.Equal(8, QualitySettings.antiAliasing);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Equal(1536, Screen.width);
		Assert.False(G.isDebug);
		GameSession.StartLevel(1, 1);
		// Pause position index 3 anchors the play screen's back button at the top-right corner,
		// anchorMin (1, 1).
		Assert.Equal(new Vector2(1f, 1f), ((RectTransform)G.ToolCanvas.BackButton.transform).anchorMin);
	}

	static string CloudFile
	{
		get
		{
			string dir = Path.Combine(GameSession.DataDir, "saved-games");
			// The first file that isn't a .meta file is taken as the save; null while the folder
			// doesn't exist.
			return Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => !f.EndsWith(".meta")) : null;
		}
	}

	static int CloudCompletedLevels()
	{
		// Parses the cloud text with the game's own parser and counts normal and hardcore
		// completions together.
		return G.GetOverallNumberOfLevelsCompletedNormalAndHardcore(Global.ParseSaveString(File.ReadAllText(CloudFile), true));
	}

	[Fact]
	public void GooglePlayGamesSignInAchievementsAutosaveAndOverwrite()
	{
		GameSession.Start();
		GameSession.Do("click SettingsButton", "frames 10");
		SettingsPanelScript s = G.ToolCanvas.settingsPanelScript;
		// Before sign-in neither the achievements button nor the cloud save button is shown.
		Assert.False(s.GPGAchievementsButton.gameObject.activeSelf || s.GPGCloudHardSaveButton.gameObject.activeSelf);
		GameSession.Do("click GPGSignInButton");
		Assert.Contains(L.GooglePlaySignedIn, ToastText);
		Assert.Equal(L.SignOut, Label(s.GPGSignInButton));
		Assert.True(s.GPGAchievementsButton.gameObject.activeSelf && s.GPGLoadCloudSaveButton.gameObject.activeSelf && s.GPGCloudAutoSaveButton.gameObject.activeSelf);
		Assert.Contains("Achievements:", Output(() => GameSession.Do("click GPGAchievementsButton")));

		GameSession.Do("click GPGCloudAutoSaveButton");
		Assert.False(G.global.cloudAutosave);
		Assert.EndsWith(L.off.ToUpper(), Label(s.GPGCloudAutoSaveButton));
		G.global.bestTimesLevels["01-01"] = 12f;
		GameSession.Do("click ShowFPSButton");
		// With autosave off, a settings change must not write a non-empty cloud file; only the
		// hard save button writes one.
		Assert.False(File.Exists(CloudFile) && new FileInfo(CloudFile).Length > 0);
		GameSession.Do("click GPGCloudHardSaveButton");
		Assert.Contains(L.SavedToCloud, ToastText);
		// The hard save holds the single 01-01 completion.
		Assert.Equal(1, CloudCompletedLevels());

		GameSession.Do("click GPGSignInButton");
		Assert.Equal(L.SignIn, Label(s.GPGSignInButton));
		Assert.False(s.GPGAchievementsButton.gameObject.activeSelf || s.GPGCloudHardSaveButton.gameObject.activeSelf);
		GameSession.Restart();
		// Signing out hides the cloud buttons again, and the autosave choice survives a restart.
		Assert.False(G.global.cloudAutosave);
	}

	[Fact]
	public void CloudSaveKeepsTheCopyWithMoreCompletedLevels()
	{
		GameSession.Start();
		GameSession.Do("click SettingsButton", "frames 10", "click GPGSignInButton");
		// Three completions and German go to the cloud with a hard save.
		foreach (string k in new[] { "01-01", "01-16", "01-17" }) G.global.bestTimesLevels[k] = 10f;
		G.global.language = Language.DE;
		GameSession.Do("click GPGCloudHardSaveButton");
		G.global.language = Language.EN;
		G.global.bestTimesLevels.Remove("01-17");
		// This settings change autosaves a copy with two completions and English, yet the cloud
		// keeps 3: the copy with more completed levels wins.
		GameSession.Do("click ShowFPSButton");
		Assert.Equal(3, CloudCompletedLevels());

		GameSession.Do("click GPGLoadCloudSaveButton");
		Assert.Contains(L.LoadedCloudSave, ToastText);
		Assert.Equal(3, G.GetOverallNumberOfLevelsCompletedNormalAndHardcore(G.global));
		// Loading the cloud save brings back both the three completions and the German language.
		Assert.Equal("Einstellungen", G.ToolCanvas.settingsPanelScript.SettingsText.text);
		G.global.bestTimesLevels["01-02"] = 10f;
		GameSession.Do("click ShowFPSButton");
		// With 4 local completions, the next autosave overwrites the cloud copy.
		Assert.Equal(4, CloudCompletedLevels());
	}

	[Fact]
	public void AboutShowsTheCreditsAndOpensItsLinks()
	{
		GameSession.Start();
		GameSession.Do("click AboutButton", "frames 1");
		AboutPanelScript a = Object.FindObjectOfType<AboutPanelScript>();
		Assert.Equal(ScreenType.AboutScreen, G.currentScreen);
		Assert.Equal(L.created, a.createdByText.text);
		Assert.Equal(L.withHelpOf, a.withHelpOfText.text);
		Assert.Equal(L.canIMonetizaVideos, a.MonetizeVideoText.text);
		Assert.Equal(L.moreOurGames, Label(a.moreOurGamesButton));
		string opened = Output(() => GameSession.Do("click CreatorLinkButton", "click HelperLinkButton", "click MoreOurGamesButton"));
		// Two http links and one store search link must open; the split count gives the number of
		// http ones.
		Assert.Equal(2, opened.Split("OpenURL: http://").Length - 1);
		Assert.Contains("OpenURL: market://search?q=pub:", opened);
		GameSession.Do("click BackButton", "frames 1");
		// Back destroys the about panel and returns to the main menu.
		Assert.Null(Object.FindObjectOfType<AboutPanelScript>());
		Assert.Equal(ScreenType.MainMenuScreen, G.currentScreen);
	}

	[Fact]
	public void WorkshopSkinIsTriedByVideoChosenWhenUsableSavedAndFlown()
	{
		GameSession.Start();
		GameSession.Do("click WorkshopButton", "frames 3", "click TelekineticSkinButton");
		WorkshopPanelScript w = Object.FindObjectOfType<WorkshopPanelScript>();
		// Tapping a skin shows it on the rocket without saving it in Global.
		Assert.Equal(RocketSkin.TelekineticSkin, G.rocket.rocketType);
		Assert.Equal(RocketSkin.UsualSkin, G.global.rocketSkin);
		Assert.True(w.BuySkinButton.gameObject.activeSelf && w.WatchVideoToTrySkinButton.gameObject.activeSelf);
		GameSession.Do("click WatchVideoToTrySkinButton");
		// A watched video starts a trial and saves the skin; its video button then hides.
		Assert.True(G.trTSActive);
		Assert.Equal(RocketSkin.TelekineticSkin, G.global.rocketSkin);
		Assert.False(w.WatchVideoToTrySkinButton.gameObject.activeSelf);
		GameSession.Do("click CosmicSkinButton");
		// The cosmic skin needs level 01-15 completed; without it the requirements text shows and
		// the saved skin stays.
		Assert.True(w.CosmicSkinRequirementsText.gameObject.activeSelf);
		Assert.Equal(RocketSkin.TelekineticSkin, G.global.rocketSkin);

		G.global.bestTimesLevels["01-15"] = 10f;
		GameSession.Do("click UsualSkinButton", "click CosmicSkinButton");
		Assert.False(w.CosmicSkinRequirementsText.gameObject.activeSelf);
		// With 01-15 completed, the cosmic skin is chosen and saved, used in play and kept after a
		// restart.
		Assert.Equal(RocketSkin.CosmicSkin, G.global.rocketSkin);
		GameSession.Do("click BackButton");
		GameSession.StartLevel(1, 1);
		Assert.Equal(RocketSkin.CosmicSkin, G.rocket.rocketType);
		GameSession.Restart();
		Assert.Equal(RocketSkin.CosmicSkin, G.global.rocketSkin);
		Assert.Equal(RocketSkin.CosmicSkin, G.rocket.rocketType);
	}

	[Fact]
	public void SavedSkinFallsBackToUsualAtStartUnlessBoughtOrEarned()
	{
		var cases = new (RocketSkin skin, Action<Global> grant, RocketSkin expected)[]
		{
			(RocketSkin.AngelSkin, g => { }, RocketSkin.UsualSkin),
			(RocketSkin.SteamSkin, g => g.SSB = true, RocketSkin.SteamSkin),
			(RocketSkin.RainbowSkin, g => g.TSB = true, RocketSkin.UsualSkin),
			(RocketSkin.CosmicSkin, g => g.bestTimesLevels["01-14"] = 10f, RocketSkin.UsualSkin),
			(RocketSkin.CosmicSkin, g => g.bestTimesLevels["01-15"] = 10f, RocketSkin.CosmicSkin),
		};
		// Each case saves a skin and a grant, restarts and checks what start keeps: the SSB flag
		// keeps the steam skin, the rainbow skin falls back even with TSB, and the cosmic skin
		// needs 01-15, not 01-14.
		foreach (var c in cases)
		{
			GameSession.Start();
			G.global.rocketSkin = c.skin;
			c.grant(G.global);
			Global.Save(G.global);
			GameSession.Restart();
			Assert.Equal(c.expected, G.global.rocketSkin);
			Assert.Equal(c.expected, G.rocket.rocketType);
		}
	}

	[Fact]
	public void PurchasesAnswerUnpaidSetNoFlagAndToastCancelled()
	{
		GameSession.Start();
		GameSession.Do("click WorkshopButton", "frames 3");
		var paid = new (string button, string cancelled)[]
		{
			("TelekineticSkinButton", L.telekineticSkinCancelled), ("RainbowSkinButton", L.rainbowSkinCancelled),
			("SteamSkinButton", L.steamSkinCancelled), ("AngelSkinButton", L.angelSkinCancelled),
		};
		foreach (var p in paid)
		{
			// Each paid skin's buy is answered unpaid, so only its cancelled toast appears.
			GameSession.Do("click " + p.button, "click BuySkinButton");
			Assert.Contains(p.cancelled, ToastText);
		}
		// Restoring purchases then must not set any owned flag either, checked after a restart.
		GameSession.Do("click BackButton", "click SettingsButton", "frames 10", "click RestorePurchasesButton", "click BackButton");
		GameSession.Restart();
		Global g = G.global;
		Assert.False(g.TSB || g.RSB || g.SSB || g.ASB || g.LUnB);
		Assert.Equal(RocketSkin.UsualSkin, g.rocketSkin);
	}

	static void SetGif(GifRecordMode mode, int resolution, int time, int fps, bool autoExport, string folder)
	{
		Global g = G.global;
		g.gifRecordMode = mode; g.gifRecordResolutionIndex = resolution; g.gifRecordTime = time; g.gifRecordFPS = fps;
		// Compression 50 and a shown status overlay are valid values that stay unless a test
		// overwrites them.
		g.gifRecordCompressionQuality = 50; g.gifRecordAutomaticallyExport = autoExport; g.gifRecordShowStatusUIOverlay = true;
		g.gifRecordSaveDirectory = folder;
	}

	// The default export folder is the device's shared storage when it can be made, else the data folder;
	// the test removes the shared one if it made it.
	static void KeepingDeviceStorage(Action test)
	{
		bool existed = Directory.Exists("/storage");
		// Only a /storage folder that didn't exist before the test is deleted.
		try { test(); } finally { if (!existed && Directory.Exists("/storage")) Directory.Delete("/storage", true); }
	}

	static void AssertDefaultFolder()
	{
		string dir = G.global.gifRecordSaveDirectory;
		// Either default counts, since which one is used depends on whether shared storage could
		// be made.
		Assert.True(dir == Application.persistentDataPath || dir.StartsWith("/storage/emulated/0/"), dir);
	}

	[Fact]
	public void GifSettingsPanelChangesAreSavedAndResetToDefaults()
	{
		KeepingDeviceStorage(() =>
		{
			GameSession.Start();
			string folder = Path.Combine(GameSession.DataDir, "gifs"), other = Path.Combine(GameSession.DataDir, "other");
			SetGif(GifRecordMode.Continuous, 1, 4, 20, false, folder);
			GameSession.Do("click GifRecordButton", "frames 1");
			GifRecordPanelScript p = Object.FindObjectOfType<GifRecordPanelScript>();
			Assert.Equal(4f, p.RecordTimeSlider.value);
			// Resolution index 1 reads 320 x 180, and index 0, set below, 240 x 135.
			Assert.EndsWith(": 320 x 180", p.ResolutionText.text);
			Assert.Equal(folder, p.ExportPathInputField.text);
			GameSession.Do("click RecordModeHintButton");
			Assert.StartsWith(L.continuousHint, ToastText);
			// Hiding the toast with Toast.Hide(false) must empty its text and make it fully
			// transparent by the next frame.
			Toast.Hide(false);
			GameSession.Do("frames 1");
			Assert.Equal("", ToastText);
			Assert.Equal(0f, G.toast.text.color.a);
			GameSession.Do("set RecordModeDropdown 1", "set ResolutionSlider 0", "set RecordTimeSlider 2", "set FPSSlider 10", "set CompressionQualitySlider 70",
				"set AutomaticallyExportToggle on", "set ShowRecordStatusToggle off", "set ExportPathInputField " + other);
			Assert.EndsWith(": 240 x 135", p.ResolutionText.text);
			Assert.True(Directory.Exists(other));
			GameSession.Do("click BackButton");
			GameSession.Restart();
			Global g = G.global;
			Assert.Equal((GifRecordMode.NonContinuous, 0, 2, 10, 70, true, false, other),
				(g.gifRecordMode, g.gifRecordResolutionIndex, g.gifRecordTime, g.gifRecordFPS, g.gifRecordCompressionQuality, g.gifRecordAutomaticallyExport, g.gifRecordShowStatusUIOverlay, g.gifRecordSaveDirectory));

			GameSession.Do("click GifRecordButton", "frames 1", "click ResetToDefaultSettingsButton");
			p = Object.FindObjectOfType<GifRecordPanelScript>();
			Assert.Equal(3f, p.RecordTimeSlider.value);
			// Reset gives NonContinuous, resolution index 2, 3 s, 24 fps, quality 85, export and
			// overlay on, and the default folder.
			Assert.Equal((GifRecordMode.NonContinuous, 2, 3, 24, 85, true, true), (g.gifRecordMode, g.gifRecordResolutionIndex, g.gifRecordTime, g.gifRecordFPS, g.gifRecordCompressionQuality, g.gifRecordAutomaticallyExport, g.gifRecordShowStatusUIOverlay));
			AssertDefaultFolder();
			Assert.Equal(g.gifRecordSaveDirectory, p.ExportPathInputField.text);
		});
	}

	[Fact]
	public void GifSettingsValidationResetsAllOnABadValueAndOnlyTheFolderOnABadFolder()
	{
		KeepingDeviceStorage(() =>
		{
			GameSession.Start();
			string folder = Path.Combine(GameSession.DataDir, "gifs"), blocker = Path.Combine(GameSession.DataDir, "blocker");
			// A file named blocker means a folder under it can't be created.
			File.WriteAllText(blocker, "");
			Global g = G.global;
			GameSession.Do("click GifRecordButton", "frames 1");
			GifRecordPanelScript p = Object.FindObjectOfType<GifRecordPanelScript>();
			Assert.EndsWith(": 24", p.FPSText.text);
			Assert.EndsWith(": 85", p.CompressionQualityText.text);
			GameSession.Do("click BackButton");
			Assert.Equal((3, 24, 85), (g.gifRecordTime, g.gifRecordFPS, g.gifRecordCompressionQuality));
			AssertDefaultFolder();

			SetGif(GifRecordMode.Continuous, 1, 5, 12, false, Path.Combine(blocker, "gifs"));
			GameSession.Do("click GifRecordButton", "frames 1", "click BackButton");
			// A folder that can't be created resets only the folder; the other values stay.
			Assert.Equal((GifRecordMode.Continuous, 1, 5, 12), (g.gifRecordMode, g.gifRecordResolutionIndex, g.gifRecordTime, g.gifRecordFPS));
			AssertDefaultFolder();

			// FPS 31, time 0, resolution index 7 and quality 100 are each rejected, while the 12,
			// 5, 1 and 50 set before pass; one bad value resets every setting, the folder
			// included.
			foreach (Action<Global> bad in new Action<Global>[] { x => x.gifRecordFPS = 31, x => x.gifRecordTime = 0, x => x.gifRecordResolutionIndex = 7, x => x.gifRecordCompressionQuality = 100 })
			{
				SetGif(GifRecordMode.Continuous, 1, 5, 12, false, folder);
				bad(g);
				GameSession.Do("click GifRecordButton", "frames 1", "click BackButton");
				Assert.Equal((GifRecordMode.NonContinuous, 2, 3, 24, 85), (g.gifRecordMode, g.gifRecordResolutionIndex, g.gifRecordTime, g.gifRecordFPS, g.gifRecordCompressionQuality));
				AssertDefaultFolder();
			}
		});
	}

	[Fact]
	public void GifIsRecordedDuringPlayPausedOffThePlayScreenExportedAndOpened()
	{
		GameSession.Start();
		string folder = Path.Combine(GameSession.DataDir, "gifs");
		// 6 s at 10 fps allows at most 60 frames, at resolution index 0, 240 x 135.
		SetGif(GifRecordMode.NonContinuous, 0, 6, 10, false, folder);
		UnlockTests.CompleteChapterOne(5);
		GameSession.Do("click GifRecordButton", "frames 1", "click RecordGifButton");
		Moments.Recorder r = G.GetComponent<Moments.Recorder>();
		GifRecordScript gif = G.GetComponent<GifRecordScript>();
		// A recording started from the panel waits until play begins.
		Assert.Equal(Moments.RecorderState.WaitingToBeginRecord, r.State);
		Assert.True(gif.reportText.gameObject.activeSelf);
		GameSession.Do("click BackButton");
		GameSession.StartLevel(1, 6);
		GameSession.Do("frames 80");
		Assert.Equal(Moments.RecorderState.Recording, r.State);
		// Off the play screen the recording waits: its frame count stands.
		void LeaveAndAssertWaiting(string button)
		{
			GameSession.Do("click " + button);
			// The frame count is taken after leaving play; 60 frames later it must be unchanged.
			int frames = r.m_Frames.Count;
			GameSession.Do("frames 60");
			Assert.Equal(Moments.RecorderState.WaitingToContinueRecord, r.State);
			Assert.Equal(frames, r.m_Frames.Count);
		}
		LeaveAndAssertWaiting("BackButton");
		// After 80 engine frames of play the recording holds between 1 and 19 GIF frames.
		Assert.InRange(r.m_Frames.Count, 1, 19);
		// Won before a locked level, play is left by the unlock panel's Menu: the recording waits as well.
		GameSession.Do("click ResumeButton");
		UnlockTests.WinAndTap();
		Assert.True(G.ToolCanvas.UnlockLevelPanelInGame.activeSelf);
		Assert.Equal(Moments.RecorderState.Recording, r.State);
		LeaveAndAssertWaiting("UnlockLevelInGameMenuButton");
		GameSession.StartLevel(1, 2);
		GameSession.Do("frames 360");
		// Playing on fills the 60-frame limit and the recorder pauses.
		Assert.Equal(Moments.RecorderState.Paused, r.State);
		Assert.Equal(60, r.m_Frames.Count);

		GameSession.Do("click BackButton", "click MenuButton", "click GifRecordButton", "frames 1", "click ExportGifButton", "frames 1");
		// Exactly one GIF must be exported; it is decoded to check its frame count and size.
		string file = Directory.GetFiles(folder, "*.gif").Single();
		Sdcb.SimdCodecs.Gif.GifInfo info = Sdcb.SimdCodecs.Gif.GifDecoder.ReadInfo(File.ReadAllBytes(file));
		Assert.Equal((60, 240, 135), (info.FrameCount, info.Width, info.Height));
		Assert.NotNull(Sdcb.SimdCodecs.Gif.GifDecoder.Decode(File.ReadAllBytes(file)));
		Assert.Contains(GameController.FirstLetterToUpper(L.gifHasBeenSaved), ToastText);
		// Opening the last GIF prints its file path through OpenURL.
		Assert.Contains("OpenURL: " + file, Output(() => GameSession.Do("click OpenLastGifButton")));
	}
}
