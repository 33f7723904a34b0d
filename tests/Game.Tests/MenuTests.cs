/*
 * Drives the whole game through GameSession with host commands and checks the main menu, the level
 * pack and level lists, hardcore mode and the rate dialog. Progress is faked by writing best times
 * into Global before the screens that read it are opened. Persistence is checked with Global.Save
 * or a UI action followed by GameSession.Restart, which keeps the data folder. The helpers read
 * only active Text objects by name, and the toast text.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Only active and enabled Text objects count, so rows of hidden panels don't shift the indexes
	/// the tests use.
	/// </summary>
	static Text[] Texts(string name) { return Array.FindAll(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == name && t.isActiveAndEnabled); }

	static string Toast { get { return GameSession.Game.toast.text.text; } }

	/// <summary>
	/// Waits 250 frames and requires the level to be won by then, so the levels used with it are
	/// expected to finish without input.
	/// </summary>
	static void Land() { GameSession.Do("frames 250"); Assert.True(GameSession.Game.isLevelWon); }

	[Fact]
	public void MainMenuTitleHidesOnATapReturnsAfterIdlingAndEachButtonOpensItsScreen()
	{
		GameSession.Start();
		GameController gc = GameSession.Game;
		GameObject title = gc.lcTitleMeshScript.gameObject;
		Assert.True(title.activeSelf);
		// A tap needs the press and the release on separate frames.
		GameSession.Do("touch 100 100", "frames 1", "release", "frames 1");
		Assert.False(title.activeSelf);
		Assert.Equal(ScreenType.MainMenuScreen, gc.currentScreen);
		// 280 idle frames keep the title hidden and 100 more bring it back, so it returns after
		// between 281 and 380 idle frames; while it shows, the settings button is hidden.
		GameSession.Do("frames 280");
		Assert.False(title.activeSelf);
		GameSession.Do("frames 100");
		Assert.True(title.activeSelf);
		Assert.False(gc.ToolCanvas.SettingsButton.gameObject.activeSelf);
		GameSession.Do("touch 100 100", "frames 1", "release", "frames 1");
		Assert.True(gc.ToolCanvas.SettingsButton.gameObject.activeSelf);

		var buttons = new[] { ("PlayButton", ScreenType.LevelPacksScreen), ("SettingsButton", ScreenType.SettingsScreen), ("AboutButton", ScreenType.AboutScreen),
			("WorkshopButton", ScreenType.WorkshopScreen), ("GifRecordButton", ScreenType.GifRecorderScreen) };
		foreach (var (button, screen) in buttons)
		{
			GameSession.Do("click " + button, "frames 5");
			Assert.Equal(screen, gc.currentScreen);
			Assert.False(EngineLoop.QuitRequested);
			// Escape goes down and up on separate frames, so each screen sees one press; Escape on
			// the main menu itself, below, asks to quit.
			GameSession.Do("key Escape down", "frames 1", "key Escape up", "frames 5");
			Assert.Equal(ScreenType.MainMenuScreen, gc.currentScreen);
			Assert.True(gc.ToolCanvas.PlayButton.gameObject.activeSelf);
		}
		// Leaving the settings screen must have destroyed its panel clone.
		Assert.Null(GameObject.Find("SettingsPanel(Clone)"));
		GameSession.Do("key Escape down", "frames 1");
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void ListsShowCompletedCountsBestTimesAndLocksAndTheChosenLevelStartsOnItsChapterBackground()
	{
		GameSession.Start();
		Global global = GameSession.Game.global;
		// 75.25 s must show as 01:15:250, minutes, seconds and milliseconds. Levels 1, 15 and 16
		// of pack 1 make 3 of 19; the unlocked 02-01 has no time, so pack 2 stays at 0 of 15.
		global.bestTimesLevels["01-01"] = 75.25f;
		global.bestTimesLevels["01-16"] = 20f;
		global.bestTimesLevels["01-15"] = 30f;
		global.unLId.Add("02-01");
		global.timerMode = TimerMode.Always;
		GameSession.Do("click PlayButton");
		Text[] packs = Texts("LevelPackRowCompleted");
		Assert.Equal(L.levelsCompleted + " 3/19", packs[0].text);
		Assert.EndsWith(" 0/15", packs[1].text);
		GameSession.Do("click Level pack 1");
		Text[] titles = Texts("LevelRowTitle"), times = Texts("LevelRowTime");
		Assert.Equal("1: " + L.Tutorial, titles[0].text);
		Assert.Equal(L.bestTime + " 01:15:250", times[0].text);
		// Level 3 has no best time, so its time text is empty.
		Assert.Equal("", times[2].text);
		// With levels 2 and 3 uncompleted, level 4 is expected to be locked: the click only shows
		// the toast and the list stays open.
		GameSession.Do("click 4");
		Assert.Equal(L.completeEarlierLevels, Toast);
		Assert.Equal(ScreenType.LevelsScreen, GameSession.Game.currentScreen);

		GameSession.Do("key Escape down", "frames 1", "key Escape up", "click Level pack 2");
		int calls = 0;
		foreach (LevelListItemScript row in UnityEngine.Object.FindObjectsOfType<LevelListItemScript>())
		{
			LevelListItemScript.SingleClickCallback chosen = row.m_callbackSingleClick;
			// Each row's callback is wrapped to count calls, so the test can prove that one click
			// starts the level exactly once.
			row.m_callbackSingleClick = (pack, id) => { calls++; chosen(pack, id); };
		}
		GameSession.Do("click 1", "frames 2");
		Assert.Equal(1, calls);
		Assert.Equal(ScreenType.PlayScreen, GameSession.Game.currentScreen);
		Assert.Equal((2, 1), (GameSession.Game.currentLevelPackId, GameSession.Game.currentLevelId));
		// A level of pack 2 is expected to open on the Mars background.
		Assert.Equal(GameController.Background.Mars, GameSession.Game.activeBackground);
	}

	[Fact]
	public void HardcoreModeOpensAfterTheLastLevelWithAOneTimeDescriptionAndKeepsSeparateProgress()
	{
		GameSession.Start();
		Assert.False(GameSession.Game.ToolCanvas.HardcoreButton.gameObject.activeSelf);
		GameSession.Game.global.bestTimesLevels["01-01"] = 10f;
		// A time for level 04-08, saved and read back on restart, is what shows the hardcore
		// button and its one-time description panel.
		GameSession.Game.global.bestTimesLevels["04-08"] = 10f;
		Global.Save(GameSession.Game.global);
		GameSession.Restart();
		Assert.True(GameSession.Game.ToolCanvas.HardcoreButton.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("HardcoreModeDescriptionPanel(Clone)"));
		GameSession.Do("click HardcoreOkButton", "frames 1");
		Assert.Null(GameObject.Find("HardcoreModeDescriptionPanel(Clone)"));

		GameSession.Restart();
		// The description was acknowledged, so it must not come back after a restart.
		Assert.Null(GameObject.Find("HardcoreModeDescriptionPanel(Clone)"));
		GameSession.Do("click HardcoreButton");
		Assert.EndsWith(L.on.ToUpper(), Texts("HardcoreButtonText")[0].text);
		GameSession.Restart();
		Assert.True(GameSession.Game.global.hardcore);
		GameSession.Do("click PlayButton");
		// Hardcore progress is separate: the normal 01-01 time doesn't count, so pack 1 shows 0/19
		// and level 2 is locked.
		Assert.EndsWith(" 0/19", Texts("LevelPackRowCompleted")[0].text);
		GameSession.Do("click Level pack 1", "click 2");
		Assert.Equal(L.completeEarlierLevels, Toast);
	}

	[Fact]
	public void RateGamePanelShowsOnceAfterLevel19HasATimeAndRateOpensTheStore()
	{
		GameSession.Start();
		GameSession.Game.global.bestTimesLevels["01-01"] = 10f;
		GameSession.StartLevel(1, 2);
		Land();
		Assert.Null(GameObject.Find("RateGamePanel(Clone)"));
		// With only 01-01 timed, winning level 2 showed no rate panel; once 01-19 has a time, the
		// next win must show it.
		GameSession.Game.global.bestTimesLevels["01-19"] = 10f;
		GameSession.Do("touch 100 100", "frames 1", "release");
		Land();
		Assert.NotNull(GameObject.Find("RateGamePanel(Clone)"));
		GameSession.Do("click RateCancelButton", "frames 1");
		Assert.Null(GameObject.Find("RateGamePanel(Clone)"));
		GameSession.Do("click BackButton", "click RestartButton");
		Land();
		// Cancelled once, the panel must not show on a later win.
		Assert.Null(GameObject.Find("RateGamePanel(Clone)"));

		GameSession.Start();
		GameSession.Game.global.bestTimesLevels["01-01"] = 10f;
		GameSession.Game.global.bestTimesLevels["01-19"] = 10f;
		GameSession.StartLevel(1, 2);
		Land();
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// Application.OpenURL is seen through the console output, which is swapped here and put
		// back in finally even if a command fails.
		Console.SetOut(output);
		try { GameSession.Do("click RateGameButton", "frames 1"); }
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL: market://details?id=", output.ToString());
		Assert.Null(GameObject.Find("RateGamePanel(Clone)"));
		GameSession.Restart();
		// The flag that the dialog was shown is saved and read back after a restart.
		Assert.True(GameSession.Game.global.showedRateDialog);
	}
}
