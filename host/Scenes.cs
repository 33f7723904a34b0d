// The host's scenes, built in code as Unity would load them: "0" the loading screen, "1" the main
// scene with the objects the game's code reads, as blank placeholders (no art, no level designs).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Only registers the builders by name; nothing is built until EngineLoop loads a scene
		/// with that name.
		/// </summary>
		public static void Register()
		{
			EngineLoop.RegisterScene("0", BuildLoadingScene);
			EngineLoop.RegisterScene("1", BuildMainScene);
		}

		public static void BuildLoadingScene()
		{
			// The loading scene holds just a canvas with the loader, its progress text and its
			// bar.
			Transform canvas = Canvas("LoadingCanvas");
			var loader = Ui("MainSceneLoader", canvas).AddComponent<MainSceneLoader>();
			loader.progressText = Txt("ProgressText", canvas);
			loader.progressBarRT = (RectTransform)Ui("ProgressBar", canvas).transform;
		}

		// Singletons (music, GPG, toast, message) come first: every Awake runs after the builder, in
		// creation order, and GameController's (on the main camera, built last) needs them.
		public static void BuildMainScene()
		{
			// Fill gives the music manager placeholder clips, a shared mixer and snapshots for its
			// empty slots.
			Fill(Go("MusicManager").AddComponent<MusicManager>());
			Go("GPG").AddComponent<GPG>();
			// The tool canvas is built before the overlay, so its Awake calls come earlier too.
			ToolCanvasScript tool = BuildToolCanvas();

			Transform overlay = Canvas("OverlayCanvas");
			// The toast carries an Image on itself, plus a background child and a text child.
			var toast = Ui("Toast", overlay).AddComponent<Toast>();
			toast.gameObject.AddComponent<Image>();
			Ui("ToastBackground", toast.transform).AddComponent<Image>();
			toast.text = Txt("ToastText", toast.transform);
			var message = Ui("MessageText", overlay).AddComponent<MessageText>();
			message.gameObject.AddComponent<CanvasGroup>();
			// The message's Text sits on its own object, which starts inactive.
			message.text = message.gameObject.AddComponent<Text>();
			message.gameObject.SetActive(false);
			GameObject timer = Ui("Timer", overlay);
			timer.AddComponent<Image>();
			var timerScript = timer.AddComponent<TimerScript>();
			// Fill runs while the timer is still active, and the timer is hidden afterward.
			Fill(timerScript);
			timer.SetActive(false);
			GameObject fps = Ui("FPSCounter", overlay);
			fps.AddComponent<Text>();
			fps.AddComponent<HUDFPS>();
			Text versionText = Txt("VersionText", overlay), gifReport = Txt("GifRecordReport", overlay);
			// The gif report text starts hidden.
			gifReport.gameObject.SetActive(false);

			Transform world = Canvas("UICanvasWorldSpace");
			Text compassText = Txt("CompassText", world);

			GameObject planes = Go("BackgroundPlanes"), planes4 = Go("BackgroundPlanesFourthChapter");
			var plane = new GameObject[5];
			var plane4 = new GameObject[5];
			// Index i makes Plane(i+1) under each parent, so both sets are named Plane1..Plane5.
			for (int i = 0; i < 5; i++) { plane[i] = Go("Plane" + (i + 1), planes.transform); plane4[i] = Go("Plane" + (i + 1), planes4.transform); }
			SunScript sunEarth = Sun("SunEarth"), sunMars = Sun("SunMars"), sunFourth = Sun("SunFourthChapter");
			// The cloud particles sit 30 below their parent, with lifetime 10 and speed 6.
			GameObject clouds = Go("CloudsBottomTiling"), cloud = Go("Clouds", clouds.transform, 0f, -30f);
			ParticleSystem.MainModule cloudPs = cloud.AddComponent<ParticleSystem>().main;
			cloudPs.startLifetime = 10f;
			cloudPs.startSpeed = 6f;
			var tiling = cloud.AddComponent<CloudsParallaxTiling>();

			var spriteLightCamera = Go("SpriteLightCamera").AddComponent<Camera>();
			// The sprite light camera starts inactive.
			spriteLightCamera.gameObject.SetActive(false);
			var foreground = Go("CameraUIWorldSpaceForeground").AddComponent<Camera>();

			// At z -10 the camera looks toward the scene at z 0; its MainCamera tag lets
			// Camera.main find it.
			GameObject camGo = Go("MainCamera", null, 0f, 0f, -10f);
			camGo.tag = "MainCamera";
			var cam = camGo.AddComponent<Camera>();
			cam.orthographic = true;
			tiling.cam = cam;
			camGo.AddComponent<BlurOptimizedScript>();
			var purchaser = camGo.AddComponent<CompleteProject.Purchaser>();
			var gma = camGo.AddComponent<GMA>();
			var ga = camGo.AddComponent<GoogleAnalyticsV4>();
			// The build reports its version as "host".
			ga.bundleVersion = "host";
			camGo.AddComponent<Prime31.SpriteLightKitImageEffect>().enabled = false;
			var recorder = camGo.AddComponent<Moments.Recorder>();
			var gif = camGo.AddComponent<GifRecordScript>();
			gif.m_Recorder = recorder;
			gif.reportText = gifReport;
			camGo.AddComponent<CameraEffectsScript>();

			// Added after every other camera component, and the camera is built after the
			// singletons.
			var gc = camGo.AddComponent<GameController>();
			// The title's OnEnable reads GameController.instance: it wakes after the camera.
			GameObject title = Go("Title", null, 0f, 6f), titleMesh = Go("TitleMesh", title.transform);
			var lct = title.AddComponent<LCTitleMeshScript>();
			// The title starts at y 6, with a lower limit of 2.
			lct.DefaultY = 6f;
			lct.LowerLimitY = 2f;
			Delaunay(titleMesh, 3f, 1f);
			gc.googleAnalytics = ga;
			gc.ToolCanvas = tool;
			gc.UICanvasWorldSpace = world.gameObject;
			gc.UIHintPrefab = HintPrefab();
			// With a null parent the landing effect is a root object at (0, -4.5).
			gc.landingPSprefab = EngineLoop.CreateAsset(() => LandingSite(null, 0f));
			// Six skin prefabs, each with its own effect copies.
			gc.prefabRocketUsual = Rocket(RocketSkin.UsualSkin);
			gc.prefabRocketCosmic = Rocket(RocketSkin.CosmicSkin);
			gc.prefabRocketTelekinetic = Rocket(RocketSkin.TelekineticSkin);
			gc.prefabRocketRainbow = Rocket(RocketSkin.RainbowSkin);
			gc.prefabRocketSteam = Rocket(RocketSkin.SteamSkin);
			gc.prefabRocketAngel = Rocket(RocketSkin.AngelSkin);
			gc.prefabLevelMenu = Level("LevelMenu", LevelKind.Menu);
			gc.prefabLevelMenuWithLights = Level("LevelMenuWithLights", LevelKind.Menu);
			gc.prefabLevelMenu3D = Level("LevelMenu3D", LevelKind.Menu);
			// GetFields() returns GameController's public fields. Each whose name starts with
			// "lvlPrfb", plus BeginnerLevel2SpriteLightTest, gets a placeholder level named after
			// the field: lvlPrfbBeginnerLevel1 becomes Tutorial, two named fields get triggers,
			// and every other one is Plain.
			foreach (FieldInfo f in typeof(GameController).GetFields())
				if (f.Name.StartsWith("lvlPrfb") || f.Name == "BeginnerLevel2SpriteLightTest")
					f.SetValue(gc, Level(f.Name, f.Name == "lvlPrfbBeginnerLevel1" ? LevelKind.Tutorial : f.Name == "lvlPrfbLevel20160715" ? LevelKind.TwoGoodTriggers
						: f.Name == "lvlPrfbLevel20160715_2" ? LevelKind.EvilTrigger : LevelKind.Plain));
			gc.Timer = timerScript;
			gc.backgroundPlaneParent = planes;
			// Array slots 0..4 fill planes 1..5.
			gc.backgroundPlane1 = plane[0]; gc.backgroundPlane2 = plane[1]; gc.backgroundPlane3 = plane[2]; gc.backgroundPlane4 = plane[3]; gc.backgroundPlane5 = plane[4];
			gc.backgroundPlaneParentFourthCh = planes4;
			gc.backgroundPlane1FourthCh = plane4[0]; gc.backgroundPlane2FourthCh = plane4[1]; gc.backgroundPlane3FourthCh = plane4[2]; gc.backgroundPlane4FourthCh = plane4[3]; gc.backgroundPlane5FourthCh = plane4[4];
			gc.skyObject = Go("Sky");
			gc.skyObjectFourthCh = Go("SkyFourthChapter", planes4.transform);
			gc.sunScriptFourthCh = sunFourth;
			gc.mistObjs = new List<GameObject> { Go("Mist") };
			gc.bckgBirds = new List<GameObject> { Go("Birds") };
			gc.CloudsBottomTiling = clouds;
			gc.FPSCounter = fps;
			// Camera sizes: 10 for play, 6 for close-ups and the workshop, 12 for menus.
			gc.cameraStandartSize = 10f;
			gc.cameraCloseUpSize = 6f;
			gc.cameraMenuSize = 12f;
			gc.cameraWorkshopSize = 6f;
			gc.cam = cam;
			gc.toast = toast;
			gc.messageText = message;
			gc.shakeDuration = 0.5f;
			gc.shakeSpeed = 10f;
			gc.shakeMagnitude = 0.5f;
			// Settings and level select share height 14, with level select 20 to the left; the
			// workshop spot is at y -2.
			gc.camSettingsPosition = Go("CamSettingsPosition", null, 0f, 14f);
			gc.camLevelSelectPosition = Go("CamLevelSelectPosition", null, -20f, 14f);
			gc.camWorkshopPosition = Go("CamWorkshopPosition", null, 0f, -2f);
			gc.cameraDefaultSpeed = 30f;
			gc.cameraMenuSpeed = 40f;
			gc.cameraSpeed = 30f;
			gc.camerPaddingForRocket = new Vector3(0f, 2f, 0f);
			gc.versionText = versionText;
			gc.triggerExplosionEvilPrefab = Effect("TriggerExplosionEvil");
			gc.triggerExplosionGoodPrefab = Effect("TriggerExplosionGood");
			gc.triggerExplosionEvil3DPrefab = Effect("TriggerExplosionEvil3D");
			gc.triggerExplosionGood3DPrefab = Effect("TriggerExplosionGood3D");
			gc.sunScript = sunEarth;
			// Each world has a one-item mountain list.
			gc.bckgListMountainsEarth = new List<PolygonMesh> { Mountain("MountainEarth") };
			gc.bottomRectEarth = Go("BottomRectEarth");
			gc.sunScriptEarth = sunEarth;
			gc.bckgListMountainsMars = new List<PolygonMesh> { Mountain("MountainMars") };
			gc.sunScriptMars = sunMars;
			gc.bottomRectMars = Go("BottomRectMars");
			gc.PlatformAmbientImitationMaterial = Mat();
			gc.BlockyNumbersTimerPrefab = CountdownPrefab();
			gc.gma = gma;
			gc.purchaser = purchaser;
			gc.lcTitleMeshScript = lct;
			gc.CompassText = compassText;
			gc.CameraUIWorldSpaceForeground = foreground;
			gc.SpriteLightCamera = spriteLightCamera;
		}

		static ToolCanvasScript BuildToolCanvas()
		{
			// The tool canvas is a root canvas that carries its own script.
			Transform t = Canvas("ToolCanvas");
			var tc = t.gameObject.AddComponent<ToolCanvasScript>();
			tc.PlayButton = Btn("PlayButton", t, tc.PlayButtonTouched);
			tc.SettingsButton = Btn("SettingsButton", t, tc.SettingsButtonTouched);
			tc.AboutButton = Btn("AboutButton", t, tc.AboutButtonTouched);
			tc.WorkshopButton = Btn("WorkshopButton", t, tc.WorkshopButtonTouched);
			// Only the four main menu buttons get CanvasGroups.
			foreach (Button b in new[] { tc.PlayButton, tc.SettingsButton, tc.AboutButton, tc.WorkshopButton }) b.gameObject.AddComponent<CanvasGroup>();
			tc.GifRecordButton = Btn("GifRecordButton", t, tc.GifRecordButtonTouched);
			tc.HardcoreButton = Btn("HardcoreButton", t, tc.HardcoreButtonTouched);
			tc.BackButton = Btn("BackButton", t, tc.BackButtonTouched);
			// Hardcore and Back start hidden, as do all the panels below.
			tc.HardcoreButton.gameObject.SetActive(false);
			tc.BackButton.gameObject.SetActive(false);

			tc.LevelPacksPanel = Ui("LevelPacksPanel", t);
			tc.LevelPacksContent = Ui("LevelPacksContent", tc.LevelPacksPanel.transform).transform;
			tc.LevelPacksPanel.SetActive(false);
			// The levels panel holds a mask, and the mask holds the grid the rows go into.
			GameObject levels = Ui("LevelsPanel", t), mask = Ui("LevelsMask", levels.transform);
			tc.levelsPanelScript = levels.AddComponent<LevelsPanelScript>();
			tc.levelsPanelScript.maskRT = (RectTransform)mask.transform;
			tc.levelsPanelScript.gridWithItems = Ui("LevelsGrid", mask.transform);
			tc.chooseLevelText = Txt("ChooseLevelText", levels.transform);
			levels.SetActive(false);
			tc.prefabLevelPackListItem = PackRowPrefab();
			tc.prefabLevelListItem = LevelRowPrefab();

			tc.PausePanel = Ui("PausePanel", t);
			tc.ResumeButton = Btn("ResumeButton", tc.PausePanel.transform, tc.ResumeButtonTouched);
			tc.RestartButton = Btn("RestartButton", tc.PausePanel.transform, tc.RestartButtonTouched);
			tc.MenuButton = Btn("MenuButton", tc.PausePanel.transform, tc.MenuButtonTouched);
			tc.PausePanel.SetActive(false);

			tc.UnlockLevelPanelInGame = Ui("UnlockLevelPanelInGame", t);
			Transform u = tc.UnlockLevelPanelInGame.transform;
			tc.UnlockLevelInGameText = Txt("UnlockLevelInGameText", u);
			tc.UnlockLevelInGameVideoButton = Btn("UnlockLevelInGameVideoButton", u, tc.UnlockLevelInGameVideoButtonTouched);
			tc.UnlockLevelInGameCampaignButton = Btn("UnlockLevelInGameCampaignButton", u, tc.UnlockLevelInGameCampaignButtonTouched);
			// The in-game menu button reuses the pause menu's handler.
			tc.UnlockLevelInGameMenuButton = Btn("UnlockLevelInGameMenuButton", u, tc.MenuButtonTouched);
			tc.UnlockLevelPanelInGame.SetActive(false);

			// About is built once and kept both here and inside the settings panel.
			GameObject about = AboutPanel();
			tc.prefabSettingsPanel = SettingsPanel(about);
			tc.prefabAboutPanel = about;
			tc.prefabWorkshopPanel = WorkshopPanel();
			tc.prefabGifRecordPanel = GifRecordPanel();
			tc.prefabHardcoreModeDescriptionPanel = HardcorePanel();
			tc.prefabRateGamePanel = RateGamePanel();
			tc.prefabToolFailedLoadSettings = FailedSettingsPanel();
			// The tutorial touch panel is just a UI object with an Image.
			tc.prefabTutorialTouchPanel = EngineLoop.CreateAsset(() => { GameObject p = Ui("TutorialTouchPanel", null); p.AddComponent<Image>(); return p; });
			return tc;
		}

		static SunScript Sun(string name)
		{
			var sun = Go(name).AddComponent<SunScript>();
			Fill(sun);
			return sun;
		}

		static PolygonMesh Mountain(string name)
		{
			GameObject go = Go(name);
			// A triangle 60 wide with its peak 18 above its base.
			go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-30f, -30f), new Vector2(0f, -12f), new Vector2(30f, -30f) };
			var mesh = go.AddComponent<PolygonMesh>();
			mesh.material = Mat();
			return mesh;
		}

		// A Delaunay mesh (title, steam body) from one outline whose collider only gives the shape.
		static DelaunayDemo Delaunay(GameObject go, float w, float h)
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat();
			var outline = Go("Outline", go.transform).AddComponent<PolygonCollider2D>();
			outline.points = new[] { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
			// The outline collider is disabled and only supplies points. Title half-extents 3 and
			// 1 make a 6-by-2 rectangle.
			outline.enabled = false;
			var d = go.AddComponent<DelaunayDemo>();
			d.material = Mat();
			d.outlines = new[] { outline };
			return d;
		}

		// Building blocks.
		static Shader shader;
		/// <summary>
		/// A single mixer, created on first need and shared by every slot Fill gives one.
		/// </summary>
		static AudioMixer mixer;

		/// <summary>
		/// The shader is looked up once and cached; each call still returns a new Material, so
		/// renderers share no material state.
		/// </summary>
		static Material Mat() { return new Material(shader ??= Shader.Find("Placeholder")); }
		/// <summary>
		/// 44100 samples, one channel, 44100 Hz: a one-second mono clip.
		/// </summary>
		static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

		static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
		{
			var go = new GameObject(name);
			// worldPositionStays false, so the coordinates given are local to the parent; a root
			// object takes them as world coordinates.
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static GameObject Ui(string name, Transform parent)
		{
			// The RectTransform is given at creation, so UI children live in the canvas hierarchy;
			// no position is set.
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static Transform Canvas(string name)
		{
			GameObject go = Ui(name, null);
			go.AddComponent<Canvas>();
			return go.transform;
		}

		static Text Txt(string name, Transform parent)
		{
			return Ui(name, parent).AddComponent<Text>();
		}

		/// <summary>
		/// Child 0 is the caption Text that Btn, Drop or Tgl adds first.
		/// </summary>
		static Text Label(Component c) { return c.transform.GetChild(0).GetComponent<Text>(); }

		static Button Btn(string name, Transform parent, UnityAction onClick)
		{
			GameObject go = Ui(name, parent);
			go.AddComponent<Image>();
			var b = go.AddComponent<Button>();
			Txt(name + "Text", go.transform);
			// A null onClick leaves the button with no listener, for callers that wire their own.
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		// The caption Text is child 0, as the settings code expects.
		static Dropdown Drop(string name, Transform parent, Action<Dropdown> handler, params string[] options)
		{
			GameObject go = Ui(name, parent);
			var d = go.AddComponent<Dropdown>();
			// The caption shows the first option, so at least one option is required. The handler
			// gets the dropdown itself, not the index.
			Txt(name + "Caption", go.transform).text = options[0];
			foreach (string o in options) d.options.Add(new Dropdown.OptionData { text = o });
			d.onValueChanged.AddListener(v => handler(d));
			return d;
		}

		/// <summary>
		/// Options(3) gives "0", "1", "2".
		/// </summary>
		static string[] Options(int n) { var o = new string[n]; for (int i = 0; i < n; i++) o[i] = i.ToString(); return o; }

		static Slider Slide(string name, Transform parent, float min, float max, float value, UnityAction<float> onChange)
		{
			var s = Ui(name, parent).AddComponent<Slider>();
			s.minValue = min;
			s.maxValue = max;
			// The value is set after the range, so it is clamped to that range, and before the
			// listener, so no handler fires while the scene is built.
			s.value = value;
			s.onValueChanged.AddListener(onChange);
			return s;
		}

		static Toggle Tgl(string name, Transform parent, UnityAction<bool> onChange)
		{
			var t = Ui(name, parent).AddComponent<Toggle>();
			Txt(name + "Label", t.transform);
			t.onValueChanged.AddListener(onChange);
			return t;
		}

		/// <summary>
		/// Component types that Fill adds to a child named after the field.
		/// </summary>
		static readonly Type[] fillable = { typeof(Transform), typeof(Text), typeof(Image), typeof(ParticleSystem), typeof(AudioSource), typeof(Renderer), typeof(Animator) };

		// Gives each still-empty inspector slot of a component a blank placeholder (a child object with
		// the component, a material, a clip, a mixer or snapshot), as a scene has every slot set.
		static void Fill(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object v = f.GetValue(c);
				// Fields marked HideInInspector and fields already set are skipped. A Unity object
				// counts as unset when null or destroyed, and any boxed value-type field is
				// non-null, so structs are never filled.
				if (f.IsDefined(typeof(HideInInspector)) || (v is UnityEngine.Object o ? o : v != null)) continue;
				Type t = f.FieldType;
				// A GameObject slot gets a child named after the field.
				if (t == typeof(GameObject)) v = Child(c, f.Name);
				else if (t == typeof(Material)) v = Mat();
				else if (t == typeof(AudioClip)) v = Clip(f.Name);
				else if (t == typeof(AudioMixer)) v = mixer ??= new AudioMixer { name = "Mixer" };
				else if (t == typeof(AudioMixerSnapshot)) v = (mixer ??= new AudioMixer { name = "Mixer" }).FindSnapshot(f.Name);
				else if (typeof(Transform).IsAssignableFrom(t)) v = Child(c, f.Name).transform;
				else if (Array.Exists(fillable, x => x.IsAssignableFrom(t)) && !t.IsAbstract)
				{
					// Abstract types are skipped. A renderer gets a material and an audio source
					// gets a clip named after the field.
					Component added = Child(c, f.Name).AddComponent(t);
					if (added is Renderer r) r.sharedMaterial = Mat();
					if (added is AudioSource a) a.clip = Clip(f.Name);
					v = added;
				}
				else continue;
				f.SetValue(c, v);
			}
		}

		static GameObject Child(Component c, string name)
		{
			// A UI owner gets a RectTransform child so it stays in the canvas layout; any other
			// owner gets a plain child.
			return c.transform is RectTransform ? Ui(name, c.transform) : Go(name, c.transform);
		}
	}
}
