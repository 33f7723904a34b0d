/*
 * Each main-menu button goes through OpenMenuScreen, which hides the menu buttons, sets
 * GameController's currentScreen, turns the corner button into a back button, and blurs and moves
 * the camera. BackButtonTouched then switches on currentScreen to close what that screen opened
 * and return to the main menu. Level pack rows lead to ShowLevels, and level rows to LevelChosen,
 * which spends an unlock coin if needed before loading. Pausing sets Time.timeScale to 0, and the
 * in-game unlock panel waits on reward and purchase events before loading the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The screen UI: main menu, level packs and levels lists, pause and in-game unlock panels, and the
/// menu panels made from their prefabs. It keeps GameController's screen, blur, camera and
/// analytics screen names in step.
/// </summary>
public class ToolCanvasScript : MonoBehaviour
{
	/// <summary>
	/// In PauseButton mode the button goes to the corner chosen in settings; in BackButton mode it
	/// always sits top-left.
	/// </summary>
	public enum BackButtonMode
	{
		PauseButton,
		BackButton
	}

	[Header("Main menu")]
	public Button PlayButton;
	public Button SettingsButton;
	public Button AboutButton;
	public Button WorkshopButton;
	public Button GifRecordButton;
	public Button HardcoreButton;
	public Button BackButton;

	[Header("Level lists")]
	public GameObject LevelPacksPanel;
	public Transform LevelPacksContent;
	public GameObject prefabLevelPackListItem;
	public LevelsPanelScript levelsPanelScript;
	public GameObject prefabLevelListItem;
	public Text chooseLevelText;

	[Header("Pause panel")]
	public GameObject PausePanel;
	public Button ResumeButton;
	public Button RestartButton;
	public Button MenuButton;

	[Header("Unlock next level panel")]
	public GameObject UnlockLevelPanelInGame;
	public Text UnlockLevelInGameText;
	public Button UnlockLevelInGameVideoButton;
	public Button UnlockLevelInGameCampaignButton;
	public Button UnlockLevelInGameMenuButton;

	[Header("Panel prefabs")]
	public GameObject prefabSettingsPanel;
	public GameObject prefabAboutPanel;
	public GameObject prefabWorkshopPanel;
	public GameObject prefabGifRecordPanel;
	public GameObject prefabHardcoreModeDescriptionPanel;
	public GameObject prefabRateGamePanel;
	public GameObject prefabToolFailedLoadSettings;
	public GameObject prefabTutorialTouchPanel;

	[HideInInspector]
	public GameObject failedLoadSettingsPanel;
	[HideInInspector]
	public GameObject TutorialTouchPanel;
	[HideInInspector]
	public GameObject TutorialTouchPanel2;
	[HideInInspector]
	public SettingsPanelScript settingsPanelScript;

	BackButtonMode backButtonMode;
	GameObject aboutPanel;
	WorkshopPanelScript workshopPanelScript;
	GifRecordPanelScript gifRecordPanelScript;
	/// <summary>
	/// Kept so that setStrings can rebuild the same level list after a language change.
	/// </summary>
	int shownLevelPackId;
	/// <summary>
	/// Rows of the shown pack keyed by level id, refilled by each ShowLevels; LevelChosen looks up
	/// the tapped row here to open its unlock panel.
	/// </summary>
	Dictionary<int, LevelListItemScript> levelRows = new Dictionary<int, LevelListItemScript>();

	GameController gc { get { return GameController.instance; } }

	/// <summary>
	/// Hardcore mode opens once the last level of the last chapter is completed on normal.
	/// </summary>
	public static bool IsHardcoreModeAvailable()
	{
		return GameController.instance.checkLastLevelInLastChapterCompleted(false);
	}

	public void setMainMenuScreen(bool active)
	{
		PlayButton.gameObject.SetActive(active);
		SettingsButton.gameObject.SetActive(active);
		AboutButton.gameObject.SetActive(active);
		WorkshopButton.gameObject.SetActive(active);
		GifRecordButton.gameObject.SetActive(active);
		// The hardcore button appears only on the main menu and only once hardcore mode is
		// available.
		HardcoreButton.gameObject.SetActive(active && IsHardcoreModeAvailable());
		if(active)
		{
			gc.currentScreen = ScreenType.MainMenuScreen;
			// Hidden on the main menu; every other screen shows it again through
			// SetBackButtonMode.
			BackButton.gameObject.SetActive(false);
			// Refreshes the texts, including the hardcore button's on/off label.
			setStrings();
			// The description of the hardcore button is shown once, when the button first appears.
			if(HardcoreButton.gameObject.activeSelf && !gc.global.hardcoreDescriptionShowed)
				OpenPanel(prefabHardcoreModeDescriptionPanel);
		}
	}

	public void SetBackButtonMode(BackButtonMode mode)
	{
		backButtonMode = mode;
		BackButton.gameObject.SetActive(true);
		RectTransform rt = BackButton.GetComponent<RectTransform>();
		// Starts at top-left (0,1), which BackButton mode keeps; in pause mode, TopRight, for
		// example, gives (1,1).
		Vector2 corner = new Vector2(0f, 1f);
		if(mode == BackButtonMode.PauseButton)
		{
			switch(gc.global.pausePosition)
			{
			case ButtonPosition.BottomLeft: corner = new Vector2(0f, 0f); break;
			case ButtonPosition.BottomRight: corner = new Vector2(1f, 0f); break;
			case ButtonPosition.TopLeft: corner = new Vector2(0f, 1f); break;
			case ButtonPosition.TopRight: corner = new Vector2(1f, 1f); break;
			}
		}
		// Setting anchors and pivot to the same corner with a zero offset puts the button flush in
		// that corner at any screen size.
		rt.anchorMin = corner;
		rt.anchorMax = corner;
		rt.pivot = corner;
		rt.anchoredPosition = Vector2.zero;
	}

	GameObject OpenPanel(GameObject prefab)
	{
		GameObject panel = Instantiate(prefab);
		// Passing false keeps the prefab's local layout under this canvas; callers keep the
		// returned panel when they must close it later.
		panel.transform.SetParent(transform, false);
		return panel;
	}

	void OpenMenuScreen(ScreenType screen, string gaScreen, GameObject cameraPosition, float cameraSize)
	{
		MusicManager.instance.audioClick.Play();
		if(gc.lcTitleMeshScript.gameObject.activeSelf)
			gc.lcTitleMeshScript.Hide();
		// The menu buttons are hidden before currentScreen is set, because
		// setMainMenuScreen(false) leaves currentScreen unchanged.
		setMainMenuScreen(false);
		gc.currentScreen = screen;
		SetBackButtonMode(BackButtonMode.BackButton);
		gc.setBlur(true);
		gc.setCameraMovingToObject(cameraPosition, cameraSize, gc.cameraMenuSpeed);
		// A null name skips the analytics screen log, as the GIF recorder screen does.
		if(gaScreen != null)
			gc.gaLogScreen(gaScreen);
	}

	public void PlayButtonTouched()
	{
		OpenMenuScreen(ScreenType.LevelPacksScreen, GameController.gaScreenLevelPacksMenu, gc.camLevelSelectPosition, gc.cameraMenuSize);
		ShowLevelPacks();
	}

	public void SettingsButtonTouched()
	{
		OpenMenuScreen(ScreenType.SettingsScreen, GameController.gaScreenSettingsMenu, gc.camSettingsPosition, gc.cameraMenuSize);
		settingsPanelScript = OpenPanel(prefabSettingsPanel).GetComponent<SettingsPanelScript>();
	}

	public void AboutButtonTouched()
	{
		OpenMenuScreen(ScreenType.AboutScreen, GameController.gaScreenAboutMenu, gc.camSettingsPosition, gc.cameraMenuSize);
		aboutPanel = OpenPanel(prefabAboutPanel);
	}

	public void WorkshopButtonTouched()
	{
		OpenMenuScreen(ScreenType.WorkshopScreen, GameController.gaScreenWorkshopMenu, gc.camWorkshopPosition, gc.cameraWorkshopSize);
		// The workshop undoes the blur that OpenMenuScreen set.
		gc.setBlur(false);
		workshopPanelScript = OpenPanel(prefabWorkshopPanel).GetComponent<WorkshopPanelScript>();
		gc.SetRocketForWorkshopScreen();
	}

	public void GifRecordButtonTouched()
	{
		OpenMenuScreen(ScreenType.GifRecorderScreen, null, gc.camSettingsPosition, gc.cameraMenuSize);
		gifRecordPanelScript = OpenPanel(prefabGifRecordPanel).GetComponent<GifRecordPanelScript>();
		// The GIF panel gets the recorder component from GameController's object and the game
		// camera.
		gifRecordPanelScript.gifRecordScript = gc.GetComponent<GifRecordScript>();
		gifRecordPanelScript.cam = gc.cam;
	}

	public void HardcoreButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		// Toggled and saved at once; setStrings then updates the button's ON/OFF label.
		gc.global.hardcore = !gc.global.hardcore;
		Global.Save(gc.global, true, true);
		setStrings();
	}

	void ShowLevelPacks()
	{
		levelsPanelScript.gameObject.SetActive(false);
		LevelPacksPanel.SetActive(true);
		// Old rows are destroyed before the rows are rebuilt for the current packs and completion
		// counts.
		foreach(Transform child in LevelPacksContent)
			Destroy(child.gameObject);
		for(int i = 0; i < gc.levelPacksList.Count; i++)
		{
			LevelPack levelPack = gc.levelPacksList[i];
			GameObject row = Instantiate(prefabLevelPackListItem);
			row.transform.SetParent(LevelPacksContent, false);
			LevelPackListItemScript item = row.GetComponent<LevelPackListItemScript>();
			// The completed count is looked up by list index i, while the row and its callback
			// carry the pack id.
			item.set(levelPack.id, levelPack.name, gc.getNumberOfCompletedLevelsInLevelPack(i), levelPack.levelsList.Count);
			item.m_callbackSingleClick = LevelPackChosen;
		}
	}

	void LevelPackChosen(int levelPackId)
	{
		MusicManager.instance.audioClick.Play();
		gc.currentScreen = ScreenType.LevelsScreen;
		gc.gaLogScreen(GameController.gaScreenLevelsMenu);
		ShowLevels(levelPackId);
	}

	/// <summary>
	/// A level is available when it is the first one, or when the level before it in play order,
	/// across chapters, is completed.
	/// </summary>
	bool IsLevelAvailable(int levelPackIndex, int levelIndex)
	{
		// For example, index 2 of pack 1 needs index 1 of pack 1 completed, index 0 of pack 1
		// needs the last level of pack 0, and index 0 of pack 0 is always open.
		if(levelIndex > 0)
			return gc.checkIfLevelInLevelPackIsCompleted(levelPackIndex, levelIndex - 1);
		if(levelPackIndex > 0)
			return gc.checkIfLastLevelInLevelPackIsCompleted(levelPackIndex - 1);
		return true;
	}

	void ShowLevels(int levelPackId)
	{
		shownLevelPackId = levelPackId;
		LevelPacksPanel.SetActive(false);
		levelsPanelScript.gameObject.SetActive(true);
		Transform grid = levelsPanelScript.gridWithItems.transform;
		foreach(Transform child in grid)
			Destroy(child.gameObject);
		levelRows.Clear();
		// ShowLevels receives a pack id, which is turned into a list index for the list and the
		// completion checks.
		int levelPackIndex = gc.getLevelPackIndex(levelPackId);
		LevelPack levelPack = gc.levelPacksList[levelPackIndex];
		for(int i = 0; i < levelPack.levelsList.Count; i++)
		{
			Level level = levelPack.levelsList[i];
			GameObject row = Instantiate(prefabLevelListItem);
			row.transform.SetParent(grid, false);
			LevelListItemScript item = row.GetComponent<LevelListItemScript>();
			item.maskRT = levelsPanelScript.maskRT;
			item.canvas = GetComponent<Canvas>();
			// i + 1 is the level's 1-based number on its row.
			item.set(level.id, levelPack.id, level.difficulty, gc.getBestLevelTime(levelPack.id, level.id), level.creatorName, level.levelName, IsLevelAvailable(levelPackIndex, i), i + 1);
			item.m_callbackSingleClick = LevelChosen;
			levelRows[level.id] = item;
		}
	}

	/// <summary>
	/// A level not yet unlocked takes an unlock coin, as the next-level rule does; without a coin its
	/// row opens the unlock panel.
	/// </summary>
	void LevelChosen(int levelPackId, int levelId)
	{
		// Unlocked levels are tracked by resource name in unLId, and when LUnB is set the whole
		// check is skipped.
		string levelName = gc.getResourceLabyrinthLevelName(levelPackId, levelId);
		if(!gc.global.LUnB && !gc.global.unLId.Contains(levelName))
		{
			// For example, with canUnL at 1 the coin is spent, the name is added and saved, and
			// the level loads; the next locked level, with canUnL at 0, opens its row's unlock
			// panel and nothing loads.
			if(gc.global.canUnL <= 0)
			{
				levelRows[levelId].SetUnlockLevelPanel(true);
				return;
			}
			gc.global.canUnL--;
			gc.global.unLId.Add(levelName);
			Global.Save(gc.global, true, true);
		}

		levelsPanelScript.gameObject.SetActive(false);
		gc.setBlur(false);
		// Only pack ids 1 to 4 change the background; any other id keeps the current one.
		if(levelPackId == 1)
			gc.SetBackground(GameController.Background.Earth);
		else if(levelPackId == 2)
			gc.SetBackground(GameController.Background.Mars);
		else if(levelPackId == 3)
			gc.SetBackground(GameController.Background.ExperimentalLightBackground);
		else if(levelPackId == 4)
			gc.SetBackground(GameController.Background.FourthChapter);
		// On a failed load the levels panel is already hidden and the blur off; only the toast is
		// shown.
		if(!gc.LoadLevel(levelPackId, levelId, true, false))
			Toast.Show(L.couldntLoadLevel);
	}

	public void BackButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		// Each case undoes what entering that screen did; on the main menu only the click sound
		// plays.
		switch(gc.currentScreen)
		{
		case ScreenType.PlayScreen:
			PausePanel.SetActive(true);
			setPauseMenuStrings();
			gc.currentScreen = ScreenType.PlayPausedScreen;
			// Time scale 0 freezes play while the pause panel is up.
			setLoadedLevelAndRocketActive(false);
			gc.Timer.PauseTimer();
			gc.setBlur(true);
			gc.gaLogScreen(GameController.gaScreenPlayPaused);
			break;
		case ScreenType.PlayPausedScreen:
			// Back on the paused screen resumes exactly as the Resume button does.
			ResumeButtonTouched();
			break;
		case ScreenType.LevelsScreen:
			gc.currentScreen = ScreenType.LevelPacksScreen;
			gc.gaLogScreen(GameController.gaScreenLevelPacksMenu);
			ShowLevelPacks();
			break;
		case ScreenType.LevelPacksScreen:
			LevelPacksPanel.SetActive(false);
			ShowMainMenu();
			break;
		case ScreenType.SettingsScreen:
			// The settings and workshop panels close through their scripts, while the about and
			// GIF panels are destroyed directly; each reference is cleared so that setStrings
			// skips it.
			settingsPanelScript.Close();
			settingsPanelScript = null;
			ShowMainMenu();
			break;
		case ScreenType.AboutScreen:
			Destroy(aboutPanel);
			aboutPanel = null;
			ShowMainMenu();
			break;
		case ScreenType.WorkshopScreen:
			workshopPanelScript.Close();
			workshopPanelScript = null;
			// Rebuilds the rocket with the saved skin after the workshop view.
			gc.RecreateRocket(gc.global.rocketSkin);
			ShowMainMenu();
			break;
		case ScreenType.GifRecorderScreen:
			Destroy(gifRecordPanelScript.gameObject);
			gifRecordPanelScript = null;
			ShowMainMenu();
			break;
		}
	}

	void ShowMainMenu()
	{
		setMainMenuScreen(true);
		gc.setBlur(false);
		// The camera returns to the rocket's engine block at menu size.
		gc.setCameraMovingToObject(gc.rocket.engineBlockGameObject, gc.cameraMenuSize, gc.cameraMenuSpeed);
		gc.gaLogScreen(GameController.gaScreenMainMenu);
	}

	/// <summary>
	/// Play stops and goes on through the time scale, which the 3-2-1 countdown sets too.
	/// </summary>
	public void setLoadedLevelAndRocketActive(bool active)
	{
		// Scaled time, and physics with it, stop at 0, while the UI still takes touches.
		Time.timeScale = active ? 1f : 0f;
	}

	public void ResumeButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		PausePanel.SetActive(false);
		gc.currentScreen = ScreenType.PlayScreen;
		gc.setBlur(false);
		gc.gaLogScreen(GameController.gaScreenPlay);
		// The time scale stays at 0 here; the countdown restarts play.
		gc.Start321Timer(true);
	}

	public void RestartButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		PausePanel.SetActive(false);
		// Restart restores time at once and skips the countdown that resume uses.
		setLoadedLevelAndRocketActive(true);
		gc.setBlur(false);
		gc.LoadLevel(gc.currentLevelPackId, gc.currentLevelId, false, true);
	}

	public void MenuButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		PausePanel.SetActive(false);
		UnlockLevelPanelInGame.SetActive(false);
		// Unsubscribes so that a later reward or purchase does not load the next level over the
		// menu.
		gc.gma.OnRewardLevelPointReceived -= LoadNextLevelAfterUnlock;
		gc.purchaser.OnUnlockCampaignBought -= LoadNextLevelAfterUnlock;
		// Time is restored before the menu level loads, so the menu scene is not frozen.
		setLoadedLevelAndRocketActive(true);
		gc.Timer.StopTimer();
		gc.CloseTutorial();
		gc.currentScreen = ScreenType.MainMenuScreen;
		gc.Timer.PauseTimer(); // off the play screen the recording waits, as after the pause panel
		gc.LoadLevel(gc.GetLevelMenuPrefab());
		gc.SetCameraSize();
		MusicManager.instance.setMusic(MusicManager.Music.Intro);
		ShowMainMenu();
	}

	public void ActivateUnlockLevelPanelInGame()
	{
		UnlockLevelPanelInGame.SetActive(true);
		setStrings();
		gc.gaLogScreen(GameController.gaScreenUnlockNextLevel);
		// Removing before adding keeps a single subscription when the panel opens more than once;
		// removing a handler that is not subscribed does nothing.
		gc.gma.OnRewardLevelPointReceived -= LoadNextLevelAfterUnlock;
		gc.gma.OnRewardLevelPointReceived += LoadNextLevelAfterUnlock;
		gc.purchaser.OnUnlockCampaignBought -= LoadNextLevelAfterUnlock;
		gc.purchaser.OnUnlockCampaignBought += LoadNextLevelAfterUnlock;
	}

	void LoadNextLevelAfterUnlock()
	{
		// The handler removes itself from both events, so it runs once, whichever event fires
		// first.
		gc.gma.OnRewardLevelPointReceived -= LoadNextLevelAfterUnlock;
		gc.purchaser.OnUnlockCampaignBought -= LoadNextLevelAfterUnlock;
		UnlockLevelPanelInGame.SetActive(false);
		gc.LoadNextLevel(gc.currentLevelPackId, gc.currentLevelId);
	}

	public void UnlockLevelInGameVideoButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		// The next level loads only when OnRewardLevelPointReceived fires, not here.
		gc.ShowRewardVideo(GMA.AdRewardType.Level);
	}

	public void UnlockLevelInGameCampaignButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		gc.BUnC();
	}

	public void ActivateRateGamePanel()
	{
		OpenPanel(prefabRateGamePanel);
		gc.gaLogScreen(GameController.gaScreenRateGame);
	}

	public void setPauseMenuStrings()
	{
		// Passing true finds the Text even while the pause panel is inactive.
		ResumeButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.resume);
		RestartButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.restart);
		MenuButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.menu);
	}

	/// <summary>
	/// Refreshes every text of the screen UI and of its open panels after the language changes.
	/// </summary>
	public void setStrings()
	{
		setPauseMenuStrings();
		// The label is the capitalised mode name, " - ", then the upper-cased on or off word.
		HardcoreButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.hardcoreMode) + " - " + (gc.global.hardcore ? L.on : L.off).ToUpper();
		chooseLevelText.text = GameController.FirstLetterToUpper(L.chooseLevel);
		UnlockLevelInGameText.text = GameController.FirstLetterToUpper(L.unlockLevel);
		UnlockLevelInGameVideoButton.GetComponentInChildren<Text>(true).text = L.watchVideo;
		UnlockLevelInGameCampaignButton.GetComponentInChildren<Text>(true).text = L.unlockCampaign;
		UnlockLevelInGameMenuButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.menu);
		if(aboutPanel != null)
			aboutPanel.GetComponentInChildren<AboutPanelScript>().setStrings();
		if(workshopPanelScript != null)
			workshopPanelScript.setStrings();
		if(gifRecordPanelScript != null)
			gifRecordPanelScript.SetStrings();
		if(failedLoadSettingsPanel != null)
			failedLoadSettingsPanel.GetComponent<FailedLoadSettingsPanelScript>().setStrings();
		// The lists are rebuilt rather than patched, so every row takes the new strings.
		if(gc.currentScreen == ScreenType.LevelPacksScreen)
			ShowLevelPacks();
		if(gc.currentScreen == ScreenType.LevelsScreen)
			ShowLevels(shownLevelPackId);
	}
}
