/*
 * Drives a settings screen: Start fills its labels, buttons and dropdowns from the localized
 * strings in L and from the persisted settings object GameController.instance.global. Each touch
 * or dropdown handler then writes one setting back, refreshes its own control and usually plays a
 * click. Most handlers save the settings only while GameController.instance.globalLoaded is true.
 * Close always saves, after first copying the live antialiasing level in. Dropdown indexes map to
 * setting values through paired Set…Dropdown and …ValueChangedHandler methods, so the two
 * orderings must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class SettingsPanelScript : MonoBehaviour
{
	public Text SettingsText;
	public Text LanguageText;
	public Button LanguageRuButton;
	public Button LanguageEnButton;
	public Button LanguageDeButton;
	public Button LanguageJapaneseButton;

	public Button ShowFPSButton;

	public Text ShowCompassText;
	public Dropdown CompassDropdown;

	public Text SoundText;
	public Button SoundButton;
	public Text MusicText;
	public Button MusicButton;
	public Button RestorePurchases;
	public Text RestorePurchasesText;

	public Slider musicVolumeSlider;
	public Slider soundsVolumeSlider;

	public Button DebugButton;

	public Text ControlsText;
	public Button ControlsButton;
	public Text ControlsButtonText;
	public Button ControlsHintButton;

	public Text AntialiasingText;
	public Dropdown AntialiasingDropdown;
	public Text TimerText;
	public Dropdown TimerDropdown;
	public Text OrientationText;
	public Dropdown OrientationDropdown;

	public Text PausePositionText;
	public Button PausePositionButton;
	public Dropdown PausePositionDropdown;

	public Text ResolutionText;
	public Dropdown ResolutionDropdown;

	[Header("Google Play Games")]
	public Button GPGSignInButton;
	public Text GPGSignInDescription;
	public Button GPGAchievementsButton;
	public Button GPGLoadCloudSaveButton;
	public Button GPGCloudAutoSaveButton;
	public Button GPGCloudAutoSaveHintButton;
	public Button GPGCloudHardSaveButton;
	public Button GPGCloudHardSaveHintButton;

	[Header("ScrollSnapStuff")]
	public GameObject[] removeForNonAndroidObj;
	public GameObject ScrollSnapContent;
	public GameObject AboutPanelPrefab;
	/// <summary>
	/// Found in Awake on the instantiated about panel; setStrings forwards language refreshes to it
	/// and skips the call when it is null.
	/// </summary>
	private AboutPanelScript aboutPanelScript;
	public Text PaginationSettingsTitle;
	public Text PaginationLanguageTitle;
	public Text PaginationGooglePlayGamesTitle;
	public Text PaginationCreditsTitle;

	private void Awake()
	{
		// Awake runs before Start, so the about panel already exists when Start's first setStrings
		// call relays strings to it.
		var aboutPanel = Instantiate(AboutPanelPrefab);
		// Passing false for worldPositionStays keeps the prefab's local layout under the scroll
		// content rather than preserving its world position.
		aboutPanel.transform.SetParent(ScrollSnapContent.transform, false);
		aboutPanelScript = aboutPanel.GetComponentInChildren<AboutPanelScript>();
		StartCoroutine(InitScrollSnap(0.1f));
	}

	/// <summary>
	/// Runs after Awake has parented the about panel, so that child is in place when each
	/// HorizontalScrollSnap's AwakeMethod and then StartMethod run.
	/// </summary>
	private IEnumerator InitScrollSnap(float delay)
	{
		// A real-time wait is not scaled by Time.timeScale, so it still finishes if the game runs
		// with time scale 0.
		yield return new WaitForSecondsRealtime(delay);
		var scrollers = GetComponentsInChildren<HorizontalScrollSnap>();
		foreach (var scroller in scrollers)
		{
			scroller.AwakeMethod();
			scroller.StartMethod();
		}
	}

	void Start()
	{
		setStrings();
		setVolumeSliders();


	}

	/// <summary>
	/// Copies the stored 0..1 volume levels into the two sliders.
	/// </summary>
	public void setVolumeSliders()
	{
		musicVolumeSlider.value = GameController.instance.global.musicVol;
		soundsVolumeSlider.value = GameController.instance.global.soundVol;
	}

	/// <summary>
	/// Called on Start and again by SetLanguage; each Set… helper both selects the control's
	/// current value and rewrites its localized texts, so one call refreshes the whole screen.
	/// </summary>
	public void setStrings()
	{
		SettingsText.text = L.settings;//Settings
		LanguageText.text = L.language;//Language
		SetShowFPSButton();
		
		ShowCompassText.text = L.compass;//Show compass
		SetCompassDropdown();
		
		SoundText.text = L.sound;//Sound
		MusicText.text = L.music;//Music
		SetSoundAndMusicButtons();
		RestorePurchasesText.text = L.restorePurchases;
		SetDebugButton();

		// Controls
		ControlsText.text = GameController.FirstLetterToUpper(L.controls);
		SetControlsButton();
		SetAntialiasingDropdown();
		AntialiasingText.text = GameController.FirstLetterToUpper(L.antialiasing);
		SetTimerDropdown();
		TimerText.text = GameController.FirstLetterToUpper(L.timer);
		SetOrientationDropdown();
		OrientationText.text = GameController.FirstLetterToUpper(L.orientation);
		PausePositionText.text = GameController.FirstLetterToUpper(L.pause);
		SetPausePositionDropdown();
		SetResolutionDropdown();
		ResolutionText.text = GameController.FirstLetterToUpper(L.resolution);
		SetGooglePlayGamesScreen();

		SetPaginationStrings();

		if (aboutPanelScript != null)
		{
			aboutPanelScript.setStrings();
		}
	}

	private void SetPaginationStrings()
	{

		PaginationSettingsTitle.text = L.settings;
		PaginationLanguageTitle.text = L.language;
		// This title may be left unassigned in the scene, so it is written only when present; the
		// other three titles are required.
		if (PaginationGooglePlayGamesTitle != null)
		{
			// A fixed name, not taken from L, so it reads the same in every language.
			PaginationGooglePlayGamesTitle.text = "Google Play";
		}

		PaginationCreditsTitle.text = L.Credits;
	}

	/// <summary>
	/// Each language button passes one fixed Language value to SetLanguage.
	/// </summary>
	public void LanguageRuButtonTouched() { SetLanguage(Language.RU); }
	public void LanguageEnButtonTouched() { SetLanguage(Language.EN); }
	public void LanguageDeButtonTouched() { SetLanguage(Language.DE); }
	public void LanguageJapaneseButtonTouched() { SetLanguage(Language.JA); }

	/// <summary>
	/// Level names come from L, so the levels are rebuilt before every open text is refreshed.
	/// </summary>
	void SetLanguage(Language language)
	{
		MusicManager.instance.audioClick.Play();
		// If L.init fails, the stored language and every visible text stay as they were, and a
		// toast reports it.
		if (!L.init(language))
		{
			Toast.Show("Couldnt load localization");
			return;
		}
		// The choice is recorded only after the strings loaded, so a failed load never persists an
		// unusable language.
		GameController.instance.global.language = language;
		GameController.instance.SetLevels();
		setStrings();
		// The tool canvas holds its own texts and is refreshed separately from this panel.
		GameController.instance.ToolCanvas.setStrings();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	public void SetGooglePlayGamesScreen()
	{
		// The sign-in button label and the description follow GPG.isSigned: signed out shows "sign
		// in" plus the description, signed in shows "sign out" without it.
		GPGSignInButton.GetComponentInChildren<Text>().text = GPG.isSigned() ? L.SignOut : L.SignIn;
		GPGSignInDescription.gameObject.SetActive(!GPG.isSigned());
		GPGSignInDescription.text = L.RequiredForAchievementsAndCloudSaves;
		// The label is built as the auto-save caption, " - ", and the upper-cased on/off word,
		// e.g. caption + " - " + L.on.ToUpper() when cloudAutosave is true.
		GPGCloudAutoSaveButton.GetComponentInChildren<Text>(true).text = L.CloudAutoSave + " - " + (GameController.instance.global.cloudAutosave ? L.on.ToUpper() : L.off.ToUpper());
		// The achievement, cloud-load, auto-save and overwrite buttons and their hints appear only
		// while signed in.
		GPGCloudAutoSaveHintButton.gameObject.SetActive(GPG.isSigned());
		GPGCloudAutoSaveButton.gameObject.SetActive(GPG.isSigned());
		GPGAchievementsButton.gameObject.SetActive(GPG.isSigned());
		GPGAchievementsButton.GetComponentInChildren<Text>(true).text = L.Achievements;
		GPGCloudHardSaveButton.gameObject.SetActive(GPG.isSigned());
		GPGCloudHardSaveButton.GetComponentInChildren<Text>(true).text = L.OverwriteCloudSave;
		GPGCloudHardSaveHintButton.gameObject.SetActive(GPG.isSigned());
		GPGLoadCloudSaveButton.gameObject.SetActive(GPG.isSigned());
		GPGLoadCloudSaveButton.GetComponentInChildren<Text>(true).text = L.LoadCloudSave;
	}

	/// <summary>
	/// Signs in when signed out and out when signed in.
	/// </summary>
	public void GPGSignInButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GPG.SignIn();
		// Rebuilt straight after the call, so the buttons follow whatever GPG.isSigned reports at
		// that moment.
		SetGooglePlayGamesScreen();
	}

	public void GPGAchievementsButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GPG.ShowAchievements();
	}

	public void GPGLoadCloudSaveButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GPG.CloudSavesShowSelectUI();
	}

	public void GPGCloudAutoSaveButtonTouched()
	{
		// The flag is flipped first, so the refreshed label already shows the new ON/OFF state.
		GameController.instance.global.cloudAutosave = !GameController.instance.global.cloudAutosave;
		SetGooglePlayGamesScreen();
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	public void GPGCloudAutoSaveHintButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		Toast.Show(L.CloudAutoSaveHint);
	}

	public void GPGCloudHardSaveButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		// Sends the current settings object to the cloud; this button is visible only while signed
		// in (see SetGooglePlayGamesScreen).
		GPG.SaveGlobalToCloud(GameController.instance.global, true);
	}

	public void GPGCloudHardSaveHintButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		Toast.Show(L.OverwriteCloudSaveHint);
	}

	public void RestorePurchasesButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GameController.instance.purchaser.RestorePurchases();
	}

	/// <summary>
	/// Index order is 0 BottomLeft, 1 BottomRight, 2 TopLeft, 3 TopRight, matching
	/// PauseButtonDropdownValueChangedHandler; any other stored value shows index 0.
	/// </summary>
	public void SetPausePositionDropdown()
	{
		if (GameController.instance.global.pausePosition == ButtonPosition.TopRight)
		{
			PausePositionDropdown.value = 3;
		}
		else if (GameController.instance.global.pausePosition == ButtonPosition.TopLeft)
		{
			PausePositionDropdown.value = 2;
		}
		else if (GameController.instance.global.pausePosition == ButtonPosition.BottomRight)
		{
			PausePositionDropdown.value = 1;
		}
		else if (GameController.instance.global.pausePosition == ButtonPosition.BottomLeft)
		{
			PausePositionDropdown.value = 0;
		}
		else
		{
			PausePositionDropdown.value = 0;
		}

		// The dropdown's first child is used as its caption Text and is written from the chosen
		// index; the four options are then relabelled, so the dropdown needs at least four
		// options.
		PausePositionDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterToUpper(GetPauseButtonString(PausePositionDropdown.value));
		PausePositionDropdown.options[0].text = GameController.FirstLetterToUpper(GetPauseButtonString(0));
		PausePositionDropdown.options[1].text = GameController.FirstLetterToUpper(GetPauseButtonString(1));
		PausePositionDropdown.options[2].text = GameController.FirstLetterToUpper(GetPauseButtonString(2));
		PausePositionDropdown.options[3].text = GameController.FirstLetterToUpper(GetPauseButtonString(3));
	}

	/// <summary>
	/// Builds a two-word position label such as "Bottom Left" from L; indexes outside 0..3 throw.
	/// </summary>
	string GetPauseButtonString(int value)
	{
		switch (value)
		{
			case 0:
				return GameController.FirstLetterToUpper(L.bottom) + " " + GameController.FirstLetterToUpper(L.left);
			case 1:
				return GameController.FirstLetterToUpper(L.bottom) + " " + GameController.FirstLetterToUpper(L.right);
			case 2:
				return GameController.FirstLetterToUpper(L.top) + " " + GameController.FirstLetterToUpper(L.left);
			case 3:
				return GameController.FirstLetterToUpper(L.top) + " " + GameController.FirstLetterToUpper(L.right);
			default:
				throw new NotImplementedException("value = " + value);
		}
	}

	/// <summary>
	/// Moves the pause button to the next position, in the dropdown's order.
	/// </summary>
	public void PausePositionButtonTouched()
	{
		// Steps the enum's numeric value and wraps with % 4, e.g. 3 becomes 0; this relies on the
		// positions being numbered 0 to 3.
		GameController.instance.global.pausePosition = (ButtonPosition)(((int)GameController.instance.global.pausePosition + 1) % 4);
		SetPausePositionDropdown();
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	public void PauseButtonDropdownValueChangedHandler(Dropdown target)
	{
		// Index to position mapping mirrors SetPausePositionDropdown; each case saves only if the
		// settings were loaded.
		switch (target.value)
		{
			case 0:
				GameController.instance.global.pausePosition = ButtonPosition.BottomLeft;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			case 1:
				GameController.instance.global.pausePosition = ButtonPosition.BottomRight;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			case 2:
				GameController.instance.global.pausePosition = ButtonPosition.TopLeft;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			case 3:
				GameController.instance.global.pausePosition = ButtonPosition.TopRight;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			default:
				throw new NotImplementedException("value = " + target.value);
		}
	}

	public void ControlsHintButtonTouched()
	{
		MusicManager.instance.audioClick.Play();

		// The hint text follows the current mapping: in normal mode each screen side drives the
		// thrust on its own side, and inverse mode swaps them.
		if (!GameController.instance.global.controlsInverse)
		{
			string msg = L.touchLeftScreenLeftThrust;
			msg += "\n" + L.touchRightScreenRightThrust;

			Toast.Show(msg);
		}
		else
		{
			string msg = L.touchLeftScreenRightThrust;
			msg += "\n" + L.touchRightScreenLeftThrust;

			Toast.Show(msg);
		}
	}

	public void ControlsButtonTouched()
	{
		// The flag is flipped before SetControlsButton, so the label shows the new mode.
		GameController.instance.global.controlsInverse = !GameController.instance.global.controlsInverse;
		SetControlsButton();
		// Logs the new mode as "inverse=True" or "inverse=False", using the bool's string form.
		GameController.instance.gaLogEvent("ChangeControlsTo", "inverse=" + GameController.instance.global.controlsInverse);
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }

	}

	public void SetControlsButton()
	{
		if (!GameController.instance.global.controlsInverse)
		{
			ControlsButtonText.text = L.usualControls.ToUpper();
		}
		else
		{
			ControlsButtonText.text = L.inverse.ToUpper();
		}
	}

	/// <summary>
	/// The label is "Debug" on one line and the upper-cased on/off word on the next.
	/// </summary>
	public void SetDebugButton()
	{
		if (GameController.instance.isDebug)
		{
			DebugButton.transform.GetComponentInChildren<Text>().text = "Debug\n" + L.on.ToUpperInvariant();
		}
		else
		{
			DebugButton.transform.GetComponentInChildren<Text>().text = "Debug\n" + L.off.ToUpper();
		}
	}

	public void DebugButtonTouched()
	{
		// isDebug lives on GameController rather than in the saved settings, and no save follows
		// this toggle.
		GameController.instance.isDebug = !GameController.instance.isDebug;
		// The FPS counter is shared with ShowFPSButtonTouched, so whichever toggle ran last
		// decides its visibility.
		GameController.instance.FPSCounter.SetActive(GameController.instance.isDebug);
		GameController.instance.versionText.gameObject.SetActive(GameController.instance.isDebug);
		MusicManager.instance.audioClick.Play();
		SetDebugButton();
	}

	/// <summary>
	/// Index order is 0 Auto, 1 Portrait, 2 PortraitUpsideDown, 3 LandscapeLeft, 4 LandscapeRight,
	/// matching OrientationDropdownValueChangedHandler; unknown stored values show index 0.
	/// </summary>
	public void SetOrientationDropdown()
	{
		if (GameController.instance.global.screenOrientation == Orientation.Portrait)
		{
			OrientationDropdown.value = 1;
		}
		else if (GameController.instance.global.screenOrientation == Orientation.PortraitUpsideDown)
		{
			OrientationDropdown.value = 2;
		}
		else if (GameController.instance.global.screenOrientation == Orientation.LandscapeLeft)
		{
			OrientationDropdown.value = 3;
		}
		else if (GameController.instance.global.screenOrientation == Orientation.LandscapeRight)
		{
			OrientationDropdown.value = 4;
		}
		else if (GameController.instance.global.screenOrientation == Orientation.Auto)
		{
			OrientationDropdown.value = 0;
		}
		else
		{
			OrientationDropdown.value = 0;
		}

		// The caption (first child) and all five options are written with each word capitalized.
		OrientationDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterOfEachToUpper(GetOrientationString(OrientationDropdown.value));
		OrientationDropdown.options[0].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(0));
		OrientationDropdown.options[1].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(1));
		OrientationDropdown.options[2].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(2));
		OrientationDropdown.options[3].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(3));
		OrientationDropdown.options[4].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(4));
	}

	string GetOrientationString(int value)
	{
		switch (value)
		{
			case 0:
				return L.auto;
			case 1:
				return L.portrait;
			case 2:
				return L.portraitUpsideDown;
			case 3:
				return L.landscapeLeft;
			case 4:
				return L.landscapeRight;
			default:
				throw new NotImplementedException("value = " + value);
		}
	}

	public void OrientationDropdownValueChangedHandler(Dropdown target)
	{
		// Read before any change, so CheckResolutionAfterOrientationChange can tell whether the
		// screen orientation actually moved.
		var oldOrientation = Screen.orientation;
		switch (target.value)
		{
			case 0:
				// Each case applies and saves only when the choice differs from the stored one;
				// reselecting the current entry changes nothing.
				if (GameController.instance.global.screenOrientation != Orientation.Auto)
				{
					GameController.instance.global.screenOrientation = Orientation.Auto;
					Screen.orientation = ScreenOrientation.AutoRotation;
					if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				}
				break;
			case 1:
				if (GameController.instance.global.screenOrientation != Orientation.Portrait)
				{
					GameController.instance.global.screenOrientation = Orientation.Portrait;
					Screen.orientation = ScreenOrientation.Portrait;
					if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				}
				break;
			case 2:
				if (GameController.instance.global.screenOrientation != Orientation.PortraitUpsideDown)
				{
					GameController.instance.global.screenOrientation = Orientation.PortraitUpsideDown;
					Screen.orientation = ScreenOrientation.PortraitUpsideDown;
					if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				}
				break;
			case 3:
				if (GameController.instance.global.screenOrientation != Orientation.LandscapeLeft)
				{
					GameController.instance.global.screenOrientation = Orientation.LandscapeLeft;
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				}
				break;
			case 4:
				if (GameController.instance.global.screenOrientation != Orientation.LandscapeRight)
				{
					GameController.instance.global.screenOrientation = Orientation.LandscapeRight;
					Screen.orientation = ScreenOrientation.LandscapeRight;
					if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				}
				break;
			default:
				throw new NotImplementedException("value = " + target.value);
		}

		// Runs on every selection, but it does nothing unless Screen.orientation now differs from
		// oldOrientation.
		CheckResolutionAfterOrientationChange(oldOrientation);
	}

	/// <summary>
	/// Acts only when GameController.modifiedResolution is set and the orientation changed. If the
	/// screen is portrait yet wider than tall, or landscape yet taller than wide, width and height
	/// are swapped. Example: landscape at 720×1280 becomes 1280×720, keeping the current fullscreen
	/// flag.
	/// </summary>
	public static void CheckResolutionAfterOrientationChange(ScreenOrientation oldOrientation)
	{
		if (GameController.instance.modifiedResolution && oldOrientation != Screen.orientation)
		{
			if (((Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
				 && Screen.width > Screen.height) ||
				((Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
				 && Screen.width < Screen.height))
			{
				Debug.Log("Switch width and height for resolution");
				Screen.SetResolution(Screen.height, Screen.width, Screen.fullScreen);
			}
		}
	}

	/// <summary>
	/// Index order is 0 OnReplays, 1 Always, 2 Never, matching TimerDropdownValueChangedHandler;
	/// unknown stored values show index 0.
	/// </summary>
	public void SetTimerDropdown()
	{
		if (GameController.instance.global.timerMode == TimerMode.Never)
		{
			TimerDropdown.value = 2;
		}
		else if (GameController.instance.global.timerMode == TimerMode.Always)
		{
			TimerDropdown.value = 1;
		}
		else if (GameController.instance.global.timerMode == TimerMode.OnReplays)
		{
			TimerDropdown.value = 0;
		}
		else
		{
			TimerDropdown.value = 0;
		}

		// Caption and the three options are relabelled from L after the index is chosen.
		TimerDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterToUpper(GetTimerString(TimerDropdown.value));
		TimerDropdown.options[0].text = GameController.FirstLetterToUpper(GetTimerString(0));
		TimerDropdown.options[1].text = GameController.FirstLetterToUpper(GetTimerString(1));
		TimerDropdown.options[2].text = GameController.FirstLetterToUpper(GetTimerString(2));
	}

	string GetTimerString(int value)
	{
		switch (value)
		{
			case 0:
				return L.onReplay;
			case 1:
				return L.always;
			case 2:
				return L.never;
			default:
				throw new NotImplementedException("value = " + value);
		}
	}

	public void TimerDropdownValueChangedHandler(Dropdown target)
	{
		switch (target.value)
		{
			case 0:
				GameController.instance.global.timerMode = TimerMode.OnReplays;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			case 1:
				GameController.instance.global.timerMode = TimerMode.Always;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			case 2:
				GameController.instance.global.timerMode = TimerMode.Never;
				if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
				break;
			default:
				throw new NotImplementedException("value = " + target.value);
		}
	}

	/// <summary>
	/// Indexes 1..5 stand for stored values 90, 80, 70, 60 and 50; any other stored value,
	/// including 100, selects index 0. Option texts are left as set on the dropdown.
	/// </summary>
	public void SetResolutionDropdown()
	{
		if (GameController.instance.global.resolution == 90)
		{
			ResolutionDropdown.value = 1;
		}
		else if (GameController.instance.global.resolution == 80)
		{
			ResolutionDropdown.value = 2;
		}
		else if (GameController.instance.global.resolution == 70)
		{
			ResolutionDropdown.value = 3;
		}
		else if (GameController.instance.global.resolution == 60)
		{
			ResolutionDropdown.value = 4;
		}
		else if (GameController.instance.global.resolution == 50)
		{
			ResolutionDropdown.value = 5;
		}
		else
		{
			ResolutionDropdown.value = 0;
		}
	}

	public void ResolutionDropdownValueChangedHandler(Dropdown target)
	{
		// The previous value goes to GameController.SetResolution along with the newly stored one.
		// Nothing is saved here; the value persists with a later save such as Close.
		var oldValue = GameController.instance.global.resolution;
		if (target.value == 1)
		{
			GameController.instance.global.resolution = 90;
		}
		else if (target.value == 2)
		{
			GameController.instance.global.resolution = 80;
		}
		else if (target.value == 3)
		{
			GameController.instance.global.resolution = 70;
		}
		else if (target.value == 4)
		{
			GameController.instance.global.resolution = 60;
		}
		else if (target.value == 5)
		{
			GameController.instance.global.resolution = 50;
		}
		else
		{
			// Index 0, and any index outside 1..5, stores 100.
			GameController.instance.global.resolution = 100;
		}
		GameController.instance.SetResolution(oldValue);
	}

	/// <summary>
	/// Reads the live QualitySettings level rather than the saved settings: 8 samples is index 3, 4
	/// is 2, 2 is 1, and anything else is index 0.
	/// </summary>
	public void SetAntialiasingDropdown()
	{
		if (QualitySettings.antiAliasing == 8)
		{
			AntialiasingDropdown.value = 3;
		}
		else if (QualitySettings.antiAliasing == 4)
		{
			AntialiasingDropdown.value = 2;
		}
		else if (QualitySettings.antiAliasing == 2)
		{
			AntialiasingDropdown.value = 1;
		}
		else
		{
			AntialiasingDropdown.value = 0;
		}

		if (AntialiasingDropdown.value == 0)
		{
			// Only the "off" entry and its caption are localized; the 2x/4x/8x entries keep their
			// authored text.
			AntialiasingDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterToUpper(L.off);
		}
		/*0 - Off
		//1 - 2x
		//2 - 4x
		//3 - 8x*/
		AntialiasingDropdown.options[0].text = GameController.FirstLetterToUpper(L.off);
	}

	public void AntialiasingDropdownValueChangedHandler(Dropdown target)
	{
		var value = 0;
		if (target.value > 0)
		{
			// Index to sample count via 1 << index: 1→2, 2→4, 3→8; index 0 stays 0, and a larger
			// index such as 4 gives 16, which SetAntialiasing rejects.
			value = TwoPowX(target.value);
		}
		SetAntialiasing(value);
	}

	/// <summary>
	/// Accepts only 0, 2, 4 or 8 samples and shows a toast for anything else. The level is not
	/// saved here; Close copies it into the settings.
	/// </summary>
	public static void SetAntialiasing(int value)
	{
		if (value == 0 || value == 2 || value == 4 || value == 8)
		{
			if (value != QualitySettings.antiAliasing)
			{
				QualitySettings.antiAliasing = value;
				Debug.Log("Set Antialiasing to: " + value);
			}
			else
			{
				Debug.Log("Antialiasing is already: " + value);
			}
		}
		else
		{
			Toast.ShowAppend("Wrong antialiasing value: " + value);
		}
	}

	public static int TwoPowX(int power)
	{
		// C# keeps only the low five bits of the shift count, so power 32 yields 1 and power 31
		// yields a negative number.
		return 1 << power;
	}

	public void setMusicVolume(float musicLvl)
	{
		// Maps the 0..1 level to the mixer as log10(level)*40: 1 → 0, 0.5 → about −12, and 0 or
		// less is clamped to 0.001 → −120. Nothing is saved here.
		MusicManager.instance.masterAudioMixer.SetFloat("musicVol", Mathf.Log10(musicLvl <= 0 ? 0.001f : musicLvl) * 40);
		GameController.instance.global.musicVol = musicLvl;
		SetSoundAndMusicButtons();
	}

	public void setSoundsVolume(float soundsLvl)
	{
		// Same curve as music: 1 → 0, 0.5 → about −12, 0 or less → −120, written to the
		// "soundsVol" mixer value.
		MusicManager.instance.masterAudioMixer.SetFloat("soundsVol", Mathf.Log10(soundsLvl <= 0 ? 0.001f : soundsLvl) * 40);
		GameController.instance.global.soundVol = soundsLvl;
		SetSoundAndMusicButtons();
	}

	/// <summary>
	/// On/off switches the volume between 0 and 1; any level above 0 shows as on.
	/// </summary>
	public void SetSoundAndMusicButtons()
	{
		SoundButton.transform.GetComponentInChildren<Text>().text = GameController.instance.global.soundVol > 0f ? L.on.ToUpper() : L.off.ToUpper();
		MusicButton.transform.GetComponentInChildren<Text>().text = GameController.instance.global.musicVol > 0f ? L.on.ToUpper() : L.off.ToUpper();
	}

	public void SoundButtonTouched()
	{
		// Any level above 0 goes to 0 and 0 goes to 1, e.g. 0.4 → 0 → 1; the slider is then moved
		// to match.
		setSoundsVolume(GameController.instance.global.soundVol > 0f ? 0f : 1f);
		soundsVolumeSlider.value = GameController.instance.global.soundVol;
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	public void MusicButtonTouched()
	{
		setMusicVolume(GameController.instance.global.musicVol > 0f ? 0f : 1f);
		musicVolumeSlider.value = GameController.instance.global.musicVol;
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	/// <summary>
	/// The label shows the upper-cased on/off word for the saved showFPS flag.
	/// </summary>
	public void SetShowFPSButton()
	{
		if (GameController.instance.global.showFPS)
		{
			ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.on.ToUpperInvariant();
		}
		else
		{
			ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.off.ToUpper();
		}
	}

	public void ShowFPSButtonTouched()
	{
		// The FPS counter object is shared with DebugButtonTouched, so this call overrides any
		// visibility the debug toggle set.
		GameController.instance.global.showFPS = !GameController.instance.global.showFPS;
		GameController.instance.FPSCounter.SetActive(GameController.instance.global.showFPS);
		SetShowFPSButton();
		MusicManager.instance.audioClick.Play();
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	/// <summary>
	/// Index 0 means hidden; 1..4 mean shown with arrow only, +distance, +speed, or both. The speed
	/// and distance flags pick among 1..4 and are ignored while the compass is off.
	/// </summary>
	public void SetCompassDropdown()
	{
		if (!GameController.instance.global.showCompass)
		{
			CompassDropdown.value = 0;
		}
		else
		{
			if (!GameController.instance.global.showCompassSpeed && !GameController.instance.global.showCompassDistance)
			{
				CompassDropdown.value = 1;
			}
			else if (!GameController.instance.global.showCompassSpeed && GameController.instance.global.showCompassDistance)
			{
				CompassDropdown.value = 2;
			}
			else if (GameController.instance.global.showCompassSpeed && !GameController.instance.global.showCompassDistance)
			{
				CompassDropdown.value = 3;
			}
			else if (GameController.instance.global.showCompassSpeed && GameController.instance.global.showCompassDistance)
			{
				CompassDropdown.value = 4;
			}
		}

		// The five option texts are built from L, joining parts with " + ", before the caption is
		// copied from the chosen option.
		CompassDropdown.options[0].text = GameController.FirstLetterToUpper(L.off);
		CompassDropdown.options[1].text = GameController.FirstLetterToUpper(L.arrow);
		CompassDropdown.options[2].text = GameController.FirstLetterToUpper(L.arrow) + " + " +
	                                      GameController.FirstLetterToUpper(L.distance);
		CompassDropdown.options[3].text = GameController.FirstLetterToUpper(L.arrow) + " + " +
	                                      GameController.FirstLetterToUpper(L.speed);
		CompassDropdown.options[4].text = GameController.FirstLetterToUpper(L.arrow) + " + " +
	                                      GameController.FirstLetterToUpper(L.distance) + " + " +
	                                      GameController.FirstLetterToUpper(L.speed);

		CompassDropdown.transform.GetChild(0).GetComponent<Text>().text = CompassDropdown.options[CompassDropdown.value].text;
	}

	public void CompassDropdownValueChangedHandler(Dropdown target)
	{
		switch (target.value)
		{
			case 0:
				// Only the visibility flag is cleared; the distance and speed flags keep their old
				// values until another option is chosen.
				GameController.instance.global.showCompass = false;
				break;
			//On, without distance, without speed
			case 1:
				GameController.instance.global.showCompass = true;
				GameController.instance.global.showCompassDistance = false;
				GameController.instance.global.showCompassSpeed = false;
				break;
			//On, with distance, without speed
			case 2:
				GameController.instance.global.showCompass = true;
				GameController.instance.global.showCompassDistance = true;
				GameController.instance.global.showCompassSpeed = false;
				break;
			//On, without distance, with speed
			case 3:
				GameController.instance.global.showCompass = true;
				GameController.instance.global.showCompassDistance = false;
				GameController.instance.global.showCompassSpeed = true;
				break;
			//On, with distance, with speed
			case 4:
				GameController.instance.global.showCompass = true;
				GameController.instance.global.showCompassDistance = true;
				GameController.instance.global.showCompassSpeed = true;
				break;
			default:
				throw new NotImplementedException("Not implemented value: " + target.value);
		}

		// One guarded save covers every case, since the default case throws before reaching it.
		if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
	}

	public void Close()
	{
		// Antialiasing changes are applied live but only stored here, and this save runs even when
		// globalLoaded is false, before the panel is destroyed.
		GameController.instance.global.antialiasing = QualitySettings.antiAliasing;
		Global.Save(GameController.instance.global);
		Destroy(gameObject);
	}

	private void OnDestroy()
	{

	}
}
