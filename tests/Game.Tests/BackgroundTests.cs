/*
 * xUnit tests that drive a game session through levels and frames. They check which background
 * objects are active, the sun and moon path, parallax and camera limits, the off-screen indicator
 * and skin effects. Shown packs the active flags of four background groups into digit strings
 * through F, so one Assert.Equal compares the whole scene. StartSession sets global flags and best
 * times for four levels before the tests enter other chapters. Play starts a level and runs 50
 * frames, and Close compares colours by their summed RGB difference.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;
using Bg = GameController.Background;

public class BackgroundTests
{
	static GameController G { get { return GameSession.Game; } }

	/// <summary>
	/// Flags map to digits in order, so (true, false, true) gives "101".
	/// </summary>
	static string F(params bool[] f) { return string.Concat(f.Select(b => b ? "1" : "0")); }

	// Earth (sun, mountains, bottom), Mars (same), fourth chapter (sun, planes, no sky, mist, birds,
	// perspective camera), light background (sprite-light camera and effect, no planes, clouds).
	static string Shown()
	{
		// Sky, mist, birds, the orthographic camera, background planes and bottom clouds are
		// negated, so in the expected strings each group reads as all ones when shown and all
		// zeros when hidden.
		return F(G.sunScriptEarth.gameObject.activeSelf, G.bckgListMountainsEarth[0].gameObject.activeSelf, G.bottomRectEarth.activeSelf) + " "
			+ F(G.sunScriptMars.gameObject.activeSelf, G.bckgListMountainsMars[0].gameObject.activeSelf, G.bottomRectMars.activeSelf) + " "
			+ F(G.sunScriptFourthCh.gameObject.activeSelf, G.backgroundPlaneParentFourthCh.activeSelf, !G.skyObject.activeSelf, !G.mistObjs[0].activeSelf, !G.bckgBirds[0].activeSelf, !G.cam.orthographic) + " "
			+ F(G.SpriteLightCamera.gameObject.activeSelf, G.cam.GetComponent<Prime31.SpriteLightKitImageEffect>().enabled, !G.backgroundPlaneParent.activeSelf, !G.CloudsBottomTiling.activeSelf);
	}

	static void StartSession()
	{
		GameSession.Start();
		G.global.LUnB = true;
		foreach (string level in new[] { "01-01", "01-15", "02-15", "03-10" }) G.global.bestTimesLevels[level] = 10f;
	}

	/// <summary>
	/// Running 50 frames after StartLevel means the checks see the level after it has run, not its
	/// first frame.
	/// </summary>
	static void Play(int pack, int index) { GameSession.StartLevel(pack, index); GameSession.Do("frames 50"); }

	static void Close(Color expected, Color actual)
	{
		// Alpha is not compared; expected (1, 1, 1) against actual (0.98, 0.99, 1) differs by 0.03
		// and passes.
		Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.05f, expected + " but was " + actual);
	}

	[Fact]
	public void EachChapterShowsItsBackgroundKeepsTheTimeOfDayAndIsRestoredAtStart()
	{
		StartSession();
		Assert.Equal("111 000 000000 0000", Shown());
		// Earth's clock is set to 0.4 of its day so that the switch to Mars can be checked to
		// carry the same fraction of the day over.
		G.sunScriptEarth.curTime = 0.4f * G.sunScriptEarth.dayNightLength;
		Play(2, 1);
		Assert.Equal((Bg.Mars, "000 111 000000 0000"), (G.activeBackground, Shown()));
		Assert.Same(G.sunScriptMars, G.sunScript);
		// The upper bound of 0.41 leaves room for the time that passes during Play's 50 frames.
		Assert.InRange(G.sunScriptMars.curTime / G.sunScriptMars.dayNightLength, 0.4f, 0.41f);
		GameSession.Do("click BackButton", "click MenuButton");
		Play(3, 1);
		Assert.Equal((Bg.ExperimentalLightBackground, "000 000 000000 1111"), (G.activeBackground, Shown()));
		GameSession.Do("click BackButton", "click MenuButton");
		Play(4, 1);
		Assert.Equal((Bg.FourthChapter, "000 000 111111 0000"), (G.activeBackground, Shown()));
		Assert.Same(G.sunScriptFourthCh, G.sunScript);

		// After Restart the fourth-chapter background and the 3D level menu are expected, so the
		// last chapter played is kept across the restart.
		GameSession.Restart();
		Assert.Equal((Bg.FourthChapter, "000 000 111111 0000"), (G.activeBackground, Shown()));
		Assert.Equal("LevelMenu3D(Clone)", G.loadedLevel.name);
		Play(1, 2);
		Assert.Equal((Bg.Earth, "111 000 000000 0000"), (G.activeBackground, Shown()));
	}

	[Fact]
	public void SunAndMoonCircleThePivotWhileTheSkyAndAmbientTurnFromDayToNight()
	{
		GameSession.Start();
		SunScript sun = G.sunScript;
		sun.distanceFromCenterToSunMoon = 10f;
		sun.ambient_dayColor = Color.white;
		sun.ambient_nightColor = new Color(0.1f, 0.1f, 0.3f);
		sun.sky_dayBeginColorTop = sun.sky_dayMiddleColorTop = Color.cyan;
		sun.sky_nightColorTop = Color.blue;
		void At(float part)
		{
			sun.curTime = part * sun.dayNightLength;
			GameSession.Do("frames 60");
			// The angle is taken from curTime after the frames, so time passed during them does
			// not break the check. At half a day a = 0, which puts the sun at (0, 10) above the
			// pivot and the moon at (0, −10).
			float a = (sun.curTime / sun.dayNightLength - 0.5f) * 2f * Mathf.PI;
			Near(-10f * Mathf.Sin(a), 10f * Mathf.Cos(a), sun.sunObject.transform.position);
			Near(10f * Mathf.Sin(a), -10f * Mathf.Cos(a), sun.moonObject.transform.position);
		}
		// At 0.145, a ≈ −2.23 rad, so the sun is near (7.9, −6.1) below the pivot, and both glows
		// are expected to be active.
		At(0.145f);
		Assert.True(sun.SunGlowObject.activeSelf && sun.sunTextureMR.gameObject.activeSelf && sun.MoonGlowObject.activeSelf);
		// At 0.345 the sun is near (8.3, 5.6) above the pivot; the moon is hidden, and the ambient
		// light and sky top take the day colours.
		At(0.345f);
		Assert.False(sun.MoonGlowObject.activeSelf || sun.moonTextureMR.gameObject.activeSelf);
		Close(Color.white, RenderSettings.ambientLight);
		Close(Color.cyan, sun.SpriteDiffuseGradientMaterial.GetColor("_Color2"));
		At(0.645f);
		Assert.True(sun.MoonGlowObject.activeSelf);
		// At 0.845 the sun is near (−8.3, −5.6) below the pivot and hidden, and the colours turn
		// to night.
		At(0.845f);
		Assert.False(sun.SunGlowObject.activeSelf || sun.sunTextureMR.gameObject.activeSelf);
		Close(sun.ambient_nightColor, RenderSettings.ambientLight);
		Close(Color.blue, sun.SpriteDiffuseGradientMaterial.GetColor("_Color2"));
	}

	[Fact]
	public void BackgroundPlanesFollowTheCameraByTheirDivisorsAndTheViewStaysAboveTheClouds()
	{
		StartSession();
		Play(1, 2);
		G.rocket.transform.position += new Vector3(40f, 20f, 0f);
		GameSession.Do("frames 3");
		Vector3 cam = G.cam.transform.position, engine = G.rocket.engineBlockTransform.position;
		// After 3 frames the camera is expected at the engine block's x and 2 units above its y.
		Near(engine.x, engine.y + 2f, cam);
		GameObject[] planes = { G.backgroundPlane1, G.backgroundPlane2, G.backgroundPlane3, G.backgroundPlane4, G.backgroundPlane5 };
		// Each plane is expected at camera − camera/divisor. A camera x of 45 with divisor 9 gives
		// 40, and the infinite divisor gives 0, so the fifth plane sits exactly at the camera.
		float[] dx = { 9f, 13.5f, 20.25f, 20.25f, float.PositiveInfinity }, dy = { 25f, 37.5f, 56.25f, 56.25f, float.PositiveInfinity };
		for (int i = 0; i < 5; i++) Near(cam.x - cam.x / dx[i], cam.y - cam.y / dy[i], planes[i].transform.position);
		// At least one cloud tile must span the camera's x, with its right edge at its position
		// and its left edge cloudsWidth before it.
		Assert.Contains(Object.FindObjectsOfType<CloudsParallaxTiling>(), c => c.transform.position.x - c.cloudsWidth <= cam.x && cam.x <= c.transform.position.x);

		// The engine position read earlier is used to move the rocket so the engine block stands 6
		// units above the clouds' initial height.
		G.rocket.transform.position += new Vector3(0f, G.cloudsBottomInitialPos.y + 6f - engine.y, 0f);
		GameSession.Do("frames 1");
		// The expected y puts the camera's bottom edge (y minus orthographicSize) on the clouds'
		// initial height, not 2 units above the engine.
		Assert.Equal(G.cloudsBottomInitialPos.y + G.cam.orthographicSize, G.cam.transform.position.y, 3);
	}

	[Fact]
	public void OffScreenIndicatorShowsAtTheScreenEdgeTowardsTheLandingSiteOnlyWhenItIsOutOfView()
	{
		StartSession();
		Play(1, 2);
		var indicator = G.loadedLevel.GetComponentInChildren<ScreenEdgeIndicatorScript>();
		Renderer arrow = indicator.GetComponent<Renderer>();
		Assert.False(arrow.enabled);
		// A is held alone for 10 frames, then both keys for 110 frames, after which the arrow is
		// expected to be shown.
		GameSession.Do("key A down", "frames 10", "key D down", "frames 110");
		Assert.True(arrow.enabled);
		Vector3 cam = G.cam.transform.position, site = G.LandingSite.transform.position;
		float bottom = cam.y - G.cam.orthographicSize;
		// The expected x is where the line from the camera centre to the landing site crosses the
		// bottom edge. A camera at (0, 10) with half height 5 and a site at (4, 0) gives x = 0 +
		// 4·(5−10)/(0−10) = 2. The expected y is that edge raised by ScreenBorderOffsetDelta.
		Near(cam.x + (site.x - cam.x) * (bottom - cam.y) / (site.y - cam.y), bottom + indicator.ScreenBorderOffsetDelta, indicator.transform.position);
		Assert.Equal(90f, indicator.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void SkinEffectsFollowTheEnginesAndTheChapter()
	{
		StartSession();
		G.global.TSB = G.global.SSB = G.global.ASB = G.global.RSB = true;
		// Each skin is saved to the global data and the session is restarted before the level, so
		// the rocket is built with the new skin.
		RocketScript Fly(RocketSkin skin, int pack = 1, int index = 2)
		{
			G.global.rocketSkin = skin;
			Global.Save(G.global);
			GameSession.Restart();
			Play(pack, index);
			Assert.Equal(skin, G.rocket.rocketType);
			return G.rocket;
		}
		// Presses or releases both A and D, then runs 60 frames.
		void Engines(string upDown) { GameSession.Do("key A " + upDown, "key D " + upDown, "frames 60"); }

		RocketScript r = Fly(RocketSkin.TelekineticSkin);
		Assert.Equal(r.telekineticAnimationSpeedIdle, r.TelekineticAnimation.speed);
		Engines("down");
		Assert.Equal(r.telekineticAnimationSpeedTwoEngines, r.TelekineticAnimation.speed);
		GameSession.Do("key A up", "frames 1");
		Assert.Equal(r.telekineticAnimationSpeedOneEngine, r.TelekineticAnimation.speed);

		r = Fly(RocketSkin.SteamSkin);
		var arrow = r.GetComponentInChildren<SteamArrowScript>();
		(arrow.LeftAngleLimit, arrow.RightAngleLimit, arrow.AngleChangeSpeedPerSecond) = (60f, -60f, 5f);
		var fire = r.GetComponentInChildren<SteamRocketFireScript>();
		(fire.StartSpeedMin2Engines, fire.StartSpeedMax2Engines) = (5f, 8f);
		GameSession.Do("frames 60");
		// With no engine on, the arrow is expected near the 60 limit; with both engines on, it is
		// expected near −60.
		Assert.InRange(Mathf.DeltaAngle(0f, arrow.transform.localEulerAngles.z), 55f, 60f);
		Engines("down");
		Assert.InRange(Mathf.DeltaAngle(0f, arrow.transform.localEulerAngles.z), -60f, -55f);
		ParticleSystem.MinMaxCurve speed = fire.GetComponent<ParticleSystem>().main.startSpeed;
		Assert.Equal((5f, 8f), (speed.constantMin, speed.constantMax));

		r = Fly(RocketSkin.AngelSkin);
		var wings = r.AngelWingContainer.GetComponent<AngelWingsSpeedScript>();
		var alpha = r.GetComponentInChildren<AngelWingAlphaScript>();
		// The test expects this −0.5 to reach the material's colour as alpha 0 once the engines
		// run.
		alpha.alpha = -0.5f;
		Assert.Equal(wings.WingAnimationSpeedEngines0, wings.animators[0].speed);
		Engines("down");
		Assert.Equal(wings.WingAnimationSpeedEngines2, wings.animators[0].speed);
		Assert.Equal(new Color(1f, 1f, 1f, 0f), alpha.material.GetColor("_Color"));

		r = Fly(RocketSkin.RainbowSkin);
		// The rainbow light objects stay hidden in a pack 1 level and are expected to be active
		// once a pack 3 level runs.
		Assert.False(r.RainbowParticleLightObjects[0].activeSelf);
		GameSession.Do("click BackButton", "click MenuButton");
		Play(3, 1);
		Assert.True(G.rocket.RainbowParticleLightObjects[0].activeSelf);
	}
}
