// The prefabs of the host's main scene (built inside EngineLoop.CreateAsset, so they never run):
// rockets, placeholder levels, effects and the UI panels, each control wired to its handler.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Picks what Level adds: Menu leaves out the landing site and its indicator, Tutorial
		/// moves the site and the start, and the two trigger kinds add triggers above the start.
		/// </summary>
		public enum LevelKind { Plain, Menu, Tutorial, TwoGoodTriggers, EvilTrigger }

		// A placeholder level: a static platform tagged "platform", a landing site on it and the
		// rocket's start just above the site (its legs 0.3 above), so a soft landing is a fall with a
		// little thrust or none. The tutorial's rocket stands on the platform 4.5 units left of the site
		// (the tutorial runs before the flight); menu levels have no landing site. An off-screen
		// indicator at the screen edge points to the site.
		static GameObject Level(string name, LevelKind kind)
		{
			return EngineLoop.CreateAsset(() =>
			{
				GameObject root = Go(name);
				var level = root.AddComponent<LevelPrefabScript>();
				// The platform is centred at y -5 and its collider is 14 by 1, so its top lies at
				// -4.5 and it spans x -7..7.
				GameObject platform = Go("Platform", root.transform, 0f, -5f);
				platform.tag = "platform";
				platform.AddComponent<BoxCollider2D>().size = new Vector2(14f, 1f);
				// Only the site's x and the start's x change for the tutorial; the platform stays
				// the same.
				float siteX = kind == LevelKind.Tutorial ? 2f : 0f;
				if (kind != LevelKind.Menu)
				{
					// The site sits on the platform top at y -4.5, under this level's root.
					level.LandingSite = LandingSite(root.transform, siteX);
					GameObject arrow = Go("OffScreenIndicator", root.transform);
					arrow.AddComponent<SpriteRenderer>();
					// The indicator is given the site's transform to follow, so it tracks wherever
					// the site ends up.
					arrow.AddComponent<ScreenEdgeIndicatorScript>().FollowTransform = level.LandingSite.transform;
				}
				// An empty marker at y -3.25, 1.25 above the platform top.
				level.RocketPosition = Go("RocketPosition", root.transform, kind == LevelKind.Tutorial ? -2.5f : 0f, -3.25f);
				// Both 2-by-2 triggers are centred on x 0 at y 1 and 4, so they span y 0..2 and
				// 3..5, straight above the start, and a vertical climb passes through both.
				if (kind == LevelKind.TwoGoodTriggers) { Trigger("triggerGood", root.transform, 1f); Trigger("triggerGood", root.transform, 4f); }
				// The evil trigger takes the same place as the first good one.
				if (kind == LevelKind.EvilTrigger) Trigger("triggerEvil", root.transform, 1f);
				return root;
			});
		}

		// The landing site: particles and a trigger collider with the script that reports the legs.
		static GameObject LandingSite(Transform level, float x)
		{
			// With a null parent, as for GameController's landing effect, the site becomes a root
			// object at (x, -4.5).
			GameObject site = Go("LandingSite", level, x, -4.5f);
			// The emission module is a handle onto the particle system, so setting the rate on
			// this local copy changes the system itself.
			ParticleSystem.EmissionModule emission = site.AddComponent<ParticleSystem>().emission;
			emission.rateOverTime = 10f;
			var col = site.AddComponent<BoxCollider2D>();
			col.isTrigger = true;
			// With offset 0.17 and height 0.66, the trigger spans y -0.16..0.5 around the site and
			// x -2..2, dipping into the platform, so legs that rest on the platform top are inside
			// it.
			col.size = new Vector2(4f, 0.66f);
			col.offset = new Vector2(0f, 0.17f);
			site.AddComponent<LandingSiteTriggerScript>();
			return site;
		}

		// A trigger in the rocket's way up, as the hints of the levels with ids 5 and 6 (shown as 1-9
		// and 1-10) look for.
		static void Trigger(string tag, Transform level, float y)
		{
			// The object's name and its tag are both the tag string.
			GameObject t = Go(tag, level, 0f, y);
			t.tag = tag;
			var col = t.AddComponent<BoxCollider2D>();
			col.isTrigger = true;
			col.size = new Vector2(2f, 2f);
			t.AddComponent<TriggerScript>();
		}

		/// <summary>
		/// Each call builds a separate asset, so two callers never share one effect.
		/// </summary>
		static GameObject Effect(string name, bool follow = false)
		{
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Go(name);
				go.AddComponent<ParticleSystem>();
				if (follow) go.AddComponent<FollowObject>();
				return go;
			});
		}

		// The rocket: engine block (thrusters, legs-deploy trigger), body welded to it (as low as the
		// block, so without legs it hits the ground) with the mesh that breaks into pieces, two legs on
		// hinges that the deploy trigger swings out, and each skin's own parts.
		static GameObject Rocket(RocketSkin skin)
		{
			// These effect assets are made before the rocket's own builder and outside it, so each
			// skin gets its own copies and the rocket only refers to them.
			GameObject explosion = Effect("Explosion"), burning = Effect("BurningWithSmoke", true), spark = Effect("LegSpark"), fireworks = Fireworks();
			return EngineLoop.CreateAsset(() =>
			{
				GameObject root = Go("Rocket" + skin);
				var rs = root.AddComponent<RocketScript>();
				// The Animator is present but disabled.
				root.AddComponent<Animator>().enabled = false;
				rs.rocketType = skin;
				rs.maxRocketVelocity = 30f;
				rs.timeToAcceptLanding = 1.5f;
				rs.maxDistanceFormStartPosition = 100f;

				GameObject engine = Go("EngineBlock", root.transform);
				engine.tag = "engineBlock";
				// The engine block's box is 1.6 by 0.6, centred on the root, so its bottom lies at
				// -0.3.
				var engineCol = engine.AddComponent<BoxCollider2D>();
				engineCol.size = new Vector2(1.6f, 0.6f);
				rs.engineBlockGameObject = engine;
				rs.engineBlockTransform = engine.transform;
				// Together with the body's 1.6 and two legs of 0.4, this makes the total of 4.
				rs.engineBlockRigidBody = Rb(engine, 1.6f);
				rs.engineBlockCollider = engineCol;
				// The thrusters sit at the block's lower corners, x ±0.6 on its bottom edge at
				// -0.3.
				rs.LeftThrust = Go("LeftThrust", engine.transform, -0.6f, -0.3f);
				rs.RightThrust = Go("RightThrust", engine.transform, 0.6f, -0.3f);
				rs.leftFireParticleSystem = rs.LeftThrust.AddComponent<ParticleSystem>();
				rs.rightFireParticleSystem = rs.RightThrust.AddComponent<ParticleSystem>();
				GameObject deploy = Go("LegsDeployTrigger", engine.transform);
				var deployCol = deploy.AddComponent<BoxCollider2D>();
				deployCol.isTrigger = true;
				deployCol.density = 0f;
				// Size 3 and offset -1.5 put the deploy trigger from the block's centre to 3 below
				// it and 1.5 to each side, so ground closer than 2.7 below the block's bottom
				// enters it.
				deployCol.size = new Vector2(3f, 3f);
				deployCol.offset = new Vector2(0f, -1.5f);
				deploy.AddComponent<AutomaticLegsDeployScript>().rocketScript = rs;
				GameObject engineLight = Go("EngineSpriteLight", engine.transform);
				engineLight.AddComponent<SpriteRenderer>();
				rs.EngineSpriteLight = engineLight.AddComponent<Prime31.SpriteLightColorCycler>();

				// Centred at y 0.7 and 2 high, the body spans -0.3..1.7, so its bottom matches the
				// block's bottom at -0.3.
				GameObject body = Go("RocketBody", root.transform, 0f, 0.7f);
				body.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2f);
				body.AddComponent<SpriteRenderer>();
				Rb(body, 1.6f);
				// The fixed joint welds the body to the engine block, so the two move as one.
				body.AddComponent<FixedJoint2D>().connectedBody = rs.engineBlockRigidBody;
				body.AddComponent<RocketBodyScript>().rocketScript = rs;
				rs.RocketBody = body;
				// The legs sit at x ±0.8, outside the body's half-width of 0.6.
				rs.leftLegCollider = Leg("legLeft", root.transform, body, -0.8f);
				rs.rightLegCollider = Leg("legRight", root.transform, body, 0.8f);
				rs.leftLegSparkAutoDropTrSt = rs.leftLegCollider.transform;
				rs.rightLegSparkAutoDropTrSt = rs.rightLegCollider.transform;
				// Both legs' spark drop points are the legs' own transforms, sharing one spark
				// asset.
				rs.LegSparkAutoDropPrefab = spark;

				GameObject mesh = Go("BodyMesh", body.transform);
				// The steam skin's Delaunay outline has half-extents 0.6 and 1, a 1.2-by-2
				// rectangle that matches the body's collider.
				if (skin == RocketSkin.SteamSkin)
				{
					Delaunay(mesh, 0.6f, 1f);
					// Two parts at x ±0.3, each a 0.5 trigger.
					rs.SteamRocketPartsToCreateRB = new[] { SteamPart("SteamPart1", body.transform, -0.3f), SteamPart("SteamPart2", body.transform, 0.3f) };
					Go("SteamArrow", body.transform).AddComponent<SteamArrowScript>().rocketScript = rs;
					GameObject steamFire = Go("SteamFire", engine.transform);
					steamFire.AddComponent<ParticleSystem>();
					steamFire.AddComponent<SteamRocketFireScript>().rocketScript = rs;
				}
				else
				{
					// Every field of the mesh builder is set before CreatePoints is called.
					var meshCreate = mesh.AddComponent<MeshCreateFromPoints>();
					meshCreate.meshRenderer = mesh.AddComponent<MeshRenderer>();
					meshCreate.meshRenderer.sharedMaterial = Mat();
					meshCreate.meshFilter = mesh.AddComponent<MeshFilter>();
					meshCreate.meshMaterial = Mat();
					meshCreate.cellWidth = 0.6f;
					meshCreate.cellHeight = 1f;
					meshCreate.CreatePoints();
				}
				// For the steam skin this finds the MeshRenderer that Delaunay added, and for the
				// others the one added above, so every skin fills this slot.
				rs.rocketBodyMR = mesh.GetComponent<MeshRenderer>();
				if (skin == RocketSkin.TelekineticSkin) rs.TelekineticAnimation = Go("TelekineticAnimation", body.transform).AddComponent<Animator>();
				if (skin == RocketSkin.RainbowSkin) rs.RainbowParticleLightObjects = new[] { Go("RainbowLight", body.transform) };
				if (skin == RocketSkin.AngelSkin)
				{
					rs.AngelWingContainer = Go("AngelWings", body.transform);
					GameObject wing = Go("Wing", rs.AngelWingContainer.transform);
					wing.AddComponent<MeshRenderer>().sharedMaterial = Mat();
					wing.AddComponent<AngelWingAlphaScript>();
					var wings = rs.AngelWingContainer.AddComponent<AngelWingsSpeedScript>();
					wings.rocketScript = rs;
					wings.animators = new[] { wing.AddComponent<Animator>() };
				}

				// The bar sits 1.6 above the body's centre, 0.6 above its top, and starts hidden.
				rs.ProgressBar = Go("ProgressBar", body.transform, 0f, 1.6f);
				rs.ProgressFillBar = Go("ProgressFillBar", rs.ProgressBar.transform);
				rs.ProgressBar.SetActive(false);
				rs.compassArrow = Go("CompassArrow", root.transform);
				rs.compassArrow.AddComponent<SpriteRenderer>();
				// Fireworks start 2 above the body's centre, 1 above its top.
				rs.fireworksPosTransform = Go("FireworksPosition", body.transform, 0f, 2f).transform;
				// The same fireworks asset goes into both lists.
				rs.fireworksPrefabs.Add(fireworks);
				rs.fireworksPrefabsSpriteLights.Add(fireworks);
				rs.prefabExplosion = explosion;
				rs.prefabBurningWithSmoke = burning;
				// Fill runs after the explicit slots, so it fills only what is still empty; it
				// must run before the next line, which sets looping on the thrust AudioSource that
				// Fill puts into that empty slot.
				Fill(rs);
				rs.audioSourceThrust.loop = true;
				return root;
			});
		}

		// The placeholder's masses and drag: 4 in all, so one engine (65) lifts slowly and both fast, and
		// the legs' hinges (breaking at 545) hold a level landing up to about 6 m/s.
		static Rigidbody2D Rb(GameObject go, float mass)
		{
			// Every rigidbody built here, whether engine block, body or leg, gets the same drag;
			// only the mass differs.
			var rb = go.AddComponent<Rigidbody2D>();
			rb.mass = mass;
			rb.drag = 1f;
			rb.angularDrag = 3f;
			return rb;
		}

		// A leg turns about its own origin (the hinge), folded up along the body; deployed (140
		// degrees) it points down and out, its foot 1.2 below the hinge.
		static Collider2D Leg(string name, Transform root, GameObject body, float x)
		{
			// The leg's origin at y 0.3 is its hinge point; the 1.6-high collider with offset 0.8
			// runs from there 1.6 upward, folded along the body.
			GameObject leg = Go(name, root, x, 0.3f);
			leg.tag = "rocketLeg";
			var col = leg.AddComponent<BoxCollider2D>();
			col.size = new Vector2(0.2f, 1.6f);
			col.offset = new Vector2(0f, 0.8f);
			// The joint sits on the body, with the leg as its connected body; limits are switched
			// on, but their bounds are not set here.
			var hinge = body.AddComponent<HingeJoint2D>();
			hinge.connectedBody = Rb(leg, 0.4f);
			hinge.useLimits = true;
			var sparks = leg.AddComponent<RocketLegSparkScript>();
			sparks.ps = leg.AddComponent<ParticleSystem>();
			sparks.particlesBurst = 5;
			sparks.speedScratchSparksAppear = 3f;
			sparks.minDelayBetweenSparks = 0.2f;
			return col;
		}

		static GameObject SteamPart(string name, Transform body, float x)
		{
			// Each steam part is a 0.5 trigger under the body, with a rigidbody that starts
			// unsimulated.
			GameObject part = Go(name, body, x, 0f);
			var col = part.AddComponent<BoxCollider2D>();
			col.size = new Vector2(0.5f, 0.5f);
			col.isTrigger = true;
			part.AddComponent<Rigidbody2D>().simulated = false;
			return part;
		}

		static GameObject Fireworks()
		{
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Go("Fireworks");
				var ps = go.AddComponent<ParticleSystem>();
				ParticleSystem.MainModule main = ps.main;
				// A single burst of 20 particles at 0.1 s into a 2 s cycle.
				main.duration = 2f;
				ps.emission.SetBursts(new[] { new ParticleSystem.Burst(0.1f, 20) });
				var audio = go.AddComponent<FireworksAudioScript>();
				// Clip makes each sound a one-second mono clip at 44100 Hz.
				audio.mortarSounds = new[] { Clip("Mortar") };
				audio.explodeSounds = new[] { Clip("Bang") };
				return go;
			});
		}

		// The 3-2-1 countdown: three number objects, each with a mesh renderer child.
		static GameObject CountdownPrefab()
		{
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Go("Countdown321");
				var timer = go.AddComponent<TimerBlockyNumbers>();
				// Each number object gets its own mesh child with its own material.
				GameObject Number(string name)
				{
					GameObject n = Go(name, go.transform);
					Go("Mesh", n.transform).AddComponent<MeshRenderer>().sharedMaterial = Mat();
					return n;
				}
				timer.numberOneObj = Number("One");
				timer.numberTwoObj = Number("Two");
				timer.numberThreeObj = Number("Three");
				return go;
			});
		}

		static GameObject HintPrefab()
		{
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Ui("Hint", null);
				var hint = go.AddComponent<HintScript>();
				hint.bckgImgRT = (RectTransform)Ui("HintBackground", go.transform).transform;
				hint.arrowRT = (RectTransform)Ui("HintArrow", go.transform).transform;
				hint.text = Txt("HintText", go.transform);
				// Good hints are green and bad ones red.
				hint.goodColor = Color.green;
				hint.badColor = Color.red;
				return go;
			});
		}

		// List rows: the pack row is clicked through its own handler; the level row also carries a
		// Button (its Awake wires OnClick to it) and the unlock panel it opens.
		static GameObject PackRowPrefab()
		{
			return EngineLoop.CreateAsset(() =>
			{
				// No Button here: Commands.Clickables finds the row through its script's pointer
				// handler, and because the row object holds no Text of its own, a clone's label is
				// its title Text.
				GameObject go = Ui("LevelPackRow", null);
				var row = go.AddComponent<LevelPackListItemScript>();
				row.text1 = Txt("LevelPackRowTitle", go.transform);
				row.text2 = Txt("LevelPackRowCompleted", go.transform);
				return go;
			});
		}

		static GameObject LevelRowPrefab()
		{
			// The unlock panel is built once, outside the row's builder, so every level row shares
			// this one panel asset.
			GameObject unlock = UnlockLevelPanel();
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Ui("LevelRow", null);
				// The Button is added before the script. The row object holds only an Image, so a
				// clone's label is its title Text.
				go.AddComponent<Button>();
				var row = go.AddComponent<LevelListItemScript>();
				row.bckgImage = go.AddComponent<Image>();
				// Each row asks the layout for a height of at least 100.
				go.AddComponent<LayoutElement>().minHeight = 100f;
				row.text1 = Txt("LevelRowTitle", go.transform);
				row.text2 = Txt("LevelRowTime", go.transform);
				row.FirstVertSprite = Ui("FirstVertStripe", go.transform).AddComponent<Image>();
				row.SecondVertSprite = Ui("SecondVertStripe", go.transform).AddComponent<Image>();
				row.UnlockLevelPanelPrefab = unlock;
				return go;
			});
		}

		// A panel prefab: its script on a UI object, wired by the caller, other fields filled with placeholders.
		static GameObject Panel<T>(string name, System.Action<T, Transform> wire) where T : MonoBehaviour
		{
			// The caller's wiring runs before Fill, so Fill leaves every slot the caller set
			// alone.
			return EngineLoop.CreateAsset(() =>
			{
				GameObject go = Ui(name, null);
				var panel = go.AddComponent<T>();
				wire(panel, go.transform);
				Fill(panel);
				return go;
			});
		}

		static GameObject UnlockLevelPanel()
		{
			return Panel<UnlockLevelPanelScript>("UnlockLevelPanel", (p, t) =>
			{
				// Each button calls the panel's own handler.
				p.WatchVideoButton = Btn("UnlockWatchVideoButton", t, p.WatchVideoButtonTouched);
				p.UnlockCampaignButton = Btn("UnlockCampaignButton", t, p.UnlockCampaignButtonTouched);
				p.CancelButton = Btn("UnlockCancelButton", t, p.CancelButtonTouched);
			});
		}

		static GameObject AboutPanel()
		{
			return Panel<AboutPanelScript>("AboutPanel", (a, t) =>
			{
				// Each link button passes its own key string to OpenURL.
				a.ixvoriaButton = Btn("CreatorLinkButton", t, () => a.OpenURL("ixvoria"));
				a.rensalixButton = Btn("HelperLinkButton", t, () => a.OpenURL("rensalix"));
				a.moreOurGamesButton = Btn("MoreOurGamesButton", t, () => a.OpenURL("moreOurGames"));
			});
		}

		static GameObject SettingsPanel(GameObject about)
		{
			// The About asset is passed in, so the settings panel and ToolCanvas refer to the same
			// prefab.
			return Panel<SettingsPanelScript>("SettingsPanel", (s, t) =>
			{
				s.LanguageRuButton = Btn("LanguageRuButton", t, s.LanguageRuButtonTouched);
				s.LanguageEnButton = Btn("LanguageEnButton", t, s.LanguageEnButtonTouched);
				s.LanguageDeButton = Btn("LanguageDeButton", t, s.LanguageDeButtonTouched);
				s.LanguageJapaneseButton = Btn("LanguageJapaneseButton", t, s.LanguageJapaneseButtonTouched);
				s.ShowFPSButton = Btn("ShowFPSButton", t, s.ShowFPSButtonTouched);
				// Options(5) gives the captions "0" through "4".
				s.CompassDropdown = Drop("CompassDropdown", t, s.CompassDropdownValueChangedHandler, Options(5));
				s.SoundButton = Btn("SoundButton", t, s.SoundButtonTouched);
				s.MusicButton = Btn("MusicButton", t, s.MusicButtonTouched);
				s.RestorePurchases = Btn("RestorePurchasesButton", t, s.RestorePurchasesButtonTouched);
				// Label reads the Text that Btn put in as the button's first child.
				s.RestorePurchasesText = Label(s.RestorePurchases);
				s.musicVolumeSlider = Slide("MusicVolumeSlider", t, 0f, 1f, 1f, s.setMusicVolume);
				s.soundsVolumeSlider = Slide("SoundsVolumeSlider", t, 0f, 1f, 1f, s.setSoundsVolume);
				s.DebugButton = Btn("DebugButton", t, s.DebugButtonTouched);
				s.ControlsButton = Btn("ControlsButton", t, s.ControlsButtonTouched);
				s.ControlsButtonText = Label(s.ControlsButton);
				s.ControlsHintButton = Btn("ControlsHintButton", t, s.ControlsHintButtonTouched);
				s.AntialiasingDropdown = Drop("AntialiasingDropdown", t, s.AntialiasingDropdownValueChangedHandler, "Off", "2x", "4x", "8x");
				// Created with no handler, so the override component's method becomes its only
				// listener.
				var msaa = Btn("MSAAOverrideButton", t, null);
				var msaaOverride = msaa.gameObject.AddComponent<MSAAOverrideDisable>();
				msaa.onClick.AddListener(msaaOverride.MSAAButtonOverride);
				msaaOverride.StrikethroughImage = Ui("Strikethrough", msaa.transform).AddComponent<Image>();
				// The strikethrough starts hidden.
				msaaOverride.StrikethroughImage.gameObject.SetActive(false);
				s.TimerDropdown = Drop("TimerDropdown", t, s.TimerDropdownValueChangedHandler, Options(3));
				s.OrientationDropdown = Drop("OrientationDropdown", t, s.OrientationDropdownValueChangedHandler, Options(5));
				s.PausePositionButton = Btn("PausePositionButton", t, s.PausePositionButtonTouched);
				s.PausePositionDropdown = Drop("PausePositionDropdown", t, s.PauseButtonDropdownValueChangedHandler, Options(4));
				s.ResolutionDropdown = Drop("ResolutionDropdown", t, s.ResolutionDropdownValueChangedHandler, "100%", "90%", "80%", "70%", "60%", "50%");
				s.GPGSignInButton = Btn("GPGSignInButton", t, s.GPGSignInButtonTouched);
				s.GPGAchievementsButton = Btn("GPGAchievementsButton", t, s.GPGAchievementsButtonTouched);
				s.GPGLoadCloudSaveButton = Btn("GPGLoadCloudSaveButton", t, s.GPGLoadCloudSaveButtonTouched);
				s.GPGCloudAutoSaveButton = Btn("GPGCloudAutoSaveButton", t, s.GPGCloudAutoSaveButtonTouched);
				s.GPGCloudAutoSaveHintButton = Btn("GPGCloudAutoSaveHintButton", t, s.GPGCloudAutoSaveHintButtonTouched);
				s.GPGCloudHardSaveButton = Btn("GPGCloudHardSaveButton", t, s.GPGCloudHardSaveButtonTouched);
				s.GPGCloudHardSaveHintButton = Btn("GPGCloudHardSaveHintButton", t, s.GPGCloudHardSaveHintButtonTouched);
				// The snap content is a child of the scroll snap object.
				GameObject snap = Ui("ScrollSnap", t);
				snap.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
				s.ScrollSnapContent = Ui("ScrollSnapContent", snap.transform);
				s.AboutPanelPrefab = about;
			});
		}

		static GameObject WorkshopPanel()
		{
			return Panel<WorkshopPanelScript>("WorkshopPanel", (w, t) =>
			{
				w.usualSkinButton = Btn("UsualSkinButton", t, w.UsualSkinButtonTouched);
				w.cosmicSkinButton = Btn("CosmicSkinButton", t, w.CosmicSkinButtonTouched);
				w.telekineticSkinButton = Btn("TelekineticSkinButton", t, w.TelekineticSkinButtonTouched);
				w.rainbowSkinButton = Btn("RainbowSkinButton", t, w.RainbowSkinButtonTouched);
				w.steamSkinButton = Btn("SteamSkinButton", t, w.SteamSkinButtonTouched);
				w.angelSkinButton = Btn("AngelSkinButton", t, w.AngelSkinButtonTouched);
				w.usualSkinText = Label(w.usualSkinButton);
				w.cosmicSkinText = Label(w.cosmicSkinButton);
				w.telekineticSkinText = Label(w.telekineticSkinButton);
				w.rainbowSkinText = Label(w.rainbowSkinButton);
				w.steamSkinText = Label(w.steamSkinButton);
				w.angelSkinText = Label(w.angelSkinButton);
				w.BuySkinButton = Btn("BuySkinButton", t, w.BuySkinButtonClicked);
				w.WatchVideoToTrySkinButton = Btn("WatchVideoToTrySkinButton", t, w.WatchVideoToTrySkinButtonClicked);
			});
		}

		static GameObject GifRecordPanel()
		{
			return Panel<GifRecordPanelScript>("GifRecordPanel", (p, t) =>
			{
				// Sliders hold the recorder's ranges and start at their minimum, as a new slider does; the panel sets the saved values.
				p.RecordModeDropdown = Drop("RecordModeDropdown", t, p.RecordModeDropdownValueChangedHandler, "Continuous", "Non-continuous");
				// This hint button is wired but not kept in a panel field.
				Btn("RecordModeHintButton", t, p.RecordModeHintButtonTouched);
				// The ranges are 0..6, 1..60, 1..30 and 0..99; each handler ignores the new value,
				// and the panel reads the sliders itself.
				p.ResolutionSlider = Slide("ResolutionSlider", t, 0f, 6f, 0f, v => p.OnResolutionSliderValueChanged());
				p.RecordTimeSlider = Slide("RecordTimeSlider", t, 1f, 60f, 1f, v => p.OnRecordTimeSliderValueChanged());
				p.FPSSlider = Slide("FPSSlider", t, 1f, 30f, 1f, v => p.OnFPSSliderValueChanged());
				p.CompressionQualitySlider = Slide("CompressionQualitySlider", t, 0f, 99f, 0f, v => p.OnCompressionQualitySliderValueChanged());
				// The toggles' handlers likewise ignore the new state.
				p.AutomaticallyExportToggle = Tgl("AutomaticallyExportToggle", t, on => p.OnAutomaticallyExportToggleChanged());
				p.ShowRecordStatusToggle = Tgl("ShowRecordStatusToggle", t, on => p.OnShowStatusUIOverlayToggleChanged());
				var path = Ui("ExportPathInputField", t).AddComponent<InputField>();
				// On end edit the field passes itself to the panel; Commands.Set invokes this
				// event after setting the text.
				path.onEndEdit.AddListener(text => p.OnEndEditInputFieldDirectory(path));
				p.ExportPathInputField = path;
				p.ResetToDefaultSettingsButton = Btn("ResetToDefaultSettingsButton", t, p.ResetToDefaultSettingsButtonTouched);
				p.ExportGifButton = Btn("ExportGifButton", t, p.ExportButtonTouched);
				p.RecordGifButton = Btn("RecordGifButton", t, p.RecordButtonTouched);
				p.CancelButton = Btn("GifCancelButton", t, p.CancelButtonTouched);
				p.OpenLastGifButton = Btn("OpenLastGifButton", t, p.OpenButtonTouched);
			});
		}

		static GameObject HardcorePanel()
		{
			return Panel<HardcoreModeDescriptionPanelScript>("HardcoreModeDescriptionPanel", (p, t) =>
			{
				// The only control on this panel.
				p.okButton = Btn("HardcoreOkButton", t, p.OkButtonTouched);
			});
		}

		static GameObject RateGamePanel()
		{
			return Panel<RateGamePanelScript>("RateGamePanel", (p, t) =>
			{
				// Rate and cancel go to the panel's own handlers.
				p.RateGameButton = Btn("RateGameButton", t, p.RateGameButtonTouched);
				p.CancelButton = Btn("RateCancelButton", t, p.CancelButtonTouched);
			});
		}

		static GameObject FailedSettingsPanel()
		{
			return Panel<FailedLoadSettingsPanelScript>("FailedLoadSettingsPanel", (p, t) =>
			{
				// Both buttons call the panel's handlers.
				p.TryLoadAgainButton = Btn("TryLoadAgainButton", t, p.TryLoadAgainButtonTouched);
				p.CreateNewSettingsButton = Btn("CreateNewSettingsButton", t, p.CreateNewSettingsButtonTouched);
			});
		}
	}
}
