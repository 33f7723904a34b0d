/*
 * Acts as the game's persistent central controller on the main camera. It builds the chapter and
 * level catalogue, loads level prefabs together with a rocket, and each frame drives the camera,
 * the parallax background planes and the compass. It also records best times, fail counts and
 * unlocks in the saved global settings. Awake keeps the first instance in the static instance
 * field, loads settings, and then either shows the failed-settings panel or runs
 * doWhenSettingsFinallyLoaded. Starting a level goes through LoadLevel(pack, level), which resets
 * play state and then calls the prefab overload that swaps the level and the rocket. Progress is
 * stored under keys such as "01-16", built from the pack id and the level id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CompleteProject;
using Prime31;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;

public class GameController : MonoBehaviour {
	//just for ganalytics
	[HideInInspector]
	public static string gaScreenFailedLoadSettings="Failed load settings";
	[HideInInspector]
	public static string gaScreenMainMenu="Main Menu";
	[HideInInspector]
	public static string gaScreenSettingsMenu="Settings Menu";
	[HideInInspector]
	public static string gaScreenWorkshopMenu="Workshop Menu";
	[HideInInspector]
	public static string gaScreenAboutMenu="About Menu";
	[HideInInspector]
	public static string gaScreenLevelPacksMenu="Level Packs Menu";
	[HideInInspector]
	public static string gaScreenLevelsMenu="Levels Menu";
	[HideInInspector]
	public static string gaScreenPlay="Play Screen";
	[HideInInspector]
	public static string gaScreenPlayPaused="Play Paused Screen";
	[HideInInspector]
	public static string gaScreenUnlockNextLevel="Unlock Next Level Screen";
	[HideInInspector]
	public static string gaScreenRateGame="Rate Game Screen";

	/// <summary>
	/// When true, doWhenSettingsFinallyLoaded forces the saved antialiasing value to 0 and saves it
	/// before copying it into QualitySettings.
	/// </summary>
	public static bool MSAAOverrideDisable;

	/// <summary>
	/// Chooses which scenery SetBackground switches on and which menu prefab GetLevelMenuPrefab
	/// returns; Earth and Mars share one menu prefab.
	/// </summary>
	public enum Background
	{
		Earth,
		Mars,
		ExperimentalLightBackground,
		FourthChapter
	}
	
	/// <summary>
	/// UpdateCamera branches on this state. FocusOnObject snaps the camera to the focus object
	/// every frame. MovingToObject glides toward it and switches back to FocusOnObject on arrival.
	/// MoveWASD has no branch in UpdateCamera, so only the bottom clamp is applied in that state.
	/// </summary>
	public enum CameraState
	{
		MovingToObject,
		FocusOnObject,
        MoveWASD
    }
	
	public GoogleAnalyticsV4 googleAnalytics;
	public ToolCanvasScript ToolCanvas;

	public GameObject UICanvasWorldSpace;
	public GameObject UIHintPrefab;
	
	public GameObject landingPSprefab;
	public GameObject prefabRocketUsual;
	public GameObject prefabRocketCosmic;
	public GameObject prefabRocketTelekinetic;
	public GameObject prefabRocketRainbow;
	public GameObject prefabRocketSteam;

	public GameObject prefabRocketAngel;

	/// <summary>
	/// The rocket of the loaded level. Both LoadLevel(prefab) and RecreateRocket destroy the
	/// previous rocket before instantiating the prefab picked by GetRocketPrefab.
	/// </summary>
	public RocketScript rocket;
	
	public GameObject prefabLevelMenu;
	public GameObject prefabLevelMenuWithLights;
	public GameObject prefabLevelMenu3D;

	/// <summary>
	/// Instance of the current level prefab. LoadLevel(prefab) destroys it before creating the next
	/// one, so only one level exists at a time.
	/// </summary>
	public GameObject loadedLevel;

	/// <summary>
	/// Holds the pack id, not its list index; LoadLevel(pack, level) sets both ids only after the
	/// level has been found.
	/// </summary>
	[HideInInspector]
	public int currentLevelPackId;
	[HideInInspector]
	public int currentLevelId;

	public TimerScript Timer;

	public GameObject RocketPosition;
	/// <summary>
	/// Landing site of the loaded level, read by the compass and by the tutorial close-up. For
	/// packs other than 4, LoadLevel swaps it for an instance of landingPSprefab.
	/// </summary>
	public GameObject LandingSite;

	public GameObject backgroundPlaneParent; 
	public GameObject backgroundPlane1;
	public GameObject backgroundPlane2;
	public GameObject backgroundPlane3;
	public GameObject backgroundPlane4;
	public GameObject backgroundPlane5;

	[Header("Fourth chapter background stuff")]
	public GameObject backgroundPlaneParentFourthCh; 
	public GameObject backgroundPlane1FourthCh;
	public GameObject backgroundPlane2FourthCh;
	public GameObject backgroundPlane3FourthCh;
	public GameObject backgroundPlane4FourthCh;
	public GameObject backgroundPlane5FourthCh;
	public GameObject skyObjectFourthCh;
	public SunScript sunScriptFourthCh;
	public List<GameObject> mistObjs;
	public List<GameObject> bckgBirds;

	public GameObject CloudsBottomTiling;

	/// <summary>
	/// Captured once in Awake from the first child of CloudsBottomTiling. Its y is the floor below
	/// which UpdateCamera and UpdateCameraMovingToObject keep the lower edge of the view from
	/// going.
	/// </summary>
	public Vector2 cloudsBottomInitialPos;
	
	public GameObject FPSCounter;
	
	/// <summary>
	/// These sizes are landscape values. SetCameraSize uses cameraStandartSize on the play screen
	/// and cameraMenuSize elsewhere, and the tutorial close-up uses cameraCloseUpSize.
	/// GetCameraSizeAccordingToDeviceOrientation enlarges them for portrait screens.
	/// </summary>
	public float cameraStandartSize;
	public float cameraCloseUpSize;
	public float cameraMenuSize;
	public float cameraWorkshopSize;
	/// <summary>
	/// Landscape orthographic size the camera currently aims for; the size actually applied in
	/// portrait is this value times the screen's long/short side ratio. While the camera is
	/// MovingToObject, this value eases toward cameraFocusSize.
	/// </summary>
	private float currentLandscapeCameraSize;

	[HideInInspector]
	public ScreenType currentScreen;

	/// <summary>
	/// Z offset added to the focus object's position in FocusOnObject. For a perspective camera it
	/// is first scaled by GetPerspectiveCameraZCoordAccordingToDeviceOrientation.
	/// </summary>
	public float cameraZPosition = -10f;
	public Camera cam;

	[HideInInspector]
	public SystemLanguage systemLanguage;

	[HideInInspector]
	public Global global;

	[HideInInspector]
	public bool globalLoaded=false;

	public Toast toast;
	public MessageText messageText;
	
	/// <summary>
	/// Read by Shake. Duration is in seconds, speed is how far the noise coordinate advances over
	/// the whole shake, and magnitude is the largest offset in world units before damping.
	/// </summary>
	public float shakeDuration;
	public float shakeSpeed;
	public float shakeMagnitude;
	
	
	[HideInInspector]
	public float PrevTimeChecked;

	[Header("Camera positions")]
	public GameObject camSettingsPosition;
	public GameObject camLevelSelectPosition;
	public GameObject camWorkshopPosition;
	
	/// <summary>
	/// Random noise coordinate picked by StartShake, so successive shakes sample different
	/// stretches of noise.
	/// </summary>
	private float shakeRandomStart;
	private bool isCameraShaking=false;
	private float shakeElapsed;

	/// <summary>
	/// Cleared by both LoadLevel overloads. While it is true, Update feeds no thrust, and the next
	/// non-mouse key, or a tap or click off the UI, loads the next level.
	/// </summary>
	public bool isLevelWon=false;

	private BlurOptimizedScript blurOptimized;
	/// <summary>
	/// Captured from BlurOptimizedScript in Awake, before any setBlur call overwrites blurSize;
	/// setBlur(bool) ramps between 0 and this value.
	/// </summary>
	private float blurSizeDefault;
	
	public GameObject skyObject;

	public float BlurSizeDefault { get { return blurSizeDefault; } }
	
	
	/// <summary>
	/// The steps run in declaration order. SetNextTutorialStep advances exactly one step per call,
	/// and Update decides which input completes the current step and which thrust is let through.
	/// </summary>
	private enum  TutorialStep
	{TouchLeftSide,TouchRightSide,CanTurnOnBothEngines,LandHereCameraClose,LandHereCameraUsual}
	TutorialStep currentTutorialStep;
	
	
	
	public bool isTutorial=false;
	
	public CameraState currentCameraState=CameraState.FocusOnObject;
	
	/// <summary>
	/// The camera follows this object's position plus cameraPadding. cameraFocusSize is the
	/// landscape size a MovingToObject glide ends on.
	/// </summary>
	public GameObject cameraFocusObject;
	public float cameraFocusSize;
	public Vector3 cameraPadding;
	
	/// <summary>
	/// The two-argument setCameraMovingToObject uses cameraDefaultSpeed. cameraSpeed holds the
	/// speed of the glide in progress, in world units per second.
	/// </summary>
	public float cameraDefaultSpeed;
	public float cameraMenuSpeed;
	public float cameraSpeed;//made public for neat rocket crashing to ground animation

	public Vector3 camerPaddingForRocket;
	
	/// <summary>
	/// Set by the first Awake; later copies destroy their GameObject, so calls made through
	/// instance reach that first controller.
	/// </summary>
	public static GameController instance;

	public bool isDebug;

	/// <summary>
	/// Copied from googleAnalytics.bundleVersion in Awake and shown in versionText only when
	/// isDebug is set.
	/// </summary>
	string debugVersion;

	public Text versionText;
	
	[HideInInspector]
	public bool trRSActive=false;
	[HideInInspector]
	public bool trTSActive=false;
	[HideInInspector]
	public bool trCSActive=false;
	[HideInInspector]
	public bool trSSActive=false;
	[HideInInspector]
	public bool trASActive=false;
	public GameObject triggerExplosionEvilPrefab;
	public GameObject triggerExplosionGoodPrefab;

	public GameObject triggerExplosionEvil3DPrefab;
	public GameObject triggerExplosionGood3DPrefab;

	public bool updateBackground=false;
	/// <summary>
	/// The sun of the active scenery, chosen by SetBackground. It is not reassigned for
	/// ExperimentalLightBackground, so there it keeps the sun of the scenery used before.
	/// </summary>
	public SunScript sunScript;
	
	[Header("Backgrounds")]
	public List<PolygonMesh> bckgListMountainsEarth;
	public GameObject bottomRectEarth;
	public SunScript sunScriptEarth;

	public List<PolygonMesh> bckgListMountainsMars;
	public SunScript sunScriptMars;
	public GameObject bottomRectMars;
	
	[Header("Levels prefabs")]
	public GameObject lvlPrfbBeginnerLevel1;
	public GameObject lvlPrfbBeginnerLevel2;
	public GameObject lvlPrfbBeginnerLevel3;
	public GameObject lvlPrfbBeginnerLevel4;
	public GameObject lvlPrfbLevel20160310; //Elevator
	public GameObject lvlPrfbLevel20160312; //Time bomb done, is in Game
	public GameObject lvlPrfbLevel20160320; //Hell circle done, is in Game
	public GameObject lvlPrfbLevel20160411;
	public GameObject lvlPrfbLevel20160411_2; //It's a trap done, is in Game
	public GameObject lvlPrfbLevel20160411_3; //Crazy cubes done, is in Game
	public GameObject lvlPrfbLevel20160412; //Needle eye done, is in Game
	public GameObject lvlPrfbLevel20160412_2; //Mobius loop done, is in Game
	public GameObject lvlPrfbLevel20160414;  // vortex done, is in Game
	public GameObject lvlPrfbLevel20160415;  //Hidden cellar done, is in Game
	public GameObject lvlPrfbLevel20160617easier;  //Compactor done, is in Game
	public GameObject lvlPrfbLevel20160620;  //cave done, is in Game
	public GameObject lvlPrfbLevel20160630; //shelf done, is in game
	public GameObject lvlPrfbLevel20160715;  //Binary done, is in Game
	public GameObject lvlPrfbLevel20160715_2;//Dormant danger done , is in Game
	public GameObject lvlPrfbLevel20160715_3;//good vs evil done, is in Game
	public GameObject lvlPrfbLevel20160418_2;//race with time done, is in Game
	public GameObject lvlPrfbLevel20160720;//ancient temple done, is in Game
	public GameObject lvlPrfbLevel20160720_2;//Factory done, is in game
	public GameObject lvlPrfbLevel20160721;//Castle done, is in Game
	public GameObject lvlPrfbLevel20160721_2;//Rockslide done, is in Game
	public GameObject lvlPrfbLevel20160722;//Torture Room done, is in game
	public GameObject lvlPrfbLevel20160723;//Crossfire done, is in game
	public GameObject lvlPrfbLevel20160724;//frigate done, is in Game
	public GameObject lvlPrfbLevel20160724_2;//cell done, is in Game
	public GameObject lvlPrfbLevel20160725;//catapult done, is in Game
	public GameObject lvlPrfbLevel20161224;//Free fall done, is in Game
	public GameObject lvlPrfbLevelMenuForTrailer;
	public GameObject BeginnerLevel2SpriteLightTest;
	public GameObject lvlPrfbLevel20170123;
	public GameObject lvlPrfbLevel20170216;//Illusion of choice done, is in Game
	public GameObject lvlPrfbLevel20170219;
	public GameObject lvlPrfbLevel20170219_2;//lumen nerve cell done, is in game
	public GameObject lvlPrfbLevel20170222;//lumen done, is in game
	public GameObject lvlPrfbLevel20170227;//minefield ok, is in game
	public GameObject lvlPrfbLevel20170301;//spiral ok, is in game
	public GameObject lvlPrfbLevel20170304;//gordian knot ok, is in game
	public GameObject lvlPrfbLevel20170306;//Supermassive Black Hole ok, is in game
	public GameObject lvlPrfbLevel20170307;//Chase ok, is in game
	public GameObject lvlPrfbLevel20170310;// Prism  ok, is in game
	public GameObject lvlPrfbLevel20170328_SN;
	public GameObject lvlPrfbLevelMenuWithLightsForTrailer;
	public GameObject lvlPrfbLevel20170427;//Fracture done, is in game
	public GameObject lvlPrfbLevel20170428;//BoulderDash done, is in game
	public GameObject lvlPrfbLevel20170428_2;//DemolitionSite done, is in game
	public GameObject lvlPrfbLevel20160623;
	public GameObject lvlPrfbLevel20170705;
	public GameObject lvlPrfbLevel20170919;//Sisyphean done, is in game
	public GameObject lvlPrfbLevel20170920;//Tower done, is in game
	public GameObject lvlPrfbLevel20170921;//Shuttle Run done, is in game
	public GameObject lvlPrfbLevel20170927;//Stone Crusher done, is in game
	public GameObject lvlPrfbLevel20170929;//Cannoneer done, is in game
	public GameObject lvlPrfbLevel20171003;
	public GameObject lvlPrfbLevel20171005;//Delta done, is in game
	public GameObject lvlPrfbLevel20171010;//Bait done, is in game
	public GameObject lvlPrfbLevel20171015;//Maze done, is in game

	
	
	/// <summary>
	/// Last scenery applied by SetBackground; it is mirrored into global.activeBckg and saved, and
	/// GetLevelMenuPrefab and Update read it.
	/// </summary>
	public Background activeBackground;
	
	public Material PlatformAmbientImitationMaterial;
	
	public GameObject BlockyNumbersTimerPrefab;
	/// <summary>
	/// Countdown object created by Start321Timer. While it exists, Update gives the rocket no
	/// thrust; once it is destroyed, Unity's null comparison lets play input resume.
	/// </summary>
	private GameObject blockyTimer;
	
	public GMA gma;
	public CompleteProject.Purchaser purchaser;
	

	/// <summary>
	/// Seconds the main-menu title has been hidden with no mouse or touch held. Reaching 5 shows
	/// the title and fades the buttons, and a press that dismisses the title sets it back to 0.
	/// </summary>
	private float gameTitleHiddenTime=0f;
	public LCTitleMeshScript lcTitleMeshScript;

	public Text CompassText;

	/// <summary>
	/// Chapters in menu order, rebuilt by SetLevels. Pack ids 1 to 4 sit at list indexes 0 to 3.
	/// Several methods take a list index (levelPackNumber), while others take an id.
	/// </summary>
	public List<LevelPack> levelPacksList = new List<LevelPack> ();

	/// <summary>
	/// Becomes true the first time SetResolution actually changes the screen size, and is never
	/// cleared in this class.
	/// </summary>
	public bool modifiedResolution { get; private set; }

	public Camera CameraUIWorldSpaceForeground;

	/// <summary>
	/// Scenery that was active before the last switch. When the light scenery is active, it tells
	/// SetBackground whose sun clock to read.
	/// </summary>
	private Background prevBackground;

	[Header("SprightLightCamera")]
	public Camera SpriteLightCamera;

	/// <summary>
	/// Swaps the whole scenery: sun, mountains, bottom rectangles, fourth-chapter planes, sky,
	/// mist, birds, the light camera and the camera projection. By default, switching to the
	/// scenery already active does nothing. Passing false for checkActiveBackgroundEquality forces
	/// a full reapply, which startup uses.
	/// </summary>
	public void SetBackground(Background bckg, bool setSameRelativeTime = true, bool checkActiveBackgroundEquality = true)
	{
		bool setEarth = (bckg == Background.Earth);
		bool setMars = (bckg == Background.Mars);
		bool setExperimentalLightBackground = (bckg == Background.ExperimentalLightBackground);
		bool setFourthChapter = (bckg == Background.FourthChapter);

		if(checkActiveBackgroundEquality && activeBackground == bckg)
		{
			return;
		}

		// Relative time of day of the outgoing scenery, from 0 to 1, with 0.5 as the fallback.
		// Because && binds tighter than ||, each test reads "this scenery is active, or the light
		// scenery is active and this one came before it". Example: an Earth sun at curTime 30 with
		// dayNightLength 120 gives 0.25; switching to a Mars sun with length 200 then sets its
		// curTime to 50.
		float curRelativeTime=.5f;
		if(activeBackground == Background.Earth || activeBackground == Background.ExperimentalLightBackground && prevBackground == Background.Earth)
		{
			curRelativeTime=sunScriptEarth.curTime/sunScriptEarth.dayNightLength;
		}
		if(activeBackground == Background.Mars || activeBackground == Background.ExperimentalLightBackground && prevBackground == Background.Mars)
		{
			curRelativeTime=sunScriptMars.curTime/sunScriptMars.dayNightLength;
		}
		if(activeBackground == Background.FourthChapter || activeBackground == Background.ExperimentalLightBackground && prevBackground == Background.FourthChapter)
		{
			curRelativeTime=sunScriptFourthCh.curTime/sunScriptFourthCh.dayNightLength;
		}

		// The choice is stored in global.activeBckg and saved before any objects are toggled, so
		// the next launch restores it through doWhenSettingsFinallyLoaded.
		prevBackground = activeBackground;
		activeBackground = bckg;
		global.activeBckg = activeBackground;
		Global.Save(global, true, false);
		
		// Only the three sun-based sceneries assign sunScript, and later steps (cloud restart,
		// rocket ambient colour) use whichever sun is then assigned.
		if(setEarth)
		{
			sunScript=sunScriptEarth;
		}
		if(setMars)
		{
			sunScript=sunScriptMars;
		}
		if (setFourthChapter)
		{
			sunScript=sunScriptFourthCh;
		}
		
		// The light scenery renders through its own camera and image effect. Every other scenery
		// turns both off and shows the plane backgrounds and the bottom clouds instead.
		SpriteLightCamera.gameObject.SetActive(setExperimentalLightBackground);
		instance.cam.GetComponent<Prime31.SpriteLightKitImageEffect>().enabled = setExperimentalLightBackground;




		instance.backgroundPlaneParent.SetActive(!setExperimentalLightBackground);
		instance.CloudsBottomTiling.SetActive(!setExperimentalLightBackground);
		if(!setExperimentalLightBackground)
		{
			// Simulate(0f) rewinds each particle system before Play, so clouds restart from their
			// beginning after being inactive.
			foreach(ParticleSystem child in instance.CloudsBottomTiling.GetComponentsInChildren<ParticleSystem>())
			{
				child.Simulate(0f);
				child.Play();
			}
			foreach(ParticleSystem child in sunScript.cloudsList)
			{
				child.Simulate(0f);
				child.Play();
			}
		}
		instance.cam.backgroundColor = Color.black;

		// In the light scenery, the rocket's ambient tint is set to white through the sun last
		// assigned to sunScript.
		if(setExperimentalLightBackground && instance.rocket != null)
			sunScript.SetRocketAmbientColor(Color.white);



		// Mountains of both flat sceneries are toggled on every switch, and SetColors runs only on
		// the set being shown.
		foreach(PolygonMesh mountain in bckgListMountainsEarth)
		{
			mountain.gameObject.SetActive(setEarth);
			if(setEarth)
			{
				mountain.SetColors();
			}
		}
		
		sunScriptEarth.gameObject.SetActive(setEarth);
		if(setEarth)
		{
			// With setSameRelativeTime, the new sun continues at the fraction of its cycle
			// computed above; otherwise StartMethod runs with the sun's existing curTime.
			if(setSameRelativeTime)
			{
				sunScriptEarth.curTime=curRelativeTime*sunScriptEarth.dayNightLength;
			}
			sunScriptEarth.StartMethod();
		}
		
		bottomRectEarth.SetActive(setEarth);
		
		
		
		
		foreach(PolygonMesh mountain in bckgListMountainsMars)
		{
			mountain.gameObject.SetActive(setMars);
			if(setMars)
			{
				mountain.SetColors();
			}
		}
		sunScriptMars.gameObject.SetActive(setMars);
		if(setMars)
		{
			if(setSameRelativeTime)
			{
				sunScriptMars.curTime=curRelativeTime*sunScriptMars.dayNightLength;
			}
			sunScriptMars.StartMethod();
		}
		bottomRectMars.SetActive(setMars);

		// The fourth-chapter sun is started without the relative-time carry-over used for Earth
		// and Mars.
		backgroundPlaneParentFourthCh.SetActive(setFourthChapter);
		sunScriptFourthCh.gameObject.SetActive(setFourthChapter);
		if(setFourthChapter)
		{
			sunScriptFourthCh.StartMethod();
		}

		// Sky, mist and birds belong to the flat sceneries. The fourth chapter hides them and
		// switches the main camera to perspective projection; the other sceneries switch it back
		// to orthographic.
		skyObject.SetActive(!setFourthChapter);
		foreach(GameObject mist in mistObjs)
		{
			mist.SetActive(!setFourthChapter);
		}
		foreach(GameObject bird in bckgBirds)
		{
			bird.SetActive(!setFourthChapter);
		}

		instance.SetCameraOrthographic(!setFourthChapter);

	}


	/// <summary>
	/// Applies one active state to every object in the list; an empty list changes nothing.
	/// </summary>
	public void SetActiveListOfGameObjects(List<GameObject> listGO, bool activate)
	{
		foreach(GameObject go in listGO)
		{
			go.SetActive(activate);
		}
	}


	/// <summary>
	/// Maps the active scenery to its menu level prefab, and throws for an enum value not listed.
	/// Awake calls it before settings are read; doWhenSettingsFinallyLoaded calls it again after
	/// SetBackground when the scenery is the light or fourth-chapter one.
	/// </summary>
	public GameObject GetLevelMenuPrefab()
	{
		switch(activeBackground)
		{
		case Background.Earth:
		case Background.Mars:
			return prefabLevelMenu;
		case Background.ExperimentalLightBackground:
			return prefabLevelMenuWithLights;
		case Background.FourthChapter:
			return prefabLevelMenu3D;
		default:
			throw new System.NotImplementedException("Not implemented background: " + activeBackground);
		}
	}
	
	/// <summary>
	/// The first instance loads the menu level before the settings: global still holds its
	/// defaults, so the usual rocket is built until doWhenSettingsFinallyLoaded recreates the saved
	/// skin.
	/// </summary>
	void Awake () {
		// First instance only: sets up the singleton, the menu level, settings, localization, levels
		// and camera. Duplicates are destroyed below.
		if (instance == null) {
			LoadLevel (GetLevelMenuPrefab());

			this.PrevTimeChecked=Time.time;

			instance = this;

			debugVersion = googleAnalytics.bundleVersion;
			
			blurOptimized = this.GetComponent<BlurOptimizedScript>();
			// The default blur size is read here, before any setBlur call can overwrite blurSize.
			blurSizeDefault = blurOptimized.blurSize;
			updateBackground=true;
			
			systemLanguage=Application.systemLanguage;
			
			cam=this.GetComponent<Camera>();
			


			// Toast and message text are initialised before any Toast.Show further down in Awake.
			toast.init();
			messageText.init();
			
			versionText.text=debugVersion;
			versionText.gameObject.SetActive(isDebug);
			
			globalLoaded=false;
			// A null result means the settings could not be read. A fresh Global built from the
			// system language is used instead, and globalLoaded stays false, which later gates
			// Start's audio setup and the main-menu input in Update.
			global=Global.Load(true);
			if(global==null)
			{
				Debug.Log("couldnt load settings");
				global = new Global(systemLanguage);
			}
			else
			{
				globalLoaded=true;
			}

			L.initStaticStrings();
			// If L.init returns false for the saved language, the failure is logged and shown as a
			// 20-second toast, and startup carries on.
			if(!L.init(global.language))
			{
				Debug.Log("Couldnt load localization");
				Toast.Show("Couldnt load localization", 20f);
			}
			
			
			SetLevels();

			currentScreen=ScreenType.MainMenuScreen;
			SetCameraSize();
			
			//show error and use default data
			if(!globalLoaded)
			{
				// With unreadable settings, the Play, Settings and About buttons are hidden and
				// the failed-settings panel is parented to the tool canvas;
				// doWhenSettingsFinallyLoaded is not run on this path.
				ToolCanvas.PlayButton.gameObject.SetActive(false);
				ToolCanvas.SettingsButton.gameObject.SetActive(false);
				ToolCanvas.AboutButton.gameObject.SetActive(false);
				
				ToolCanvas.failedLoadSettingsPanel = Instantiate(ToolCanvas.prefabToolFailedLoadSettings);
				
				ToolCanvas.failedLoadSettingsPanel.transform.SetParent(ToolCanvas.gameObject.transform, false);
				
				gaLogScreen(gaScreenFailedLoadSettings);
			}
			else
			{
				doWhenSettingsFinallyLoaded();
			}
			
			//gets the initial position of clouds at the bottom
			cloudsBottomInitialPos=CloudsBottomTiling.transform.GetChild(0).position;
		}
		else if (instance != this) {
			// Any later controller destroys its own GameObject, so instance keeps pointing at the
			// first one.
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);	
	}
	
	/// <summary>
	/// Rebuilds the catalogue from scratch. The order of the Add calls is the order shown in menus
	/// and followed by LoadNextLevel. Each Level's id forms its saved key ("01-16"), so reordering
	/// entries keeps progress, while changing an id orphans it. Pack 1 uses explicit,
	/// non-sequential ids (1, 16, 17, 2, ...), and packs 2 to 4 number their levels 1, 2, 3 and so
	/// on in list order. The result is 19, 15, 10 and 8 levels.
	/// </summary>
	public void SetLevels()
	{
		levelPacksList.Clear ();

		levelPacksList.Add (new LevelPack(1,"1"));
		int curLe = 1;
		
		// The last argument is the level's difficulty.
		levelPacksList [0].levelsList.Add (new Level (1, L.Tutorial, string.Empty, 2.0f));
		// Each Add is followed by setting prefabLevel on the element at Count - 1, which is the
		// level just added.
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbBeginnerLevel1;
		
		levelPacksList [0].levelsList.Add (new Level (16, FirstLetterToUpper(L.freeFall), string.Empty, 2.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20161224;
		
		levelPacksList [0].levelsList.Add (new Level (17, FirstLetterToUpper(L.Fracture), string.Empty, 2.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170427;
		
		levelPacksList [0].levelsList.Add (new Level (2, L.Bucket, string.Empty,2.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbBeginnerLevel2;
		
		levelPacksList [0].levelsList.Add (new Level (18, FirstLetterToUpper(L.BoulderDash), string.Empty,2.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170428;
		
		levelPacksList [0].levelsList.Add (new Level (3, L.Castle, string.Empty,3.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160721;
		
		levelPacksList [0].levelsList.Add (new Level (19, FirstLetterToUpper(L.DemolitionSite), string.Empty,2.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170428_2;
		
		levelPacksList [0].levelsList.Add (new Level (4, L.SpaceShip, string.Empty,3.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbBeginnerLevel3;
		
		levelPacksList [0].levelsList.Add (new Level (5, L.Binary, string.Empty,3.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160715;
		
		levelPacksList [0].levelsList.Add (new Level (6, L.DormantDanger, string.Empty,3.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160715_2;
		
		levelPacksList [0].levelsList.Add (new Level (7, L.GoodVsEvil, string.Empty,3.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160715_3;
		
		levelPacksList [0].levelsList.Add (new Level (8, L.Rockslide, string.Empty,4.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160721_2;
		
		levelPacksList [0].levelsList.Add (new Level (9, L.Catapult, string.Empty,4.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160725;
		
		levelPacksList [0].levelsList.Add (new Level (10, L.Frigate, string.Empty,4.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160724;
		
		levelPacksList [0].levelsList.Add (new Level (11, L.Ladder, string.Empty,4.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbBeginnerLevel4;
		
		levelPacksList [0].levelsList.Add (new Level (12, L.Cell, string.Empty,5.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160724_2;
		
		levelPacksList [0].levelsList.Add (new Level (13, L.Crossfire, string.Empty,5.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160723;
		
		levelPacksList [0].levelsList.Add (new Level (14, L.Vortex, string.Empty,5.0f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160414;
		
		levelPacksList [0].levelsList.Add (new Level (15, L.Compactor, string.Empty,5.5f));
		levelPacksList [0].levelsList [levelPacksList [0].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160617easier;

		{ levelPacksList.Add (new LevelPack (2, "2")); }
		{	curLe = 1;
		// le is the list index of the pack just added, its id minus one. curLe is reset to 1 for
		// each pack, so ids restart per pack.
		int le = 1;
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.RaceWithTime, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160418_2;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.TimeBomb, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160312;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Cave, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160620;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Shelf, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160630;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Factory, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160720_2;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.MobiusLoop, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160412_2;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Jaws, string.Empty, 6.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160411;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.AncientTemple, string.Empty, 6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160720;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.ItsATrap, string.Empty, 6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160411_2;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.HiddenCellar, string.Empty, 6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160415;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.CrazyCubes, string.Empty, 7.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160411_3;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Elevator, string.Empty, 8.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160310;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.EyeOfANeedle, string.Empty, 8.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160412;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.TortureRoom, string.Empty, 9.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160722;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.HellCircle, string.Empty, 9.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20160320; }
		
		{
		levelPacksList.Add (new LevelPack (3, "3"));
		curLe = 1;
		int le = 2;
		
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.LampPost, string.Empty,3.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170219;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.IllusionOfChoice, string.Empty,4.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170216;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.NerveCell, string.Empty,6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170219_2;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.GordianKnot, string.Empty,6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170304;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Minefield, string.Empty,6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170227;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Chase, string.Empty,6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170307;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Prism, string.Empty,6.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170310;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Lumen, string.Empty,7.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170222;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.SupermassiveBlackHole, string.Empty,7.5f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170306;
		
		levelPacksList [le].levelsList.Add (new Level (curLe++, L.Spiral, string.Empty,8.0f));
		levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170301;

		}

		{
		levelPacksList.Add (new LevelPack (4, "4"));
		curLe = 1;
		int le = 3;
		{
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Sisyphus, string.Empty,5.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170919;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Tower, string.Empty,6.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170920;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.StoneCrusher, string.Empty,7.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170927;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.ShuttleRun, string.Empty,7.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170921;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Delta, string.Empty,7.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20171005;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Cannoneer, string.Empty,8.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20170929;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Bait, string.Empty,8.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20171010;
			
			levelPacksList [le].levelsList.Add (new Level (curLe++, L.Maze, string.Empty,8.0f));
			levelPacksList [le].levelsList [levelPacksList [le].levelsList.Count - 1].prefabLevel = lvlPrfbLevel20171015;
		}

		}

	}


	public void setActiveSoundAndMusicAccordingToSettings()
	{
		// Does nothing while no MusicManager exists; Start calls this again when settings were
		// loaded.
		if(MusicManager.instance!=null)
		{
			MusicManager.instance.setSoundsEnabled(true);
			MusicManager.instance.setMusic (MusicManager.Music.Intro);
		
			// Turns the 0..1 setting into a mixer value of log10(v) * 40: 0.5 gives about -12, 1
			// gives 0, and 0 or below is replaced by 0.001, giving -120, because log10(0) is minus
			// infinity.
			MusicManager.instance.masterAudioMixer.SetFloat("musicVol", Mathf.Log10(global.musicVol <= 0f ? 0.001f : global.musicVol) * 40);
			MusicManager.instance.masterAudioMixer.SetFloat("soundsVol", Mathf.Log10(global.soundVol <= 0f ? 0.001f : global.soundVol) * 40);
		}
	}
	
	
	
	/// <summary>
	/// Finishes startup once settings are available. Awake calls it after a successful load.
	/// SetBackground must run before the menu level is reloaded, because GetLevelMenuPrefab reads
	/// activeBackground. CheckRocketSkinAvailability must run before RecreateRocket, so an unowned
	/// skin falls back to the usual rocket. The resolution is applied two frames later.
	/// </summary>
	public void doWhenSettingsFinallyLoaded()
	{
		//call google analytics
		gaLogScreen(gaScreenMainMenu);
		
		purchaser = GetComponent<Purchaser>();
		purchaser.Setup();
		
		//initializes GMA
		gma = GetComponent<GMA>();
		gma.init();



		
		//turn on/of UI stuff
		instance.FPSCounter.SetActive(instance.isDebug || global.showFPS);
		
		
		setActiveSoundAndMusicAccordingToSettings();
		
		
		ToolCanvas.setMainMenuScreen(true);
		
		//if the background changed
		SetBackground(global.activeBckg, true, false);

		//MSAA override disables antialiasing
		if(MSAAOverrideDisable && global.antialiasing != 0)
		{
			global.antialiasing = 0;
			Global.Save(global, true, true);
		}

		if(QualitySettings.antiAliasing != global.antialiasing)
			QualitySettings.antiAliasing = global.antialiasing;
		
		// Auto needs no call here; the other values are applied through SetScreenOrientation.
		if(instance.global.screenOrientation!=Orientation.Auto)
		{
			SetScreenOrientation();
		}
		
		// Can reset global.rocketSkin in memory without saving; the check below then uses the
		// corrected value.
		CheckRocketSkinAvailability();
		
		
		// The menu level load in Awake already built a rocket, so only non-usual skins are rebuilt
		// here. The camera is repointed because the old rocket and its engine block were
		// destroyed.
		if(global.rocketSkin!=RocketSkin.UsualSkin)
		{
			instance.RecreateRocket (instance.global.rocketSkin);
			cameraFocusObject=rocket.engineBlockGameObject;
		}
		
		if(activeBackground == Background.ExperimentalLightBackground || activeBackground == Background.FourthChapter)
		{
			//Go back to main menu with a new set of background sprites, the reason for this is
			//that lights require more iterate on level
			//And on main menu background there are unnesessary lights that we don't even need
			LoadLevel(GetLevelMenuPrefab());
		}
		
		// The first chapter-1 levels in list order are granted on every load. Adding them again
		// is harmless, since unLId is a HashSet and ignores repeated ids.
		global.unLId.Add("01-01");
		global.unLId.Add("01-16");
		global.unLId.Add("01-17");
		global.unLId.Add("01-02");
		global.unLId.Add("01-18");
		global.unLId.Add("01-03");






		// Passing 100 as the old value makes the scale global.resolution / 100. For example, 75
		// turns 1920x1080 into 1440x810, and 100 leaves the size unchanged because both values
		// match.
		SetResolutionWithTwoFrameDelay(100);
	}
	
	/// <summary>
	/// Falls back to the usual skin when the saved skin fails its check: CosmicSkin uses
	/// RocketScript.RequirementsForCosmicSkinAreMet, and the others use the flags TSB, RSB, SSB and
	/// ASB. The usual skin itself is never changed, and nothing is saved here.
	/// </summary>
	public void CheckRocketSkinAvailability()
	{
		if(global.rocketSkin==RocketSkin.CosmicSkin)
		{
			if(!RocketScript.RequirementsForCosmicSkinAreMet())
			{
				global.rocketSkin=RocketSkin.UsualSkin;	
			}
		}
		else
		if(global.rocketSkin==RocketSkin.TelekineticSkin)
		{
			if(!global.TSB)
			{
				global.rocketSkin=RocketSkin.UsualSkin;	
			}
		}else
		if(global.rocketSkin==RocketSkin.RainbowSkin)
		{
			if(!global.RSB)
			{
				global.rocketSkin=RocketSkin.UsualSkin;	
			}
		}else
		if(global.rocketSkin==RocketSkin.SteamSkin)
		{
			if(!global.SSB)
			{
				global.rocketSkin=RocketSkin.UsualSkin;	
			}
		}
		else
		if(global.rocketSkin==RocketSkin.AngelSkin)
		{
			if(!global.ASB)
			{
				global.rocketSkin=RocketSkin.UsualSkin;	
			}
		}
	}

	/// <summary>
	/// Copies global.screenOrientation into Screen.orientation and then hands the orientation from
	/// before the change to SettingsPanelScript.CheckResolutionAfterOrientationChange. An enum
	/// value not listed throws before that check runs.
	/// </summary>
	public void SetScreenOrientation()
	{
		ScreenOrientation oldOrientation = Screen.orientation;



		switch(instance.global.screenOrientation)
		{
		case Orientation.Auto:
			Screen.orientation=ScreenOrientation.AutoRotation;
			break;
		case Orientation.LandscapeLeft:
			Screen.orientation=ScreenOrientation.LandscapeLeft;
			break;
		case Orientation.LandscapeRight:
			Screen.orientation=ScreenOrientation.LandscapeRight;
			break;
		case Orientation.Portrait:
			Screen.orientation=ScreenOrientation.Portrait;
			break;
		case Orientation.PortraitUpsideDown:
			Screen.orientation=ScreenOrientation.PortraitUpsideDown;
			break;
		default:
			throw new System.NotImplementedException("screenOrientation = " + instance.global.screenOrientation);
		}

		SettingsPanelScript.CheckResolutionAfterOrientationChange(oldOrientation);
	}
	
	//just to call from button in editor
	public void BUnC()
	{
		// Each of these helpers starts one purchase on purchaser and logs a "Call purchase" event,
		// labelled with the current screen's name and value 1.
		purchaser.BuyUnlockCampaign();
		//call google analytics
		gaLogEvent("Call purchase","Unlock campaign", currentScreen.ToString(),1);
	}
	//just to call from button in editor
	public void BTS()
	{
		purchaser.BuyTelekineticSkin();
		//call google analytics
		gaLogEvent("Call purchase","Telekinetic skin", currentScreen.ToString(),1);
	}
	//just to call from button in editor
	public void BRS()
	{
		purchaser.BuyRainbowSkin();
		//call google analytics
		gaLogEvent("Call purchase","Rainbow skin", currentScreen.ToString(),1);
	}
	//just to call from button in editor
	public void BSS()
	{
		purchaser.BuySteamSkin();
		//call google analytics
		gaLogEvent("Call purchase","Steam skin", currentScreen.ToString(),1);
	}
	//just to call from button in editor


	public void BAS()
	{
		purchaser.BuyAngelSkin();
		//call google analytics
		gaLogEvent("Call purchase","Angel skin", currentScreen.ToString(),1);
	}

	//show video
	public void ShowRewardVideo(GMA.AdRewardType rewardType = GMA.AdRewardType.Level)
	{
		gma.ShowRewardBasedVideo(rewardType);
	}

	//ga logging
	public void gaLogScreen(string title)
	{
		googleAnalytics.LogScreen(title);
	}
	public void gaLogEvent(string eventCategory,string eventAction)
	{
		// The short overload logs with an empty label and a value of 1.
		gaLogEvent(eventCategory,eventAction, "", 1);
	}
	//ga logging
	public void gaLogEvent(string eventCategory,string eventAction, string eventLabel, long value)
	{
		googleAnalytics.LogEvent(eventCategory,eventAction, eventLabel, value);
	}
	
	void Start () {
		
		// The frame rate is capped at 60. Audio from settings is applied again only when they
		// loaded, since the call made during Awake does nothing while MusicManager.instance is
		// still null.
		Application.targetFrameRate = 60;
		
		if(globalLoaded)
		{
			setActiveSoundAndMusicAccordingToSettings();
		}
	}
	
	/// <summary>
	/// Picks the landscape size for the current screen and applies it at once without the portrait
	/// factor; the next FocusOnObject pass of UpdateCamera applies the factor.
	/// </summary>
	public void SetCameraSize()
	{
		if(currentScreen==ScreenType.PlayScreen)
		{
			currentLandscapeCameraSize = cameraStandartSize;
		}
		else
		{
			currentLandscapeCameraSize = cameraMenuSize;
		}
		
		SetMainCameraOrthographicSize(currentLandscapeCameraSize);
	}
	
	public void SetCameraOrthographic(bool orthographic)
	{
		cam.orthographic = orthographic;
	}
	
	/// <summary>
	/// Repeats SetCameraSize and UpdateCamera one frame after a level load, once the new level's
	/// objects have existed for a frame.
	/// </summary>
	IEnumerator SetCameraSizeOneFrameDelayed()
	{
		yield return null;
		
		SetCameraSize();
		
		//to fix the problem with black padding bug caused by disabling and refreshing rendering materials channel
		//when the background changes
		UpdateCamera();
	}
	
	public float GetCameraCurrentLandscapeSize()
	{
		return currentLandscapeCameraSize;
	}
	
	/// <summary>
	/// Zero and negative sizes are ignored, and the previous size stays.
	/// </summary>
	public void SetCameraCurrentLandscapeSize(float size)
	{
		if(size>0)
		{
			currentLandscapeCameraSize = size;
		}
	}
	
	/// <summary>
	/// The world-space foreground UI camera gets the same size, so its content scales with the main
	/// view.
	/// </summary>
	public void SetMainCameraOrthographicSize(float size)
	{
		cam.orthographicSize=size;
		CameraUIWorldSpaceForeground.orthographicSize=size;
	}
	
	/// <summary>
	/// Finds the level by pack id and level id and starts it; when either is missing it returns
	/// false before changing anything. It clears win and shake state, switches to the play screen
	/// with a pause button, picks chapter music (pack 3 has its own track), loads the prefab, and
	/// sets the camera size now and again one frame later. isRestart stops a restart of the first
	/// level from re-entering the tutorial.
	/// </summary>
	public bool LoadLevel(int levelPackId, int levelId, bool showToastWithLevelPAckAndLevel, bool isRestart)
	{
		foreach(LevelPack levelPack in levelPacksList)
		{
			if(levelPack.id==levelPackId)
			{
				foreach(Level level in levelPack.levelsList)
				{
					if(level.id==levelId)
					{
						
						MessageText.Hide();
						
						isLevelWon=false;
						
						isCameraShaking=false;
						
						instance.currentScreen=ScreenType.PlayScreen;
						ToolCanvas.SetBackButtonMode(ToolCanvasScript.BackButtonMode.PauseButton);
						
						
						MusicManager.Music newMusic=MusicManager.Music.GameChapterOneTwo;
						if(levelPack.id==3)
						{
							newMusic=MusicManager.Music.GameChapterThree;
						}
						MusicManager.instance.setMusic (newMusic, 0.01f);
						
						//ga logging
						instance.gaLogScreen(gaScreenPlay);
						
						// currentScreen is already PlayScreen at this point, so the prefab load
						// hides the rocket's steam particles.
						instance.LoadLevel(level.prefabLevel);
						
						//call it here without delay so that if the landing site is created for tutorial it gets centered 
						instance.SetCameraSize();
						
						instance.StartCoroutine(instance.SetCameraSizeOneFrameDelayed());
						
						currentLevelPackId=levelPackId;
						currentLevelId=levelId;
						
						instance.Timer.Hide();
						
						//the first level in the first level pack is a tutorial
						//but we need to make sure that there is no 3 2 1 countdown
						//and only do this if it's not loading via restart (because of hardcore level)
						if ((currentLevelPackId == 1 && currentLevelId == 1 && !isRestart) &&!global.hardcore)
						{
							SetLevelAsTutorial();
						}
						
						//landing site change the particle system to the better one and origin position
						bool IsNotLastChapter = true;
						// Pack 4 keeps its own landing site. For the other packs, the prefab's
						// particle system is replaced by landingPSprefab at the same position and
						// rotation. The new collider keeps the old width and x offset but gets
						// height 0.66 and y offset 0.17, and the emission radius is half the
						// width, so a site 4 wide gets radius 2. The new object takes the old
						// parent, LandingSite and the LevelPrefabScript reference.
						if(levelPackId == 4)
							IsNotLastChapter = false;
						
						if(IsNotLastChapter)
						{
							ParticleSystem landingSitePS = loadedLevel.GetComponent<LevelPrefabScript>().LandingSite.GetComponent<ParticleSystem>();
							
							GameObject landingPSObject = Instantiate(landingPSprefab, landingSitePS.transform.position, landingSitePS.transform.rotation);
							ParticleSystem landingPS = landingPSObject.GetComponent<ParticleSystem>();							
							
							BoxCollider2D colInitial = landingSitePS.GetComponent<BoxCollider2D>();
							BoxCollider2D col = landingPS.gameObject.GetComponent<BoxCollider2D>();
							
							float sizeY = 0.66f;
							float addY = 0.17f;
							col.size = new Vector2(colInitial.size.x, sizeY);
							col.offset = new Vector2(colInitial.offset.x, addY);
							
							landingPS.SetEmissionRate(landingSitePS.GetEmissionRate());
							landingPSObject.transform.parent = landingSitePS.transform.parent;
							landingPS.SetShapeRadius(col.size.x / 2);
							
							LandingSite = landingPSObject;
							
							Destroy(landingSitePS.gameObject);
							loadedLevel.GetComponent<LevelPrefabScript>().LandingSite=landingPS.gameObject;
						}
						
						
						
						//destroy the hints of the previous level
						//except for the compass text
						foreach (Transform child in UICanvasWorldSpace.transform)
						{
							// Only direct children of the world-space canvas are checked. Every
							// hint from the previous level is destroyed, but CompassText is kept
							// because Update keeps reusing it.
							if(child.name != "CompassText")
								Destroy(child.gameObject);
						}

						// Pack 1 level 5 gets two hints. The first and second direct children
						// tagged triggerGood, in hierarchy order, are each bound to one hint
						// through DestroyOnTriggerScript, and the scan stops after the second
						// match.
						if (currentLevelPackId == 1 && currentLevelId == 5 )
						{
							HintScript rightHintScript = Instantiate(UIHintPrefab).GetComponent<HintScript>();
							rightHintScript.Init();
							rightHintScript.transform.SetParent(UICanvasWorldSpace.transform, false);
							
							rightHintScript.SetPosition(new Vector3(-57f, -44f));
							rightHintScript.SetArrowPosition(HintScript.ArrowPosition.Left);
							rightHintScript.SetType(HintScript.Type.Good);
							
							HintScript leftHintScript = Instantiate(UIHintPrefab).GetComponent<HintScript>();
							leftHintScript.Init();
							leftHintScript.transform.SetParent(UICanvasWorldSpace.transform, false);
							
							leftHintScript.SetPosition(new Vector3(352f, -44f));
							leftHintScript.SetArrowPosition(HintScript.ArrowPosition.Right);
							leftHintScript.SetType(HintScript.Type.Good);
							
							
							int triggerCount=0;
							for(int i=0; i<loadedLevel.transform.childCount; i++)
							{
								Transform child = loadedLevel.transform.GetChild(i);
								if(child.CompareTag("triggerGood"))
								{
									triggerCount++;
									if(triggerCount==1)
									{
										DestroyOnTriggerScript dot = rightHintScript.gameObject.AddComponent<DestroyOnTriggerScript>();
										dot.triggerList.Add(child.gameObject.GetComponent<TriggerScript>());
									}
									else if(triggerCount==2)
									{
										DestroyOnTriggerScript dot = leftHintScript.gameObject.AddComponent<DestroyOnTriggerScript>();
										dot.triggerList.Add(child.gameObject.GetComponent<TriggerScript>());
									}
									
									if(triggerCount>=2)
									{
										break;
									}
								}
							}
						}
						
						//level 6 make it so that when trigger is hit it will destroy the hint
						if(currentLevelPackId == 1 && currentLevelId == 6 )
						{
							HintScript evilHintScript = Instantiate(UIHintPrefab).GetComponent<HintScript>();
							evilHintScript.Init();
							evilHintScript.transform.SetParent(UICanvasWorldSpace.transform, false);
							
							evilHintScript.SetPosition(new Vector3(162f, -120f));
							evilHintScript.SetArrowPosition(HintScript.ArrowPosition.Bottom);
							evilHintScript.SetType(HintScript.Type.Bad);
							
							// Only the first direct child tagged triggerEvil is bound to the hint.
							for(int i=0; i<loadedLevel.transform.childCount; i++)
							{
								Transform child = loadedLevel.transform.GetChild(i);
								if(child.CompareTag("triggerEvil"))
								{
									DestroyOnTriggerScript dot = evilHintScript.gameObject.AddComponent<DestroyOnTriggerScript>();
									dot.triggerList.Add(child.gameObject.GetComponent<TriggerScript>());
									
									break;
								}
							}
						}


						// The toast shows the level's position in the pack (index plus one), not
						// its id. For example, pack 1 level id 2 is fourth in the list and shows
						// as 4. The quoted level name is appended only when it is not empty.
						if(showToastWithLevelPAckAndLevel)
							Toast.Show(L.chapter + " \"" +getLevelPack(currentLevelPackId).name + "\" " + L.levelStr+ " " + (getLevelIndex(currentLevelPackId,currentLevelId)+1)+(level.levelName!=string.Empty?" - \""+level.levelName+"\"":string.Empty));
						
						
						
						
						//start the 3 2 1 timer at all times except for the tutorial at the start of the game
						if ((!(currentLevelPackId == 1 && currentLevelId == 1 && !isRestart)) || global.hardcore)
						{
							// This condition is the exact negation of the tutorial condition
							// above, so each load gets either the tutorial or the countdown, never
							// both.
							Start321Timer(false);
						}
						
						return true;
					}
				}
				// Returns false as soon as the matching pack has no level with that id, without
				// looking at later packs.
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Updates the camera first so the countdown, spawned 5 units above the camera, appears in
	/// view; onResume is passed through to TimerBlockyNumbers.
	/// </summary>
	public void Start321Timer(bool onResume)
	{
		blockyTimer = Instantiate (BlockyNumbersTimerPrefab);
		
		UpdateCamera();
		blockyTimer.GetComponent<TimerBlockyNumbers>().StartTimer321(cam.transform.position+Vector3.up*5, ToolCanvas, true, 0.035f, onResume);
	}
	
	
	/// <summary>
	/// Linear search by id that returns null for an unknown id; getLevelPackIndex then yields -1.
	/// </summary>
	public LevelPack getLevelPack(int levelPackId)
	{
		foreach(LevelPack levelPack in levelPacksList)
		{
			if(levelPack.id==levelPackId)
			{
				return levelPack;
			}
		}
		return null;
	}
	
	public int getLevelPackIndex(int levelPackId)
	{
		LevelPack levelPack=getLevelPack(levelPackId);
		return levelPacksList.IndexOf(levelPack);
	}
	
	/// <summary>
	/// The pack found is used without a null check, so levelPackId must exist; an unknown level id
	/// returns null.
	/// </summary>
	public Level getLevel(int levelPackId, int levelId)
	{
		LevelPack levelPack=getLevelPack(levelPackId);
		foreach(Level level in levelPack.levelsList)
		{
			if(level.id==levelId)
			{
				return level;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Gives the level's position in its pack list, which menus and toasts show as index plus one;
	/// an unknown level id gives -1.
	/// </summary>
	public int getLevelIndex(int levelPackId, int levelId)
	{
		Level level=getLevel(levelPackId, levelId);
		return getLevelPack(levelPackId).levelsList.IndexOf(level);
	}
	
	/// <summary>
	/// Returns false only when the level is found and is not the pack's final entry. When the pack
	/// or level is not found, it returns true.
	/// </summary>
	public bool checkIfLevelLastInLevelPack(int levelPackId, int levelId)
	{
		bool result = true;
		foreach(LevelPack levelPack in levelPacksList)
		{
			if(levelPack.id==levelPackId)
			{
				foreach(Level level in levelPack.levelsList)
				{
					if(level.id==levelId)
					{
						int indexOfLevelInLevelPAck = levelPack.levelsList.IndexOf(level);
						if(indexOfLevelInLevelPAck<levelPack.levelsList.Count-1)
						{
							//current level is not last in level pack
							return false;
						}
						else
						{
							return true;
						}
					}
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Finds the level after the given one and loads it. After the last entry of pack 1 (id 15),
	/// the next level is the first entry of pack 2. After the last level of the final pack, it
	/// returns false and loads nothing. The level is unlocked or gated first, then the scenery is
	/// matched to the pack and the level is loaded with a toast.
	/// </summary>
	public bool LoadNextLevel(int levelPackId, int levelId)
	{
		bool lastInLevelPack = checkIfLevelLastInLevelPack(levelPackId, levelId);
		
		if(!lastInLevelPack || (lastInLevelPack 
		                        && levelPackId!=instance.levelPacksList[instance.levelPacksList.Count-1].id))//if last, then level pack should not be the last one
		{
			for(int i=0;i<levelPacksList.Count;i++)
			{
				LevelPack levelPack = levelPacksList[i];
				if(levelPack.id==levelPackId)
				{
					LevelPack nextLevelPack = levelPack;
					
					if(lastInLevelPack)//if it is the last level in the level pack then the next level will be the first level in next level pack
					{
						nextLevelPack = levelPacksList[i+1];
					}
					
					
					// Starts as the first level of nextLevelPack, and within the same pack is
					// replaced by the entry after levelId.
					Level nextLevel= nextLevelPack.levelsList[0];
					if(!lastInLevelPack)//take next level
					{
						for(int j=0;j<levelPack.levelsList.Count;j++)
						{
							Level level = levelPack.levelsList[j];
							if(level.id==levelId)
							{
								nextLevel = levelPack.levelsList[j+1];
								break;
							}
						}
					}
					
					//check if you need to unlock level
					//if you didn't unlock yet all levels
					//and you didn't unlock this level yet
					//and you don't have coins that could be used to unlock this level now
					if(!instance.global.LUnB&&
					   !instance.global.unLId.Contains(instance.getResourceLabyrinthLevelName
					                                   (nextLevelPack.id,nextLevel.id))
					   &&
					   instance.global.canUnL <= 0)
					{
						// Locked, with canUnL at 0 or below: the in-game unlock panel opens and
						// nothing loads.
						ToolCanvas.ActivateUnlockLevelPanelInGame();
						return false;
					}
					
					// Locked, with canUnL above 0: one is spent, the level key is added to unLId,
					// and the change is saved before the level loads. With LUnB set, both checks
					// are skipped.
					if(!instance.global.LUnB&&
					   !instance.global.unLId.Contains(instance.getResourceLabyrinthLevelName
					                                   (nextLevelPack.id,nextLevel.id))
					   &&
					   instance.global.canUnL > 0)
					{
						//subtract unlock coin
						instance.global.canUnL--;
						//add to unlocked levels
						instance.global.unLId.Add(instance.getResourceLabyrinthLevelName
						                          (nextLevelPack.id,nextLevel.id));
						
						//save global class
						Global.Save(global, true, true);
					}
					
					// The scenery follows the pack id. Because SetBackground returns early when
					// nothing changes, moving within a pack leaves the scenery alone.
					if(nextLevelPack.id == 1)
						instance.SetBackground(Background.Earth);
					else if(nextLevelPack.id == 2)
						instance.SetBackground(Background.Mars);
					else if(nextLevelPack.id == 3)
						instance.SetBackground(Background.ExperimentalLightBackground);
					else if(nextLevelPack.id == 4)
						instance.SetBackground(Background.FourthChapter);
					
					return LoadLevel(nextLevelPack.id, nextLevel.id, true, false);
				}
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Starts the tutorial at TouchLeftSide. The two touch panels are created once, moved to the
	/// first child index of the canvas so they render behind the other UI, and reused afterwards,
	/// with the second one starting hidden. Both pivots go to the left edge, and the message
	/// depends on controlsInverse.
	/// </summary>
	public void SetLevelAsTutorial()
	{
		isTutorial=true;
		currentTutorialStep=TutorialStep.TouchLeftSide;
				
		if(ToolCanvas.TutorialTouchPanel == null)
		{
			ToolCanvas.TutorialTouchPanel = 
				Instantiate(ToolCanvas.prefabTutorialTouchPanel);
			ToolCanvas.TutorialTouchPanel.transform.SetParent(ToolCanvas.transform, false);
			ToolCanvas.TutorialTouchPanel.transform.SetSiblingIndex(0);
			
			ToolCanvas.TutorialTouchPanel2 = 
				Instantiate(ToolCanvas.prefabTutorialTouchPanel);
			ToolCanvas.TutorialTouchPanel2.transform.SetParent(ToolCanvas.transform, false);
			ToolCanvas.TutorialTouchPanel2.transform.SetSiblingIndex(0);
			ToolCanvas.TutorialTouchPanel2.SetActive(false);
		}
		ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform>().pivot = new Vector2(0,0.5f);
		ToolCanvas.TutorialTouchPanel2.GetComponent<RectTransform>().pivot = new Vector2(0,0.5f);
		
		if(!instance.global.controlsInverse)
		{
			MessageText.Show(L.touchLeftScreenLeftThrust,false);
		}
		else
		{
			MessageText.Show(L.touchLeftScreenRightThrust,false);
		}
	}

	/// <summary>
	/// Each call advances one step. Left becomes right, and the panel pivot moves to the right
	/// edge. Right becomes both engines, with the second panel shown and both scaled to 0.4 width.
	/// Both engines becomes a close-up of the landing site. The close-up becomes a glide back to
	/// the rocket at standard size with the timer started. The last step closes the tutorial.
	/// Nothing happens outside the tutorial.
	/// </summary>
	public void SetNextTutorialStep()
	{
		if(isTutorial)
		{
			if(currentTutorialStep == TutorialStep.TouchLeftSide)
			{
				currentTutorialStep = TutorialStep.TouchRightSide;
				ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform>().pivot = new Vector2(1,0.5f);
				
				if(!instance.global.controlsInverse)
				{
					MessageText.Show(L.touchRightScreenRightThrust,false);
				}
				else
				{
					MessageText.Show(L.touchRightScreenLeftThrust,false);
				}
			}
			else
			if(currentTutorialStep == TutorialStep.TouchRightSide)
			{
				currentTutorialStep = TutorialStep.CanTurnOnBothEngines;
				
				ToolCanvas.TutorialTouchPanel2.SetActive(true);
				ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform>().localScale = new Vector2(0.4f, 1f);
				ToolCanvas.TutorialTouchPanel2.GetComponent<RectTransform>().localScale = new Vector2(0.4f, 1f);
				
				MessageText.Show(L.touchBothSidesTutorial,false);
			}
			else
			if(currentTutorialStep == TutorialStep.CanTurnOnBothEngines)
			{
				currentTutorialStep = TutorialStep.LandHereCameraClose;
				ToolCanvas.TutorialTouchPanel.SetActive(false);
				ToolCanvas.TutorialTouchPanel2.SetActive(false);
				// The (0, 3, 0) padding places the close-up view 3 units above the landing site.
				cameraPadding=new Vector3(0f,3f,0f);
				
				//focus camera on landing site for a second
				setCameraMovingToObject(LandingSite, cameraCloseUpSize);
				
				MessageText.Show(L.landRocketHere,false);
			}
			else
			if(currentTutorialStep == TutorialStep.LandHereCameraClose)
			{
				currentTutorialStep = TutorialStep.LandHereCameraUsual;
				
				MessageText.Show(L.landRocketLandingPlatform,false);
				
				cameraPadding=camerPaddingForRocket;
				
				//Focus camera on rocket
				setCameraMovingToObject(rocket.engineBlockGameObject, cameraStandartSize);
				
				// The level timer starts only at this step, after the close-up has finished.
				instance.Timer.StartTimer(true);
			}
			else if(currentTutorialStep == TutorialStep.LandHereCameraUsual)
			{
				CloseTutorial();
			}
			
		}
	}
	
	/// <summary>
	/// The null check skips panel destruction when the panels are already gone, so the method can
	/// run more than once.
	/// </summary>
	public void CloseTutorial()
	{
		isTutorial=false;
		
		if(ToolCanvas.TutorialTouchPanel != null)
		{
			Destroy(ToolCanvas.TutorialTouchPanel);
			ToolCanvas.TutorialTouchPanel=null;
			
			Destroy(ToolCanvas.TutorialTouchPanel2);
			ToolCanvas.TutorialTouchPanel2=null;
		}
		
		
		MessageText.Hide();
	}
	
	/// <summary>
	/// Tears down the current level and rocket, then instantiates the prefab and a rocket of the
	/// saved skin at the prefab's RocketPosition. It needs a LevelPrefabScript with RocketPosition
	/// set on the prefab. The camera goes back to following the engine block with the rocket
	/// padding. Steam is hidden on the play screen. In the light scenery, the light camera's
	/// background keeps its hue and saturation but gets brightness 0 in play and 6/255 elsewhere.
	/// </summary>
	public void LoadLevel(GameObject prefabOfLevel)
	{
		isLevelWon=false;
		
		if(loadedLevel!=null)
		{
			Destroy(loadedLevel.gameObject);
			loadedLevel=null;
		}
		
		if(RocketPosition!=null)
		{
			RocketPosition=null;
		}
		
		if(rocket!=null)
		{
			rocket.Destroy();
			rocket=null;
		}
		
		if(LandingSite!=null)
		{
			LandingSite=null;
		}
		
		loadedLevel = Instantiate(prefabOfLevel);
		
		LevelPrefabScript lps=loadedLevel.GetComponent<LevelPrefabScript>();
		RocketPosition = lps.RocketPosition;
		rocket = Instantiate(GetRocketPrefab(global.rocketSkin), RocketPosition.transform.position, Quaternion.identity).GetComponent<RocketScript>();
		rocket.RocketStartPosition=RocketPosition.transform.position;
		
		LandingSite = lps.LandingSite;
		
		cameraFocusObject=rocket.engineBlockGameObject;
		currentCameraState=CameraState.FocusOnObject;
		
		cameraPadding=camerPaddingForRocket;
		
		if(currentScreen==ScreenType.PlayScreen)
		{
			rocket.steamParticleObject.SetActive(false);
			rocket.steamParticleObject2.SetActive(false);
		}

		if(activeBackground == Background.ExperimentalLightBackground)
		{
			if(currentScreen==ScreenType.PlayScreen)
			{
				HSBColor color = new HSBColor(SpriteLightCamera.backgroundColor);
				color.b = 0f;
				SpriteLightCamera.backgroundColor = color.ToColor();
			}
			else
			{
				HSBColor color = new HSBColor(SpriteLightCamera.backgroundColor);
				color.b = 6/255f;
				SpriteLightCamera.backgroundColor = color.ToColor();
			}
		}
	}
	
	/// <summary>
	/// One prefab per skin; a skin not listed throws NotImplementedException.
	/// </summary>
	public GameObject GetRocketPrefab(RocketSkin rocketSkin)
	{
		switch(rocketSkin)
		{
		case RocketSkin.UsualSkin:
			return prefabRocketUsual;
		case RocketSkin.CosmicSkin:
			return prefabRocketCosmic;
		case RocketSkin.TelekineticSkin:
			return prefabRocketTelekinetic;
		case RocketSkin.RainbowSkin:
			return prefabRocketRainbow;
		case RocketSkin.SteamSkin:
			return prefabRocketSteam;
		case RocketSkin.AngelSkin:
			return prefabRocketAngel;
		default:
			throw new System.NotImplementedException("rocket type = " + rocketSkin);
		}
	}
	
	/// <summary>
	/// Replaces only the rocket, at the current RocketPosition, and leaves the level alone.
	/// cameraFocusObject is not updated here, so callers repoint it, as doWhenSettingsFinallyLoaded
	/// does.
	/// </summary>
	public void RecreateRocket(RocketSkin rocketType = RocketSkin.UsualSkin)
	{
		if(rocket!=null)
		{
			rocket.Destroy();
			rocket=null;
		}
		
		rocket = Instantiate(GetRocketPrefab(rocketType), RocketPosition.transform.position, Quaternion.identity).GetComponent<RocketScript>();
		rocket.RocketStartPosition=RocketPosition.transform.position;
	}
	
	/// <summary>
	/// Freezes x position and rotation so the rocket can only move vertically, and zeroes both
	/// thrust powers. It enables the Animator and lowers the thrust sound to 0.1. Two frames later,
	/// both engines are switched on if the workshop screen is still showing.
	/// </summary>
	public void SetRocketForWorkshopScreen()
	{
		rocket.steamParticleObject.SetActive(false);
		rocket.steamParticleObject2.SetActive(false);
		
		Rigidbody2D rb2d = rocket.RocketBody.GetComponent<Rigidbody2D>();
		rb2d.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
		
		rocket.thrustPower=0f;
		rocket.thrustPowerHardcore=0f;
		rocket.GetComponent<Animator>().enabled=true;
		
		StartCoroutine(EnableRocketThrustCoroutine(ScreenType.WorkshopScreen));
		
		
		rocket.audioSourceThrust.volume=.1f;
	}
	
	/// <summary>
	/// Waits two frames and then acts only if the screen is still the requested one and a rocket
	/// exists, so leaving the screen in the meantime cancels the effect.
	/// </summary>
	IEnumerator EnableRocketThrustCoroutine(ScreenType screenType)
	{
		yield return null;
		yield return null;
		
		if(currentScreen == screenType && rocket != null)
		{
			//enable both thrusts
			rocket.setLeftThrust(true);
			rocket.setRightThrust(true);
		}
	}
	
	public float GetCameraSizeAccordingToDeviceOrientation()
	{
		return GetCameraSizeAccordingToDeviceOrientation(currentLandscapeCameraSize);
	}
	
	/// <summary>
	/// In portrait, multiplies the size by the long/short side ratio, so the visible width in
	/// portrait equals the visible height in landscape. For example, 1080x1920 gives a factor of
	/// about 1.78, turning size 10 into about 17.8.
	/// </summary>
	public float GetCameraSizeAccordingToDeviceOrientation(float landscapeCameraSize)
	{
		float value = landscapeCameraSize;
		if(Screen.height > Screen.width)//portrait
		{
			float factor = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
			value=value*factor;	
		}
		return value;
	}
	
	/// <summary>
	/// Applies the same portrait factor to a perspective z distance, then scales it by the current
	/// landscape size relative to the menu size. For example, z -10 on a 1080x1920 screen becomes
	/// about -17.8, and with current size 8 against menu size 10 it ends near -14.2.
	/// </summary>
	public float GetPerspectiveCameraZCoordAccordingToDeviceOrientation(float initialCameraZPos)
	{
		float value = initialCameraZPos;
		if(Screen.height > Screen.width)//portrait
		{
			float factor = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
			value=value*factor;	
		}
		
		value*=(currentLandscapeCameraSize/cameraMenuSize);//if standartsize of camera is the biggest
		
		return value;
	}

	/// <summary>
	/// Per-frame order: back-key handling, then play input or continuing after a level ends, then
	/// main-menu idle and tap handling, then the camera, the parallax planes and the compass. The
	/// camera is updated before the planes, so they follow this frame's camera position.
	/// </summary>
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)
		   ||Input.GetButtonDown("Cancel"))
		{
			// On the main menu Escape or Cancel quits the application. Elsewhere it acts like the
			// back button when that button is showing or the game is paused, and the rest of this
			// Update is skipped.
			if(currentScreen==ScreenType.MainMenuScreen)
			{
				Application.Quit();
			}
			else
			if(ToolCanvas.BackButton.isActiveAndEnabled || currentScreen == ScreenType.PlayPausedScreen)
			{
				ToolCanvas.BackButtonTouched();
				return;
			}
		}
		
		if(currentScreen==ScreenType.PlayScreen)
		{
			// Thrust is gathered only while the rocket is intact, the level is not won and no
			// countdown object exists.
			if(!rocket.isRocketExploded && !isLevelWon && blockyTimer==null)
			{
				bool left=false;
				bool right=false;

				// A press over the back button gives no thrust. Every other source is OR-ed
				// together: touches and the mouse split the screen at half width (exactly half
				// counts as left), A or Left Arrow means left and D or Right Arrow means right,
				// and the joystick axes and buttons count by sign.
				if(!IsPointerOverUIBackButtonObject(Input.mousePosition))
				{
					for(int i= 0; i<Input.touchCount; i++)
					{	
					if(Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary)
						{
							if(Input.GetTouch(i).position.x<=(Screen.width/2))
							{	left=true;			}
							else
							{	right=true;}
						}
					}

					if (Input.GetMouseButtonDown (0) || Input.GetMouseButton (0))
						{
						if(Input.mousePosition.x<=(Screen.width/2))
						{	left=true;			}
						else
						{	right=true;}
					}
					
					
					//keys A and left arrow act like a finger on the left,
					//keys D and right arrow act like a finger on the right
					if(Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)|| Input.GetKey(KeyCode.LeftArrow))
					{
						left=true;
					}
					if(Input.GetKeyDown(KeyCode.D)|| Input.GetKey(KeyCode.D)|| Input.GetKeyDown(KeyCode.RightArrow)|| Input.GetKey(KeyCode.RightArrow))
					{
						right=true;
					}
					
					if(Input.GetAxis("joystick X axis")<0.0f || Input.GetAxis("joystick axis 3")<0.0f || Input.GetAxis("joystick axis 5")<0.0f || Input.GetButton("joystick button 2") || Input.GetButton("joystick button 4"))
					{
						left=true;
					}
					
					if(Input.GetAxis("joystick X axis")>0.0f || Input.GetAxis("joystick axis 3")>0.0f || Input.GetAxis("joystick axis 5")>0.0f || Input.GetButton("joystick button 3") || Input.GetButton("joystick button 5"))
					{
						right=true;
					}
				}	

				// customKeyDown marks the goal of the current step as met: left for the first
				// step, right for the second, both for the third, and either side during the
				// close-up once the camera has settled. Input is then masked so only the side
				// being taught reaches the engines. Nothing is let through during the close-up,
				// the glide back or the both-engines step.
				if(isTutorial)
				{
					bool customKeyDown=false;
					if(currentTutorialStep==TutorialStep.TouchLeftSide
					   && left)
						customKeyDown=true;
					else if(currentTutorialStep==TutorialStep.TouchRightSide
					        && right)
						customKeyDown=true;
					else if(currentTutorialStep==TutorialStep.CanTurnOnBothEngines
					        && right && left)
						customKeyDown=true;
					else if(currentTutorialStep==TutorialStep.LandHereCameraClose
					        && (currentCameraState == CameraState.FocusOnObject)
					        && (right || left))
						customKeyDown=true;
					
					
					//disables the key if we are switching between camera close pulling and usual pulling
					if((currentTutorialStep==TutorialStep.LandHereCameraClose)
					   || (currentTutorialStep==TutorialStep.LandHereCameraUsual && currentCameraState==CameraState.MovingToObject))
					{
						left=false;
						right=false;
					}else
						if(currentTutorialStep==TutorialStep.TouchLeftSide)
					{
						right=false;
					}else
						if(currentTutorialStep==TutorialStep.TouchRightSide)
					{
						left=false;
					}else
						if(currentTutorialStep==TutorialStep.CanTurnOnBothEngines)
					{
						left=false;
						right=false;
					}
					
					
					if(customKeyDown)
					{
						SetNextTutorialStep();
					}
				}
				
				// Inversion swaps sides only after the tutorial checks, so the tutorial judges
				// physical screen halves while the rocket receives swapped engines.
				if(instance.global.controlsInverse)
				{
					bool wasLeft=left;
					left=right;
					right=wasLeft;
				}
				
				rocket.setLeftThrust(left);
				rocket.setRightThrust(right);
			}
			else
			if(((Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) ||
			    (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !IsPointerOverUIObject(Input.mousePosition))
			    ||  (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject(Input.mousePosition)))
			   )
			{
				// Reached when the rocket has exploded, the level is won or the countdown is
				// running. Any key other than a mouse button, or a new touch or left click off the
				// UI, continues. After a win the next level loads; after an explosion the level
				// restarts with isRestart true, so the first level skips the tutorial. During the
				// countdown nothing happens.
				if(isLevelWon)
				{
					LoadNextLevel(currentLevelPackId, currentLevelId);
				}else
					if(rocket.isRocketExploded && !isLevelWon)
				{
					LoadLevel(currentLevelPackId, currentLevelId, false, true);
				}	
			}	
		}
		
		if(currentScreen==ScreenType.MainMenuScreen)
		{
			// The idle timer counts only while the title is hidden, settings are loaded, the
			// settings button is visible and no mouse button or touch is held. After 5 seconds,
			// the title is shown and FadeOutMainMenuUI is started by name so a later press can
			// stop it.
			if(lcTitleMeshScript.gameObject.activeSelf==false && 
			   globalLoaded && ToolCanvas.SettingsButton.gameObject.activeSelf == true &&!Input.GetMouseButton(0) && Input.touchCount==0)
			{
				gameTitleHiddenTime+=Time.deltaTime;
				if(gameTitleHiddenTime>=5f)
				{
					lcTitleMeshScript.Show(new Color(1,1,1,0),new Color(1,1,1,1),2f,1f);
					StartCoroutine("FadeOutMainMenuUI");
				}
			}
			
			// A press counts when settings are loaded and either Space, Enter, keypad Enter or a
			// left click happened with no F8 or F9 going down in the same frame, or a new touch
			// began, or Submit was pressed. Because && binds tighter than ||, the F8/F9 exclusion
			// covers only the keyboard and mouse part.
			if(globalLoaded &&
			   ((Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter) || Input.GetMouseButtonDown (0))
			   &&(!(Input.GetKeyDown (KeyCode.F8)||
			        Input.GetKeyDown (KeyCode.F9)))
			   ||
			   ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			    || Input.GetButtonDown("Submit")
			    ))
			   )
			{
				
				// While the title shows, a press only dismisses it and restores the buttons and
				// the message text to full alpha. Otherwise, a press off the UI starts play.
				if(lcTitleMeshScript.gameObject.activeSelf==true)
				{
					lcTitleMeshScript.Hide();
					gameTitleHiddenTime=0f;
					
					StopCoroutine("FadeOutMainMenuUI");
					
					ToolCanvas.AboutButton.gameObject.SetActive(true);
					ToolCanvas.SettingsButton.gameObject.SetActive(true);
					
					if(MessageText.IsActive())
					{
						MessageText.selfObj.SetActive(true);
					}
					
					ToolCanvas.AboutButton.GetComponent<CanvasGroup>().alpha=1f;
					ToolCanvas.SettingsButton.GetComponent<CanvasGroup>().alpha=1f;
					ToolCanvas.WorkshopButton.GetComponent<CanvasGroup>().alpha=1f;
					
					MessageText.selfObj.GetComponent<CanvasGroup>().alpha=1f;
				}
				else
				{
					if(!IsPointerOverUIObject(Input.mousePosition))//it's the detection for the cases when the user wants to touch play button or not
					{
						ToolCanvas.PlayButtonTouched();
					}
				}
			}
		}
		
		UpdateCamera();

		//update parallax background
		float scaleX = 9;
		float scaleY = 25;

		//Fourth chapter has different parameters
		if(activeBackground==Background.FourthChapter)
		{
			scaleX = 11f;
			scaleY = 4.5f;
		}

		// Each deeper plane divides by 1.5 times more. With scales 9 and 25, plane 1 uses 9 and
		// 25, plane 2 uses 13.5 and 37.5, and planes 3 and 4 use 20.25 and 56.25. Plane 1
		// therefore shifts most against the camera, while plane 5 follows the camera exactly.
		float bpp1 = scaleX; // background plane parameter 1
		float bpp2 = scaleY; // background plane parameter 2
		float bpp3 = bpp1 * 1.5f; // background plane parameter 3
		float bpp4 = bpp2 * 1.5f; // background plane parameter 4
		float bpp5 = bpp3 * 1.5f; // background plane parameter 5
		float bpp6 = bpp4 * 1.5f; // background plane parameter 6
		
		//The boundaries that user can drag and scroll the level
		float xLim = (17 * scaleX);
		float yLim = (6.5f * scaleY);
		if(activeBackground==Background.FourthChapter)
		{
			xLim = (35 * scaleX);
			yLim = (150 * scaleY);
		}
		
		//that the levels can be free and aren't restricted to strong limits we will additionally set limits to borders and make them touchable
		float xLimA = xLim + (2.5f * scaleX);
		float yLimA = yLim + (1f * scaleY);
		
		// Inside ±xLim the camera x is used as is; beyond it, only a tenth of the overshoot is
		// added, capped at ±xLimA. With scaleX 9, xLim is 153 and xLimA is 175.5, so a camera at x
		// 200 gives posX 157.7 and puts plane 1 at 200 - 157.7/9 ≈ 182.5. The y axis works the
		// same way with 162.5 and 187.5.
		float posX = Mathf.Clamp(this.transform.position.x, -xLim, xLim);
		if(Mathf.Abs(this.transform.position.x) > xLim)
		{
			posX = Mathf.Clamp(posX + (this.transform.position.x - posX) / 10f, -xLimA, xLimA);
		}
		
		float posY = Mathf.Clamp(this.transform.position.y, -yLim, yLim);
		if(Mathf.Abs(this.transform.position.y) > yLim)
		{
			posY = Mathf.Clamp(posY + (this.transform.position.y - posY) / 10f, -yLimA, yLimA);
		}
		
		//The new position that will be better acording to the main camera, moving effect will be shown by diving by parameter
		backgroundPlane1.transform.position = new Vector3(this.transform.position.x - posX / bpp1, 
		                                                  this.transform.position.y - posY / bpp2, backgroundPlane1.transform.position.z);
		backgroundPlane2.transform.position = new Vector3(this.transform.position.x - posX / bpp3, 
		                                                  this.transform.position.y - posY / bpp4, backgroundPlane2.transform.position.z);
		backgroundPlane3.transform.position = new Vector3(this.transform.position.x - posX / bpp5, 
		                                                  this.transform.position.y - posY / bpp6, backgroundPlane3.transform.position.z);

		// The sky quad is scaled to fill the orthographic view exactly: height is twice the size,
		// and width is that times the screen aspect ratio.
		skyObject.transform.localScale = new Vector3(cam.orthographicSize * 2f * ((float)Screen.width / (float)Screen.height), cam.orthographicSize * 2f, 1f);


		//The new position that will be better acording to the main camera, moving effect will be shown by diving by parameter
		backgroundPlane4.transform.position = new Vector3(this.transform.position.x - posX / bpp5, 
		                                                  this.transform.position.y - posY / bpp6, 
		                                                  backgroundPlane4.transform.position.z);

		backgroundPlane5.transform.position = new Vector3(transform.position.x, transform.position.y,
		                                                  backgroundPlane5.transform.position.z);




		
		// The fourth chapter's own planes get the same parallax, computed with scales 11 and 4.5
		// and limits 385 and 675.
		if(activeBackground==Background.FourthChapter)
		{
		//Fourth chapter backround
			backgroundPlane1FourthCh.transform.position = new Vector3(this.transform.position.x - posX / bpp1, 
				                                                  this.transform.position.y - posY / bpp2, backgroundPlane1FourthCh.transform.position.z);
			backgroundPlane2FourthCh.transform.position = new Vector3(this.transform.position.x - posX / bpp3, 
				                                                  this.transform.position.y - posY / bpp4, backgroundPlane2FourthCh.transform.position.z);
			backgroundPlane3FourthCh.transform.position = new Vector3(this.transform.position.x - posX / bpp5, 
				                                                  this.transform.position.y - posY / bpp6, backgroundPlane3FourthCh.transform.position.z);
			
			skyObjectFourthCh.transform.localScale = new Vector3(cam.orthographicSize * 2f * ((float)Screen.width / (float)Screen.height), cam.orthographicSize * 2f, 1f);
			
			
			//The new position that will be better acording to the main camera, moving effect will be shown by diving by parameter
			backgroundPlane4FourthCh.transform.position = new Vector3(this.transform.position.x - posX / bpp5, 
				                                                  this.transform.position.y - posY / bpp6, 
				                                                  backgroundPlane4FourthCh.transform.position.z);
			
			backgroundPlane5FourthCh.transform.position = new Vector3(transform.position.x, transform.position.y,
				                                                  backgroundPlane5FourthCh.transform.position.z);
			
			
			
			
			backgroundPlane5.transform.position = new Vector3(transform.position.x, transform.position.y, backgroundPlane5.transform.position.z);
		}

		//compass arrow pointing from the rocket to the landing site
		if(global.showCompass && !rocket.isRocketExploded && LandingSite != null && rocket.compassArrow != null && rocket.compassArrowRenderer != null)
		{
			// The compass appears only with the setting on, an intact rocket, a landing site and
			// an arrow. The arrow sits 11.9 units from the rocket along the ray to the site and is
			// rotated to the ray's angle. Alpha rises linearly from 0 at 11.9 units to 1 at 60
			// units, so 35.95 units gives 0.5. Beyond 70 units the colour blends toward blue and
			// is fully blue from 270 units on, because Color.Lerp clamps.
			rocket.compassArrow.SetActive(true);

			Ray2D compassRay = new Ray2D(rocket.RocketBody.transform.position, LandingSite.transform.position - rocket.RocketBody.transform.position);
			float arrowDistance = 11.900001f;
			float arrowAngle = Mathf.Atan2(compassRay.direction.y, compassRay.direction.x) * Mathf.Rad2Deg;
			rocket.compassArrow.transform.position = compassRay.GetPoint(arrowDistance);
			rocket.compassArrow.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, arrowAngle));

			float distanceToLandingSite = ((Vector2)LandingSite.transform.position - (Vector2)rocket.RocketBody.transform.position).magnitude;
			float fullAlphaDistance = 60f;
			float arrowAlpha = Mathf.Clamp((distanceToLandingSite - arrowDistance) / (fullAlphaDistance - arrowDistance), 0f, 1f);

			Color arrowColor = new Color(1f, 0.4392157f, 0.2509804f);
			float farColorStart = fullAlphaDistance + 10f;
			float farColorEnd = farColorStart + 200f;
			if(distanceToLandingSite > farColorStart)
			{
				Color farColor = Color.blue;
				arrowColor = Color.Lerp(arrowColor, farColor, (distanceToLandingSite - farColorStart) / (farColorEnd - farColorStart));
			}

			Color compassColor = new Color(arrowColor.r, arrowColor.g, arrowColor.b, arrowAlpha);
			rocket.compassArrowRenderer.color = compassColor;

			// The text sits 2 units nearer the rocket than the arrow, shows distance and speed
			// truncated to integers on separate lines when both are on, and shares the arrow's
			// faded colour.
			if(global.showCompassSpeed || global.showCompassDistance)
			{
				CompassText.gameObject.SetActive(true);
				CompassText.transform.position = compassRay.GetPoint(arrowDistance - 2f);

				if(global.showCompassDistance)
				{
					CompassText.text = ((int)distanceToLandingSite).ToString();
				}
				if(global.showCompassSpeed)
				{
					CompassText.text = (global.showCompassDistance ? CompassText.text + "\n" : string.Empty) + (int)rocket.speed + "/" + L.secondShort;
				}

				CompassText.color = compassColor;
			}
			else
			{
				CompassText.gameObject.SetActive(false);
			}
		}
		else if(rocket.compassArrow != null)
		{
			// When the compass is off, the rocket has exploded or the site is missing, the arrow
			// and text are hidden. A rocket without an arrow leaves both untouched.
			rocket.compassArrow.SetActive(false);
			CompassText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fades the About, Settings and Workshop buttons and the message text linearly from alpha 1 to
	/// 0 over one second of scaled time. Afterwards only About, Settings and an active message text
	/// are deactivated; Workshop stays active at alpha 0. StopCoroutine by name only stops
	/// coroutines started by name, which is why Update starts this one with a string.
	/// </summary>
	IEnumerator FadeOutMainMenuUI()
	{
		CanvasGroup aboutButtonCG=ToolCanvas.AboutButton.GetComponent<CanvasGroup>();
		CanvasGroup settingsButtonCG=ToolCanvas.SettingsButton.GetComponent<CanvasGroup>();
		CanvasGroup workshopButtonCG=ToolCanvas.WorkshopButton.GetComponent<CanvasGroup>();
		
		CanvasGroup messageTextCG=MessageText.selfObj.GetComponent<CanvasGroup>();
		
		float startAlpha=1f;
		float endAlpha=0.0f;
		float duration=1f;
		float elapsed=0f;
		while(elapsed<duration)
		{
			elapsed+=Time.deltaTime;
			float normalisedTime=Mathf.Clamp(elapsed/duration,0f,1f);
			
			aboutButtonCG.alpha=Mathf.Lerp(startAlpha,endAlpha,normalisedTime);
			settingsButtonCG.alpha=Mathf.Lerp(startAlpha,endAlpha,normalisedTime);
			workshopButtonCG.alpha=Mathf.Lerp(startAlpha,endAlpha,normalisedTime);
			
			messageTextCG.alpha=Mathf.Lerp(startAlpha,endAlpha,normalisedTime);
			
			yield return null;
		}
		
		ToolCanvas.AboutButton.gameObject.SetActive(false);
		ToolCanvas.SettingsButton.gameObject.SetActive(false);
		
		if(MessageText.IsActive())
		{
			MessageText.selfObj.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Raycasts all UI under the point through the current EventSystem and returns true on any hit;
	/// each call allocates fresh event data and a fresh list.
	/// </summary>
	bool IsPointerOverUIObject(Vector2 point) {
		PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
		eventDataCurrentPosition.position = point;
		List<RaycastResult> results = new List<RaycastResult>();
		UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		
		return results.Count > 0;
	}

	PointerEventData eventDataCurrentPosition = null;
	List<RaycastResult> raycastResults = new List<RaycastResult>();
	/// <summary>
	/// Same raycast as above, but the event data and result list are kept in fields and reused
	/// across frames. It returns true only when the back button itself is among the hits.
	/// </summary>
	bool IsPointerOverUIBackButtonObject(Vector2 point) {
		if (eventDataCurrentPosition == null)
			eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		
		eventDataCurrentPosition.position = point;
		raycastResults.Clear();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, raycastResults);
		if (raycastResults.Count > 0) 
		{
			for (int u = 0; u < raycastResults.Count; u++) 
			{				
				if(raycastResults [u].gameObject == ToolCanvas.BackButton.gameObject)
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// In FocusOnObject, the portrait-corrected size is applied on every call, so orientation
	/// changes are picked up. The camera sits at the focus position plus the z offset, the padding
	/// and any shake. In MovingToObject the glide step runs, and a perspective camera gets its z
	/// reset. The bottom clamp always runs last.
	/// </summary>
	public void UpdateCamera()
	{
		if(currentCameraState==CameraState.FocusOnObject)
		{
			SetMainCameraOrthographicSize(GetCameraSizeAccordingToDeviceOrientation());
			
			
			float initialCameraZPos=cameraZPosition;
			if(!cam.orthographic)
			{
				initialCameraZPos=GetPerspectiveCameraZCoordAccordingToDeviceOrientation(initialCameraZPos);
			}
			
			//fly at the initial z position
			cam.transform.position= 
				cameraFocusObject.transform.position
					+ new Vector3(0,0,initialCameraZPos)
					+ cameraPadding
					+ (isCameraShaking?Shake():new Vector3());
		}else if(currentCameraState==CameraState.MovingToObject)
		{
			UpdateCameraMovingToObject();
			
			if(!cam.orthographic)
			{
				float initialCameraZPos = cameraZPosition + cameraFocusObject.transform.position.z;

				initialCameraZPos=GetPerspectiveCameraZCoordAccordingToDeviceOrientation(initialCameraZPos);
				
				
				//move camera to initial z position
				cam.transform.position=
					new Vector3(cam.transform.position.x 
					            , cam.transform.position.y
					            , initialCameraZPos);
			}
			
		}
		
		// Keeps the lower edge of the view at or above the bottom clouds. For example, with size
		// 10 and clouds at y -20, a camera at y -25 is lifted to -10.
		if(cam.transform.position.y-cam.orthographicSize<cloudsBottomInitialPos.y)
		{
			cam.transform.position=new Vector3(cam.transform.position.x,
			                                   cloudsBottomInitialPos.y+cam.orthographicSize,
			                                   cam.transform.position.z);
		}
	}

	/// <summary>
	/// The target is the focus position plus padding, raised so the target view stays above the
	/// clouds. The step fraction is speed × deltaTime / distance, giving constant speed: speed 20,
	/// deltaTime 0.016 and distance 10 give 0.032, a move of 0.32 units. If one step would
	/// overshoot, Lerp clamps at 1. Within 0.01 units the state returns to FocusOnObject at the
	/// final size. Vector2.Lerp drops z, so z becomes cameraZPosition.
	/// </summary>
	public void UpdateCameraMovingToObject()
	{
		if(currentCameraState==CameraState.MovingToObject)
		{
			Vector3 camFP=cameraFocusObject.transform.position+cameraPadding;
			if(camFP.y - GetCameraSizeAccordingToDeviceOrientation(cameraFocusSize) < cloudsBottomInitialPos.y)
			{
				camFP=new Vector3(camFP.x, 
				                  cloudsBottomInitialPos.y + GetCameraSizeAccordingToDeviceOrientation(cameraFocusSize) ,
				                  camFP.z);
			}

			float distance=Vector2.Distance(cam.transform.position,camFP);
			
			//if too close, then assume the camera is in position
			float closeEnough=0.01f;
			if(distance>closeEnough)
			{
				//divide by the distance to make the speed constant, because the closer you get, the slower should be the speed
				float fraction=cameraSpeed*Time.deltaTime/distance;
                cam.transform.position=(Vector3)Vector2.Lerp(cam.transform.position,camFP, fraction)
										+ new Vector3(0,0,cameraZPosition);
				
				currentLandscapeCameraSize=Mathf.Lerp(currentLandscapeCameraSize, cameraFocusSize, fraction);
				SetMainCameraOrthographicSize(GetCameraSizeAccordingToDeviceOrientation());
			}
			else
			{
				currentCameraState=CameraState.FocusOnObject;
				currentLandscapeCameraSize=cameraFocusSize;
				SetMainCameraOrthographicSize(GetCameraSizeAccordingToDeviceOrientation());
			}
		}
	}
	/// <summary>
	/// Only records the glide target and speed; UpdateCamera performs the motion each frame, and
	/// cameraSpeed keeps this value afterwards.
	/// </summary>
	public void setCameraMovingToObject(GameObject focusObject, float camFocusSize, float cameraSpeed)
	{
		cameraFocusObject=focusObject;
		cameraFocusSize=camFocusSize;
		currentCameraState=CameraState.MovingToObject;
		this.cameraSpeed=cameraSpeed;
	}
	public void setCameraMovingToObject(GameObject focusObject, float camFocusSize)
	{
		setCameraMovingToObject(focusObject,camFocusSize,cameraDefaultSpeed);
	}
	
	/// <summary>
	/// Calling this during a shake restarts it from zero elapsed time with a new noise start.
	/// </summary>
	public void StartShake()
	{
		isCameraShaking=true;
		
		shakeElapsed=0f;
		shakeRandomStart=Random.Range(-1000f,1000f);
	}
	
	/// <summary>
	/// Each noise sample v becomes v × 2 - 1 and is scaled by magnitude and a damper. The damper
	/// stays at 1 for the first half of the duration and then falls linearly to 0: it is 1 at 25
	/// percent and 0.5 at 75 percent. On the call that reaches the duration the offset is already
	/// zero, and shaking stops.
	/// </summary>
	Vector3 Shake()
	{
		float ofsetX=0f;
		float ofsetY=0f;

		if(shakeElapsed<shakeDuration)
		{
			shakeElapsed+=Time.deltaTime;
			
			float complete=shakeElapsed/shakeDuration;
			float damper=1.0f-Mathf.Clamp(2.0f*complete-1.0f,0.0f,1.0f);
			
			float alpha=shakeRandomStart+shakeSpeed*complete;
			
			ofsetX=Util.Noise.GetNoise(alpha,0,0)*2f-1f;
			ofsetY=Util.Noise.GetNoise(0,alpha,0)*2f-1f;
			
			ofsetX*=shakeMagnitude*damper;
			ofsetY*=shakeMagnitude*damper;
		}
		
		if(shakeElapsed>=shakeDuration)
		{
			isCameraShaking=false;
		}
		
		
		return new Vector3(ofsetX, ofsetY, 0);
	}
	
	
	//needed for SetBlur Coroutine, since BlurOptimizedScript is disabled when going from blurred into sharp version of backgrounds
	void setBlurActivated(bool enabled)
	{
		// While blurred, the active sun's cloud particles and the bottom cloud tiles are paused
		// and updateBackground is cleared; unblurring resumes them and sets it again.
		blurOptimized.enabled=enabled;
		updateBackground=!enabled;
		
		foreach(ParticleSystem ps in sunScript.cloudsList)
		{
			if(enabled)
			{
				ps.Pause();
			}
			else
			{
				ps.Play();
			}
		}
		
		for(int i=0;i<CloudsBottomTiling.transform.childCount;i++)
		{
			ParticleSystem ps=CloudsBottomTiling.transform.GetChild(i).GetComponent<ParticleSystem>();
			if(enabled)
			{
				ps.Pause();
			}
			else
			{
				ps.Play();
			}
		}
		
	}
	
	/// <summary>
	/// Instant switch with no delay: enabling jumps from 0 to blurSizeDefault, and disabling goes
	/// from blurSizeDefault to 0.
	/// </summary>
	public void setBlur(bool enabled)
	{
		float startBlurSize=0f;
		float finalBlurSize=blurSizeDefault;
		
		if(!enabled)
		{
			startBlurSize=blurSizeDefault;
			finalBlurSize=0f;
		}
		
		setBlur(enabled, startBlurSize, finalBlurSize, 0, 0);
		
	}
	
	public void setBlur(bool enabled, float startBlurSize, float finalBlurSize, float transitionTime, float delay)
	{
		StartCoroutine(setBlurCoroutine(enabled, startBlurSize, finalBlurSize, transitionTime, delay));
	}
	
	/// <summary>
	/// Timing uses realtimeSinceStartup, so the delay and the fade run even while Time.timeScale is
	/// 0. Enabling switches the blur on before the ramp; disabling switches it off only after the
	/// final size is set. With delay and transition both 0, the coroutine has no yields and
	/// finishes inside StartCoroutine. Example: delay 0.5 s and transition 1 s from 0 to 3 give
	/// size 1.5 at 1.0 s.
	/// </summary>
	IEnumerator setBlurCoroutine(bool active, float startBlurSize, float finalBlurSize, float transitionTime, float delay)
	{
		if(delay>0 || transitionTime>0)
		{
			yield return null;
		}
		
		float elapsed=0;
		
		float time = Time.realtimeSinceStartup;
		while(elapsed<delay)
		{
			elapsed=Time.realtimeSinceStartup-time;
			yield return null;
		}
		
		if(active)
		{
			
			instance.setBlurActivated(true);
		}
		
		blurOptimized.blurSize=startBlurSize;
		while(elapsed-delay<transitionTime)
		{
			elapsed=Time.realtimeSinceStartup-time;
			blurOptimized.blurSize=Mathf.Lerp(startBlurSize, finalBlurSize, (elapsed-delay)/transitionTime);
			yield return null;
		}
		// With transitionTime 0 the loop does not run, so the final size is set here.
		blurOptimized.blurSize=finalBlurSize;
		
		
		if(!active)
		{
			instance.setBlurActivated(false);
		}
	}
	
	
	
	/// <summary>
	/// levelPackNumber is a list index, not an id. TryGetValue overwrites time with 0 when the key
	/// is missing, so only stored positive times count as completed.
	/// </summary>
	public bool checkIfLastLevelInLevelPackIsCompleted(int levelPackNumber, bool hardcore)
	{
		float time=-1f;
		
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		if(hardcore)
		{
			bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
		}
		
		
		bestTimesLevelsLD.TryGetValue(
			instance.getResourceLabyrinthLevelName(
				instance.levelPacksList[levelPackNumber].id,
				instance.levelPacksList[levelPackNumber].levelsList[instance.levelPacksList[levelPackNumber].levelsList.Count-1].id),
			out time);
		
		return (time>0);
	}
	
	public bool checkIfLastLevelInLevelPackIsCompleted(int levelPackNumber)
	{
		return checkIfLastLevelInLevelPackIsCompleted(levelPackNumber, instance.global.hardcore);
	}
	
	/// <summary>
	/// levelNumber is a position in the pack's list, and the table follows global.hardcore.
	/// </summary>
	public bool checkIfLevelInLevelPackIsCompleted(int levelPackNumber, int levelNumber)
	{
		float time=-1f;
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		if(instance.global.hardcore)
		{
			bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
		}
		
		
		bestTimesLevelsLD.TryGetValue(
			instance.getResourceLabyrinthLevelName(
				instance.levelPacksList[levelPackNumber].id,
				instance.levelPacksList[levelPackNumber].levelsList[levelNumber].id),
			out time);
		
		return (time>0);
	}
	
	/// <summary>
	/// Reads the normal table whatever global.hardcore says.
	/// </summary>
	public bool checkIfLastLevelInLevelPackIsCompletedOnNormal(int levelPackNumber)
	{
		float time=-1f;
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		bestTimesLevelsLD.TryGetValue(
			instance.getResourceLabyrinthLevelName(
				instance.levelPacksList[levelPackNumber].id,
				instance.levelPacksList[levelPackNumber].levelsList[instance.levelPacksList[levelPackNumber].levelsList.Count-1].id),
			out time);

		return (time>0);
	}
	
	/// <summary>
	/// Counts positive times for each level of the pack at this list index, using the table chosen
	/// by global.hardcore.
	/// </summary>
	public int getNumberOfCompletedLevelsInLevelPack(int levelPackNumber)
	{
		int levelsCompleted=0;
		foreach(Level level in instance.levelPacksList[levelPackNumber].levelsList)
		{
			float time=-1f;
			Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
			if(instance.global.hardcore)
			{
				bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
			}
			
			
			bestTimesLevelsLD.TryGetValue(instance
			    .	getResourceLabyrinthLevelName(instance
			                                      .	levelPacksList[levelPackNumber]
			                                      	.	id,level.id),
			                              out time);
			
			if(time>0)
				levelsCompleted++;
		}
		
		return levelsCompleted;
	}


	/// <summary>
	/// Adds normal and hardcore completions for every pack from the given Global, so a level
	/// finished in both modes counts twice.
	/// </summary>
	public int GetOverallNumberOfLevelsCompletedNormalAndHardcore(Global globalInstance)
	{
		int num = 0;
		for (int i = 0; i < instance.levelPacksList.Count; i++) {
			num+=getNumberOfCompletedLevelsInLevelPack(globalInstance, i, false);
			num+=getNumberOfCompletedLevelsInLevelPack(globalInstance, i, true);
		}
		return num;
	}
	
	/// <summary>
	/// Same count as the overload above, but it reads the Global passed in and the table chosen by
	/// the flag; the level list still comes from instance.
	/// </summary>
	public int getNumberOfCompletedLevelsInLevelPack(Global globalInstance, int levelPackNumber, bool hardcore)
	{
		int levelsCompleted=0;
		foreach(Level level in instance.levelPacksList[levelPackNumber].levelsList)
		{
			float time=-1f;
			Dictionary<string, float> bestTimesLevelsLD=globalInstance.bestTimesLevels;
			if(hardcore)
			{
				bestTimesLevelsLD=globalInstance.bestTimesLevelsHardcore;
			}
			
			
			bestTimesLevelsLD.TryGetValue(instance
			     .	getResourceLabyrinthLevelName(instance
			                                      .	levelPacksList[levelPackNumber]
			                                      	.	id,level.id),
			                              out time);
			
			if(time>0)
				levelsCompleted++;
		}
		
		return levelsCompleted;
	}



	/// <summary>
	/// Checks the final entry of the final pack; with the catalogue built by SetLevels that is pack
	/// 4's last level, key "04-08".
	/// </summary>
	public bool checkLastLevelInLastChapterCompleted(bool hardcore)
	{
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		if(hardcore)
		{
			bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
		}

		Level lastLevel = instance.levelPacksList[instance.levelPacksList.Count-1].levelsList[instance.levelPacksList[instance.levelPacksList.Count-1].levelsList.Count-1];
		float time=-1f;
		
		bestTimesLevelsLD.TryGetValue(instance
			.	getResourceLabyrinthLevelName(instance
				.	levelPacksList[instance.levelPacksList.Count-1]
			                              	.	id,lastLevel.id),
			                              out time);
		
		if(time>0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the stored time from the current mode's table, or -1 when no time is stored.
	/// </summary>
	public float getBestLevelTime(int levelPackId, int levelId)
	{
		float time;
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		if(instance.global.hardcore)
		{
			bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
		}
		
		if(bestTimesLevelsLD.
		   TryGetValue(
			getResourceLabyrinthLevelName(levelPackId, levelId), 
			out time))
		{
			return time;
		}
		return -1f;
	}
	
	/// <summary>
	/// A time of 0 is rejected. A first-ever time is added and saved but returns false, after
	/// logging a "Won(Level:FailCount)" event with the fail count so far (0 when none). An existing
	/// record returns true only when it is beaten or was 0 or below. Keys are built inline in the
	/// same format as getResourceLabyrinthLevelName.
	/// </summary>
	public bool setBestLevelTime(int levelPackId, int levelId, float time)
	{
		if(time==0)
		{
			Debug.Log("time == 0 - this should not happen");
			return false;
		}
		
		float timeOld;
		Dictionary<string, float> bestTimesLevelsLD=instance.global.bestTimesLevels;
		Dictionary<string, int> failedCountLevelsLD=instance.global.failedCountLevels;
		if(instance.global.hardcore)
		{
			bestTimesLevelsLD=instance.global.bestTimesLevelsHardcore;
			failedCountLevelsLD=instance.global.failedCountLevelsHardcore;
		}
		
		bool timeExists=bestTimesLevelsLD.
		    TryGetValue(
			getResourceLabyrinthLevelName(levelPackId, levelId), 
			out timeOld);
		
		if(!timeExists)
		{
			bestTimesLevelsLD.Add(
				levelPackId.ToString("00") + "-" + levelId.ToString("00"), 
				time);
			
			Global.Save(global, true, true);
			
			int failCount=0;
			failedCountLevelsLD.TryGetValue(getResourceLabyrinthLevelName(levelPackId, levelId),out failCount);
			instance.gaLogEvent("Won(Level:FailCount)",getResourceLabyrinthLevelName(levelPackId, levelId),failCount.ToString(),1);
			return false;
		}else
		if(timeExists)
		{
			//if time is better or if the time is the temp time (both must be >0), then save time and return true, the new best time is set
			if(time<timeOld || timeOld <=0)
			{
				bestTimesLevelsLD[
					levelPackId.ToString("00") + "-" + levelId.ToString("00")]=time;

				Global.Save(global, true, true);
				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A missing count reads as 0, so the first failure stores 1. The event is logged with the new
	/// count before saving, and both branches save.
	/// </summary>
	public void addFailCountLevel(int levelPackId, int levelId)
	{
		int count;
		Dictionary<string, int> failedCountLevelsLD=instance.global.failedCountLevels;
		if(instance.global.hardcore)
		{
			failedCountLevelsLD=instance.global.failedCountLevelsHardcore;
		}
		
		bool countExists=failedCountLevelsLD.
			TryGetValue(
				getResourceLabyrinthLevelName(levelPackId, levelId), 
				out count);

		count++;
		
		instance.gaLogEvent("Lost(Level:FailCount)",getResourceLabyrinthLevelName(levelPackId, levelId),count.ToString(),1);
		
		if(!countExists)
		{
			failedCountLevelsLD.Add(
				levelPackId.ToString("00") + "-" + levelId.ToString("00"), count);
			
			Global.Save(global, true, true);
			

		}else
		if(countExists)
		{
			
			failedCountLevelsLD[
				levelPackId.ToString("00") + "-" + levelId.ToString("00")]=count;
				
				Global.Save(global, true, true);
		}
	}
	
	/// <summary>
	/// Two-digit zero-padded ids joined by a hyphen: pack 1, level 16 gives "01-16". Ids above 99
	/// keep every digit, so level 123 gives "123".
	/// </summary>
	public string getResourceLabyrinthLevelName(int levelPackId, int levelId)
	{
		return levelPackId.ToString("00") + "-" + levelId.ToString("00");
	}
	/// <summary>
	/// Reverses the key format: "02-07" gives pack 2 here and level 7 in getResourceLevelId.
	/// int.Parse throws when a part is not a number.
	/// </summary>
	public int getResourceLevelPackId(string levelName)
	{	
		char separator = '-';
		string[] strings = levelName.Split(separator);
		return int.Parse(strings[0]);
	}
	public int getResourceLevelId(string levelName)
	{	
		char separator = '-';
		string[] strings = levelName.Split(separator);
		return int.Parse(strings[1]);
	}
	
	/// <summary>
	/// Uppercases only the first character: "castle" gives "Castle". A one-character string is
	/// uppercased whole, an empty string comes back empty, and null returns null.
	/// </summary>
	public static string FirstLetterToUpper(string str)
	{
		if (str == null)
			return null;
		
		if (str.Length > 1)
			return char.ToUpper(str[0]) + str.Substring(1);
		
		return str.ToUpper();
	}

	/// <summary>
	/// Uppercases every character that follows a non-letter, and the first one. For example, "good
	/// vs-evil" gives "Good Vs-Evil", and "2nd" gives "2Nd" because digits count as non-letters.
	/// str must not be null.
	/// </summary>
	public static string FirstLetterOfEachToUpper(string str)
	{
		StringBuilder output = new StringBuilder(str.Length);

		//Function where every character in the string is checked and we
		//capitalize a character if the previous character is not a letter.
		bool precededByNonLetter = true;
		foreach (char ch in str)
		{
			output.Append(precededByNonLetter ? char.ToUpper(ch) : ch);
			
			precededByNonLetter = !char.IsLetter(ch);
		}

		return output.ToString();
	}
	
	
	/// <summary>
	/// Acts only when the saved percentage differs from oldResolution and lies between 50 and 100.
	/// The scale is new/old, or new/100 when the old value is out of range. For example, going from
	/// 75 to 50 gives about 0.667 and turns 1440x810 into 960x540, keeping the fullscreen mode.
	/// </summary>
	public void SetResolution(int oldResolution)
	{
		if(oldResolution != instance.global.resolution
		   && instance.global.resolution >= 50
		   && instance.global.resolution <= 100)
		{
			float scale = 1.0f;
			
			if(oldResolution < 50 || oldResolution > 100)
			{
				scale = instance.global.resolution/100f;
			}
			else
			{
				scale = (instance.global.resolution/100f) / (oldResolution/100f);
			}
			
			Screen.SetResolution(Mathf.RoundToInt(Screen.width * scale), Mathf.RoundToInt(Screen.height * scale), Screen.fullScreen);
			// Screen.currentResolution is captured now, before the change takes effect, so the
			// toast a frame later can show both sizes.
			StartCoroutine(ShowResolutionAfterDelayCoroutine(Screen.currentResolution));


            modifiedResolution = true;
		}
	}


	/// <summary>
	/// SetResolution runs two frames later through the coroutine below, not immediately.
	/// </summary>
	public void SetResolutionWithTwoFrameDelay(int oldResolution)
	{
		StartCoroutine(CallSetResolutionAfterTwoFramesCoroutine(oldResolution));
	}

	System.Collections.IEnumerator CallSetResolutionAfterTwoFramesCoroutine(int oldResolution)
	{
		yield return null;
		yield return null;

		SetResolution(oldResolution);
	}

	System.Collections.IEnumerator ShowResolutionAfterDelayCoroutine(Resolution resolutionBeforeChange)
	{
		yield return null;

		string resolutionChange = string.Format("{0} x {1} => {2} x {3}", resolutionBeforeChange.width, resolutionBeforeChange.height, Screen.currentResolution.width, Screen.currentResolution.height);
		Debug.Log(resolutionChange);
		Toast.ShowAppend(resolutionChange, 3f, true);
	}

}
