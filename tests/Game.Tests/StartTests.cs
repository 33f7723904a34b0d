/*
 * Covers start-up. The loading screen must show a percentage and a growing bar before it switches
 * to scene 1 and the main menu. A second GameController spawned afterwards must go away without
 * duplicating or replacing the first one's level and rocket.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadingScreenShowsProgressThenOpensTheMainMenu()
	{
		// Zero frames keep the loader on screen, so its progress can be read before it finishes.
		GameSession.Start(frames: 0);
		MainSceneLoader loader = Object.FindObjectOfType<MainSceneLoader>();
		Text progress = loader.progressText;
		RectTransform bar = loader.progressBarRT;
		EngineLoop.Frames(2);
		Assert.EndsWith("%", progress.text);
		Assert.True(bar.sizeDelta.x > loader.minWidth);
		EngineLoop.Frames(10);
		Assert.Equal("1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(ScreenType.MainMenuScreen, GameSession.Game.currentScreen);
		Assert.True(GameSession.Game.ToolCanvas.PlayButton.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ASecondControllerGoesWithoutTouchingTheMenuLevelAndRocket()
	{
		GameSession.Start();
		GameController gc = GameSession.Game;
		Object.Instantiate(gc.gameObject);
		EngineLoop.Frames(2);
		// Same checks that the original controller survived, not the copy.
		Assert.Same(gc, Object.FindObjectsOfType<GameController>().Single());
		Assert.Same(gc.loadedLevel, Object.FindObjectsOfType<LevelPrefabScript>().Single().gameObject);
		Assert.Same(gc.rocket, Object.FindObjectsOfType<RocketScript>().Single());
	}
}
