/*
 * Walks through unlocking chapter 1 levels, both from the win screen and from the level list. An
 * available unlock is spent on a locked next level. With none left, an unlock panel offers a video
 * or a campaign purchase. Outcomes are checked in the settings object and again after a restart,
 * to show that they are saved.
 */
using UnityEngine;
using Xunit;

public class UnlockTests
{
	static GameController G { get { return GameSession.Game; } }

	// The first n levels of chapter 1, in play order, count as completed.
	internal static void CompleteChapterOne(int n)
	{
		// Keys come from each level's id, not its position; in the tests below, the seventh level
		// in play order has id 19.
		for (int i = 0; i < n; i++) G.global.bestTimesLevels[G.getResourceLabyrinthLevelName(1, G.levelPacksList[0].levelsList[i].id)] = 10f;
	}

	internal static void WinAndTap()
	{
		// 150 frames give the level time to be won; the tap and release then move on from the win
		// screen.
		GameSession.Do("frames 150");
		Assert.True(G.isLevelWon);
		GameSession.Do("touch 960 540", "frames 1", "release", "frames 2");
	}

	static string ToastText { get { return G.toast.text.text; } }

	[Fact]
	public void WinningBeforeALockedLevelSpendsACoinElseTheUnlockPanelOffersVideoAndCampaign()
	{
		GameSession.Start();
		CompleteChapterOne(5);
		// With one unlock available, winning level 6 moves straight into the locked level 19 and
		// spends the unlock, recording 01-19 as unlocked.
		G.global.canUnL = 1;
		GameSession.StartLevel(1, 6);
		WinAndTap();
		Assert.Equal(19, G.currentLevelId);
		Assert.Equal(0, G.global.canUnL);
		Assert.Contains("01-19", G.global.unLId);

		WinAndTap();
		// Winning level 19 with no unlocks left keeps the player on it and shows the in-game
		// panel.
		GameObject panel = G.ToolCanvas.UnlockLevelPanelInGame;
		Assert.True(panel.activeSelf);
		Assert.Equal(19, G.currentLevelId);
		Assert.Equal(GameController.FirstLetterToUpper(L.unlockLevel), G.ToolCanvas.UnlockLevelInGameText.text);
		GameSession.Do("click UnlockLevelInGameCampaignButton");
		Assert.Contains(L.unlockCampaignCancelled, ToastText);
		// Without a paid answer from the billing switch, the campaign purchase is cancelled and
		// the flag stays false.
		Assert.False(G.global.LUnB);
		Assert.True(panel.activeSelf);
		GameSession.Do("click UnlockLevelInGameVideoButton", "frames 2");
		Assert.False(panel.activeSelf);
		// After the video, level id 4 is being played and the count reads 1; both the count and
		// 01-04 survive the restart.
		Assert.Equal(4, G.currentLevelId);
		Assert.Equal(ScreenType.PlayScreen, G.currentScreen);
		Assert.Equal(1, G.global.canUnL);

		GameSession.Restart();
		Assert.Equal(1, G.global.canUnL);
		Assert.Contains("01-04", G.global.unLId);
	}

	[Fact]
	public void BoughtCampaignSetsItsFlagSavesAndLoadsTheNextLevel()
	{
		GameSession.Start();
		CompleteChapterOne(6);
		G.global.unLId.Add("01-19");
		GameSession.StartLevel(1, 7);
		WinAndTap();
		Assert.True(G.ToolCanvas.UnlockLevelPanelInGame.activeSelf);
		// The billing test switch makes the purchase answer as paid.
		UnityEngine.Purchasing.BillingTestSwitch.AnswerPaid = true;
		GameSession.Do("click UnlockLevelInGameCampaignButton", "frames 2");
		Assert.True(G.global.LUnB);
		Assert.False(G.ToolCanvas.UnlockLevelPanelInGame.activeSelf);
		Assert.Equal(4, G.currentLevelId);
		// The campaign leaves the unlock count at 0.
		Assert.Equal(0, G.global.canUnL);

		GameSession.Restart();
		Assert.True(G.global.LUnB);
	}

	[Fact]
	public void AfterLeavingTheInGameUnlockPanelByMenuALockedRowOpensItsOwnUnlockPanel()
	{
		GameSession.Start();
		CompleteChapterOne(5);
		GameSession.StartLevel(1, 6);
		WinAndTap();
		Assert.True(G.ToolCanvas.UnlockLevelPanelInGame.activeSelf);
		GameSession.Do("click UnlockLevelInGameMenuButton");
		Assert.Equal(ScreenType.MainMenuScreen, G.currentScreen);
		// Opens the level list; the button named 7 is the locked seventh level.
		GameSession.Do("click PlayButton", "click Level pack 1", "click 7", "frames 1");
		var panel = Object.FindObjectOfType<UnlockLevelPanelScript>();
		Assert.Equal(ScreenType.LevelsScreen, G.currentScreen);
		Assert.Equal(GameController.FirstLetterToUpper(L.unlockLevel), panel.titleText.text);
		GameSession.Do("click UnlockCampaignButton");
		Assert.Contains(L.unlockCampaignCancelled, ToastText);
		Assert.False(G.global.LUnB);
		GameSession.Do("click UnlockCancelButton", "frames 1");
		Assert.Null(Object.FindObjectOfType<UnlockLevelPanelScript>());

		GameSession.Do("click 7", "click UnlockWatchVideoButton", "frames 1");
		Assert.Null(Object.FindObjectOfType<UnlockLevelPanelScript>());
		Assert.Equal(ScreenType.LevelsScreen, G.currentScreen);
		// After the video the list stays on screen and the count reads 2; opening level 7 next
		// spends one unlock.
		Assert.Equal(2, G.global.canUnL);
		GameSession.Do("click 7");
		Assert.Equal(ScreenType.PlayScreen, G.currentScreen);
		Assert.Equal(19, G.currentLevelId);
		Assert.Equal(1, G.global.canUnL);
		Assert.Contains("01-19", G.global.unLId);
	}
}
