/*
 * Plays whole levels through GameSession by feeding it scripted key, touch, click and frame
 * commands, then reading the GameController's state, texts and stored times. The helpers read the
 * shared controller and its toast, step frames until a condition holds, tap the screen and check
 * both engines at once. The tests cover the countdown and controls, winning, crashing, pausing,
 * the tutorial, hints, the last level and best-time storage. GameSession.Restart between steps
 * checks what the stored data keeps.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
	static GameController Gc { get { return GameSession.Game; } }

	static string Toast { get { return Gc.toast.text.text; } }

	/// <summary>
	/// Steps one frame at a time and stops as soon as done holds; fails if it still does not hold
	/// after the frame cap.
	/// </summary>
	static void Until(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames && !done(); i++) GameSession.Do("frames 1");
		Assert.True(done());
	}

	/// <summary>
	/// A one-frame touch and release, which after a win or crash moves the game on.
	/// </summary>
	static void Tap() { GameSession.Do("touch 100 100", "frames 1", "release", "frames 1"); }

	static void Engines(bool left, bool right)
	{
		// Compares both flags as one tuple so a failure shows the pair.
		Assert.Equal((left, right), (Gc.rocket.isLeftEngineFiring, Gc.rocket.isRightEngineFiring));
	}

	// The first level of chapter 1 done, so its second row (id 16) can be chosen; it starts past the countdown.
	static void StartSession(bool startLevel = true)
	{
		GameSession.Start();
		Gc.global.bestTimesLevels["01-01"] = 10f;
		// 50 frames outlast the countdown, as the first test shows.
		if (startLevel) { GameSession.StartLevel(1, 2); GameSession.Do("frames 50"); }
	}

	[Fact]
	public void PlayCountsDownThenKeysAndTouchesFireTheEnginesWithCameraCompassAndTimer()
	{
		StartSession(false);
		// A stored best time of 5 s for this level is checked at the end as "00:05:00".
		Gc.global.bestTimesLevels["01-16"] = 5f;
		GameSession.StartLevel(1, 2);
		// A is held from the start: the engines stay off during the countdown's first 10 frames,
		// and the left engine fires once the timer is gone at frame 50.
		GameSession.Do("key A down", "frames 10");
		Assert.NotNull(Object.FindObjectOfType<TimerBlockyNumbers>());
		Engines(false, false);
		GameSession.Do("frames 40");
		Assert.Null(Object.FindObjectOfType<TimerBlockyNumbers>());
		Engines(true, false);
		GameSession.Do("key A up", "key RightArrow down", "frames 1");
		Engines(false, true);
		// Touches at x 100 and x 1800 fall on the left and right sides of the screen.
		GameSession.Do("key RightArrow up", "touch 100 500", "frames 1");
		Engines(true, false);
		GameSession.Do("touch 1800 500", "frames 1");
		Engines(false, true);
		GameSession.Do("release");
		// Inverse controls swap the sides, so LeftArrow fires the right engine.
		Gc.global.controlsInverse = true;
		GameSession.Do("key LeftArrow down", "frames 1");
		Engines(false, true);
		GameSession.Do("key LeftArrow up");
		Gc.global.controlsInverse = false;

		float started = Gc.Timer.getTimePassed();
		// The asserted 1.5 s for 90 frames means 1/60 s per frame.
		GameSession.Do("key A down", "key D down", "frames 90");
		Vector3 rocket = Gc.rocket.RocketBody.transform.position, site = Gc.LandingSite.transform.position;
		Assert.True(rocket.y > 5f);
		Assert.InRange(Gc.cam.transform.position.y - rocket.y, -1f, 3f);
		Assert.True(Gc.rocket.compassArrow.activeSelf);
		// The compass shows the rocket-to-site distance truncated to an integer.
		Assert.Equal(((int)Vector2.Distance(rocket, site)).ToString(), Gc.CompassText.text);
		Assert.InRange(Gc.Timer.getTimePassed() - started, 1.49f, 1.51f);
		Assert.Equal("00:05:00", Gc.Timer.bestTimeText.text);
	}

	[Fact]
	public void LandingWinsSavesTheBestTimeTellsANewRecordAndATapLoadsTheNextLevel()
	{
		StartSession();
		// A short 8-frame burst of thrust, after which the rocket is left to land.
		GameSession.Do("key A down", "key D down", "frames 8", "key A up", "key D up");
		Until(() => Gc.isLevelWon);
		Assert.Equal(L.succesfulLanding, Toast);
		Assert.Equal(L.touchScreenNextLevel, Gc.messageText.text.text);
		Assert.True(MessageText.IsActive());
		// The stored best time must survive GameSession.Restart.
		GameSession.Restart();
		float first = Gc.global.bestTimesLevels["01-16"];
		Assert.True(first > 0f);

		// The second win uses no thrust and must beat the first time, so the toast announces a
		// record.
		GameSession.StartLevel(1, 2);
		Until(() => Gc.isLevelWon);
		Assert.Contains(GameController.FirstLetterToUpper(L.brokenTimeRecord), Toast);
		Assert.Equal(L.touchScreenNextLevel, Gc.messageText.text.text);
		Assert.True(Gc.global.bestTimesLevels["01-16"] < first);
		// After a win, a tap loads the next level, id 17.
		Tap();
		Assert.Equal((1, 17), (Gc.currentLevelPackId, Gc.currentLevelId));
		Assert.False(Gc.isLevelWon);
	}

	[Fact]
	public void FlyingTooFarBreaksTheRocketCountsAFailureAndATapRestarts()
	{
		StartSession();
		GameSession.Do("key A down", "key D down");
		// Both engines are held until the rocket leaves the allowed area, with a higher cap of 600
		// frames.
		Until(() => Gc.rocket.isRocketExploded, 600);
		GameSession.Do("key A up", "key D up");
		Assert.NotEmpty(Gc.rocket.brokenPiecesMR);
		Assert.Equal(L.rocketWentTooFar, Toast);
		Assert.Equal(L.touchScreenRestart, Gc.messageText.text.text);
		RocketScript broken = Gc.rocket;
		// A tap after a crash builds a new rocket on the same level.
		Tap();
		Assert.NotSame(broken, Gc.rocket);
		Assert.False(Gc.rocket.isRocketExploded);
		Assert.Equal((1, 16), (Gc.currentLevelPackId, Gc.currentLevelId));
		// The failure count is read after GameSession.Restart, from the stored data.
		GameSession.Restart();
		Assert.Equal(1, Gc.global.failedCountLevels["01-16"]);
	}

	[Fact]
	public void TooFastBelowTheCloudsABrokenJointOrAHardLandingEachCrashOnceAndCount()
	{
		StartSession();
		// Four ways to crash: an upward speed of 40, moving the rocket to y -40, destroying the
		// body's FixedJoint2D, and an 80-frame thrust burst before letting it fall; a null toast
		// means the message is not checked.
		var crashes = new (Action make, string toast)[]
		{
			(() => Gc.rocket.RocketBody.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 40f), L.tooHighSpeed),
			(() => Gc.rocket.transform.position = new Vector3(0f, -40f, 0f), L.rocketWentTooFar),
			(() => Object.Destroy(Gc.rocket.RocketBody.GetComponent<FixedJoint2D>()), null),
			(() => GameSession.Do("key A down", "key D down", "frames 80", "key A up", "key D up"), null),
		};
		for (int i = 0; i < crashes.Length; i++)
		{
			crashes[i].make();
			Until(() => Gc.rocket.isRocketExploded);
			Assert.False(Gc.isLevelWon);
			if (crashes[i].toast != null) Assert.Equal(crashes[i].toast, Toast);
			// Each crash adds exactly one failure.
			Assert.Equal(i + 1, Gc.global.failedCountLevels["01-16"]);
			// The tap restarts the level, and 50 frames pass its countdown before the next crash.
			Tap();
			GameSession.Do("frames 50");
		}
	}

	[Fact]
	public void BackPausesTimeAndResumeCountsDownRestartReloadsMenuLeaves()
	{
		StartSession();
		GameSession.Do("key A down", "key D down", "frames 20");
		// Back pauses the game, and the rocket's position and the timer are read right after.
		GameSession.Do("click BackButton");
		Vector3 at = Gc.rocket.RocketBody.transform.position;
		float time = Gc.Timer.getTimePassed();
		// 30 paused frames change neither value: timeScale is 0 and the blur is on at its default
		// size.
		GameSession.Do("frames 30");
		Assert.Equal(ScreenType.PlayPausedScreen, Gc.currentScreen);
		Assert.True(Gc.ToolCanvas.PausePanel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(at, Gc.rocket.RocketBody.transform.position);
		BlurOptimizedScript blur = Gc.GetComponent<BlurOptimizedScript>();
		Assert.True(blur.enabled && blur.blurSize == Gc.BlurSizeDefault);
		// Resume first runs the countdown again with the rocket still frozen; after 50 frames in
		// all, time runs again and the held keys lift the rocket.
		GameSession.Do("click ResumeButton", "frames 5");
		Assert.False(Gc.ToolCanvas.PausePanel.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<TimerBlockyNumbers>());
		Assert.Equal(at, Gc.rocket.RocketBody.transform.position);
		GameSession.Do("frames 45");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Gc.Timer.getTimePassed() > time);
		Assert.True(Gc.rocket.RocketBody.transform.position.y > at.y);

		// Escape also pauses.
		GameSession.Do("key A up", "key D up", "key Escape down", "frames 1", "key Escape up");
		Assert.Equal(ScreenType.PlayPausedScreen, Gc.currentScreen);
		// Restart reloads the level, and after its countdown the rocket is back at its start
		// height, between -3 and -2.
		GameSession.Do("click RestartButton", "frames 50");
		Assert.Equal(ScreenType.PlayScreen, Gc.currentScreen);
		Assert.InRange(Gc.rocket.RocketBody.transform.position.y, -3f, -2f);
		// Leaving to the menu must put timeScale back to 1.
		GameSession.Do("click BackButton", "click MenuButton", "frames 2");
		Assert.Equal(ScreenType.MainMenuScreen, Gc.currentScreen);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Gc.ToolCanvas.PlayButton.gameObject.activeSelf);
	}

	[Fact]
	public void TutorialTeachesLeftRightBothThenShowsTheLandingSite()
	{
		GameSession.Start();
		// The first level is the tutorial: there is no countdown, and each message waits for its
		// input, by key or by touch.
		GameSession.StartLevel(1, 1);
		Assert.Null(Object.FindObjectOfType<TimerBlockyNumbers>());
		Assert.Equal(L.touchLeftScreenLeftThrust, Gc.messageText.text.text);
		GameSession.Do("key A down", "frames 1", "key A up", "frames 1");
		Assert.Equal(L.touchRightScreenRightThrust, Gc.messageText.text.text);
		GameSession.Do("touch 1800 500", "frames 1", "release", "frames 1");
		Assert.Equal(L.touchBothSidesTutorial, Gc.messageText.text.text);
		// Firing both engines at once leads to the landing-site step, where the camera looks at
		// the site.
		GameSession.Do("key A down", "key D down", "frames 1", "key A up", "key D up");
		Assert.Equal(L.landRocketHere, Gc.messageText.text.text);
		Assert.Equal(Gc.LandingSite, Gc.cameraFocusObject);
		// After a right-engine tap and 60 frames, the camera is back on the engine block, the
		// timer plays and the tutorial touch panel is hidden.
		GameSession.Do("frames 100", "key D down", "frames 1", "key D up", "frames 60");
		Assert.Equal(L.landRocketLandingPlatform, Gc.messageText.text.text);
		Assert.Equal(Gc.rocket.engineBlockGameObject, Gc.cameraFocusObject);
		Assert.Equal(TimerScript.Mode.Play, Gc.Timer.mode);
		Assert.False(Gc.ToolCanvas.TutorialTouchPanel.activeSelf);
	}

	[Fact]
	public void TutorialStepsLetOnlyTheTaughtEngineFireAndInverseControlsSwapTheTexts()
	{
		GameSession.Start();
		// Inverse controls are set before the level starts so the tutorial texts name the swapped
		// sides.
		Gc.global.controlsInverse = true;
		GameSession.StartLevel(1, 1);
		Assert.Equal(L.touchLeftScreenRightThrust, Gc.messageText.text.text);
		// Only the taught engine can fire during a step: D, which gives the left engine under
		// inverse controls, is ignored, while a left touch fires the right engine.
		GameSession.Do("key D down", "frames 1");
		Engines(false, false);
		GameSession.Do("key D up", "touch 100 500", "frames 1", "release");
		Engines(false, true);
		GameSession.Do("frames 1");
		Assert.Equal(L.touchRightScreenLeftThrust, Gc.messageText.text.text);
		// In the next step A is ignored and D fires the left engine.
		GameSession.Do("key A down", "frames 1");
		Engines(false, false);
		GameSession.Do("key A up", "key D down", "frames 1");
		Engines(true, false);
		// One frame later the step has moved on and the held D no longer fires.
		GameSession.Do("frames 1");
		Engines(false, false);
		// A joins the held D, both sides at once, and the landing-site step appears with the
		// engines still off.
		GameSession.Do("key A down", "frames 1");
		Assert.Equal(L.landRocketHere, Gc.messageText.text.text);
		Engines(false, false);
	}

	[Fact]
	public void HintsOfLevels9And10VanishWhenTheRocketHitsTheirTriggers()
	{
		GameSession.Start();
		Gc.global.LUnB = true;
		Gc.global.bestTimesLevels["01-04"] = 10f;
		Gc.global.bestTimesLevels["01-05"] = 10f;
		foreach (int row in new[] { 9, 10 })
		{
			GameSession.StartLevel(1, row);
			GameSession.Do("frames 50");
			// Row 9 holds two hints and row 10 one; full thrust reaches their triggers within 60
			// frames.
			int hints = row == 9 ? 2 : 1;
			Assert.Equal(hints, Object.FindObjectsOfType<HintScript>().Length);
			GameSession.Do("key A down", "key D down");
			Until(() => Object.FindObjectsOfType<HintScript>().Length == 0, 60);
			// Back then Menu leaves the level before the next row starts.
			GameSession.Do("key A up", "key D up", "click BackButton", "click MenuButton");
		}
	}

	[Fact]
	public void TheLastLevelOfTheLastChapterHasNoNextLevel()
	{
		StartSession(false);
		Global global = Gc.global;
		global.LUnB = true;
		global.showedRateDialog = true;
		// With level 7 of pack 4 counted as done, the menu clicks open level 8, the last one.
		global.bestTimesLevels["04-07"] = 10f;
		GameSession.Do("click PlayButton", "click Level pack 4", "click 8");
		Until(() => Gc.isLevelWon);
		// This win shows no next-level message, and a tap stays on level 8.
		Assert.False(MessageText.IsActive());
		Tap();
		Assert.Equal((4, 8), (Gc.currentLevelPackId, Gc.currentLevelId));
	}

	[Fact]
	public void BestTimesKeepTheBetterTimePerModeAndAFirstCompletionIsNoRecord()
	{
		GameSession.Start();
		// A level with no stored time reads as -1.
		Assert.Equal(-1f, Gc.getBestLevelTime(1, 16));
		// 0 is not kept, since 20 becomes the best; a first real time is no record, and a slower
		// 25 leaves 20 in place.
		Assert.False(Gc.setBestLevelTime(1, 16, 0f));
		Assert.False(Gc.setBestLevelTime(1, 16, 20f));
		Assert.False(Gc.setBestLevelTime(1, 16, 25f));
		Assert.Equal(20f, Gc.getBestLevelTime(1, 16));
		// 15 beats 20 and counts as a record.
		Assert.True(Gc.setBestLevelTime(1, 16, 15f));
		// Hardcore keeps its own times: it starts empty again, and 30 is its first time.
		Gc.global.hardcore = true;
		Assert.Equal(-1f, Gc.getBestLevelTime(1, 16));
		Assert.False(Gc.setBestLevelTime(1, 16, 30f));
		Assert.Equal(30f, Gc.getBestLevelTime(1, 16));

		// After Restart, the hardcore flag and both times are still there.
		GameSession.Restart();
		Assert.Equal(30f, Gc.getBestLevelTime(1, 16));
		Gc.global.hardcore = false;
		Assert.Equal(15f, Gc.getBestLevelTime(1, 16));
	}
}
