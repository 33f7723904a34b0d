/*
 * Drives the game's platform components through EngineLoop and checks where they are after set
 * amounts of simulated time. Each test resets the loop and builds its objects inside
 * EngineLoop.Build. It then alternates Run or Frame with asserts on position, angle, scale or
 * alpha, so each expected value is a distance covered at the configured speed. Mover, Zone and
 * Engine build a moving platform, a trigger zone and a tagged engine block. The trigger tests move
 * the engine block into and out of a zone between runs to switch platforms on and off.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

public class PlatformTests
{
	/// <summary>
	/// Builds a kinematic platform at (x, y) whose MovingPlatformScript follows the given points at
	/// 1 unit per second; with startFromInitStepIndex set, the tests expect it to start on a route
	/// point rather than at (x, y).
	/// </summary>
	static MovingPlatformScript Mover(float x, float y, MovingPlatformScript.Looping looping, params GameObject[] points)
	{
		GameObject go = Make("platform", x, y);
		go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<PlatformController>();
		var m = go.AddComponent<MovingPlatformScript>();
		m.points = new List<GameObject>(points);
		m.speed = 1;
		m.startFromInitStepIndex = true;
		m.looping = looping;
		return m;
	}

	[Fact]
	public void MovingPlatformFollowsItsPointsAndTurnsBack()
	{
		EngineLoop.Reset();
		MovingPlatformScript m = null;
		// Starting at (5, 5) does not affect the route: after 1 s the platform is at (1, 0), one
		// unit past p0 toward p1.
		EngineLoop.Build(() => m = Mover(5, 5, MovingPlatformScript.Looping.StartMidEndMidStart, Make("p0", 0, 0), Make("p1", 2, 0), Make("p2", 2, 2)));
		Transform t = m.transform;
		Run(1);
		Near(1, 0, t.position);
		// The 2 units to p1 plus 1 unit up give (2, 1) at 3 s, and p2 is reached at 4 s.
		Run(2);
		Near(2, 1, t.position);
		Run(1);
		Near(2, 2, t.position);
		// StartMidEndMidStart turns back at p2, so 1.5 s later the platform is 1.5 down the
		// p2-to-p1 leg, at (2, 0.5).
		Run(1.5f);
		Near(2, 0.5f, t.position);
	}

	[Fact]
	public void MovingPlatformRouteStopsWrapsOrWaitsItsDelay()
	{
		EngineLoop.Reset();
		MovingPlatformScript stop = null, wrap = null, late = null;
		EngineLoop.Build(() =>
		{
			GameObject[] pts = { Make("p0", 0, 0), Make("p1", 2, 0), Make("p2", 2, 2) };
			stop = Mover(0, 0, MovingPlatformScript.Looping.None, pts);
			wrap = Mover(0, 0, MovingPlatformScript.Looping.StartMidEndStartMidEnd, pts);
			late = Mover(0, 0, MovingPlatformScript.Looping.None, pts);
			late.delay = 0.5f;
		});
		// late first waits out its 0.5 s delay, so in 1 s it covers only 0.5 units.
		Run(1);
		Near(0.5f, 0, late.transform.position);
		Run(4);
		// After 5 s the whole 4-unit route is done, and with Looping.None stop stays at p2.
		Near(2, 2, stop.transform.position);
		// wrap goes from p2 straight back to p0, so its extra second moves it 1 unit along (-1,
		// -1)/√2, which is √0.5 off each axis.
		Near(2 - Mathf.Sqrt(0.5f), 2 - Mathf.Sqrt(0.5f), wrap.transform.position);
	}

	static TriggerContinuousScript Zone(float x)
	{
		GameObject zone = Make("zone", x, 0);
		zone.AddComponent<BoxCollider2D>().isTrigger = true;
		return zone.AddComponent<TriggerContinuousScript>();
	}

	// The rocket's engine block; the zone at x = 10 sees it when it is moved there.
	static GameObject Engine()
	{
		GameObject engine = Make("engine", 20, 0, "engineBlock");
		engine.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		engine.AddComponent<BoxCollider2D>();
		return engine;
	}

	[Fact]
	public void PlatformWaitsForTheRocketInItsTriggerAndResetsWhenItLeaves()
	{
		EngineLoop.Reset();
		MovingPlatformScript m = null;
		GameObject engine = null, radial = null;
		EngineLoop.Build(() =>
		{
			var trigger = Zone(10);
			// InitStepIndex 1 starts both platforms at their middle points, (0, 0) and (0, 12);
			// entering the zone activates them and leaving it deactivates them.
			m = Mover(0, 0, MovingPlatformScript.Looping.StartMidEndMidStart, Make("p0", -1, 0), Make("p1", 0, 0), Make("p2", 1, 0));
			m.InitStepIndex = 1;
			m.ActivateTrigContEnterList = new List<TriggerContinuousScript> { trigger };
			m.DeactivateTrigContExitList = new List<TriggerContinuousScript> { trigger };
			radial = Make("radial", 0, 12);
			radial.AddComponent<PlatformController>();
			// The points give distances 1, 2 and 3 from the pivot at (0, 10), so this platform
			// moves along the vertical ray above the pivot.
			var c = radial.AddComponent<ChangeDistanceFromPointPlatformScript>();
			c.Pivot = Make("pivot", 0, 10);
			c.points = new List<GameObject> { Make("q0", 0, 11), Make("q1", 0, 12), Make("q2", 0, 13) };
			c.InitStepIndex = 1;
			c.startFromInitStepIndex = true;
			c.speed = 1;
			c.looping = ChangeDistanceFromPointPlatformScript.Looping.StartMidEndMidStart;
			c.ActivateTrigContEnterList = new List<TriggerContinuousScript> { trigger };
			c.DeactivateTrigContExitList = new List<TriggerContinuousScript> { trigger };
			engine = Engine();
		});
		// With the engine block still at x = 20, neither platform has left its start.
		Run(1);
		Near(0, 0, m.transform.position);
		Near(0, 12, radial.transform.position);
		engine.transform.position = new Vector3(10, 0, 0);
		// Inside the zone for 1.5 s, each platform takes 1 s to the far end and 0.5 s back, giving
		// 0.5; the upper bound allows for the frame in which the trigger is noticed.
		Run(1.5f);
		Assert.InRange(m.transform.position.x, 0.5f, 0.6f);
		Assert.InRange(radial.transform.position.y, 12.5f, 12.6f);
		// Leaving the zone returns both platforms to their start points within 0.5 s.
		engine.transform.position = new Vector3(20, 0, 0);
		Run(0.5f);
		Near(0, 0, m.transform.position);
		Near(0, 12, radial.transform.position);
		// Left while heading back, the route starts again in its first direction.
		engine.transform.position = new Vector3(10, 0, 0);
		Run(0.5f);
		Assert.InRange(m.transform.position.x, 0.4f, 0.5f);
		Assert.InRange(radial.transform.position.y, 12.4f, 12.5f);
	}

	[Fact]
	public void TriggeredDoorSwingsOpenWhileTheRocketIsInAndBackFasterWhenItLeaves()
	{
		EngineLoop.Reset();
		GameObject door = null, engine = null;
		EngineLoop.Build(() =>
		{
			var trigger = Zone(10);
			// The door's centre starts 2 units right of the hinge at (0, 0); at 90 degrees per
			// second it swings up to (0, 2) in 1 s and stops at the 90-degree limit.
			door = Make("door", 2, 0);
			door.AddComponent<PlatformController>();
			var s = door.AddComponent<MoveRotatePlatformScript>();
			s.centerObject = Make("center", 2, 0);
			s.pivotObject = Make("hinge", 0, 0);
			s.rotation = MoveRotatePlatformScript.Rotation.LimitedAngleNonLooping;
			s.rotateAngle = 90;
			s.rotationSpeed = 90;
			// Deactivation reverses the swing at twice the speed, 180 degrees per second.
			s.ReverseOnTriggerDeactivate = true;
			s.ReverseOnTriggerDeactivateSpeedMultiplier = 2;
			s.ActivateTrigContEnterList = new List<TriggerContinuousScript> { trigger };
			s.DeactivateTrigContExitList = new List<TriggerContinuousScript> { trigger };
			// This second zone at x = 30 can only deactivate the door.
			s.DeactivateTrigContEnterList = new List<TriggerContinuousScript> { Zone(30) };
			engine = Engine();
		});
		Transform t = door.transform;
		// There has been no activation yet, so the door stays at (2, 0).
		Run(0.5f);
		Near(2, 0, t.position);
		// At x = 30 a second deactivation comes before the next activation: the door stays shut.
		foreach (var (x, seconds, ex, ey) in new[] { (10f, 1.2f, 0f, 2f), (20f, 0.25f, 1.41f, 1.41f), (20f, 0.5f, 2f, 0f), (30f, 0.25f, 2f, 0f), (10f, 0.5f, 1.41f, 1.41f) })
		{
			engine.transform.position = new Vector3(x, 0, 0);
			Run(seconds);
			Near(ex, ey, t.position, 0.2f);
		}
	}

	[Fact]
	public void RotatingPlatformTurnsAroundItsPivotEdge()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("platform", 1, 0);
			// Width 2 centred at (1, 0) with pivot (0, 0.5) puts the turning point on the left
			// edge, at the origin.
			go.transform.localScale = new Vector3(2, 1, 1);
			go.AddComponent<PlatformController>().pivot = new Vector2(0, 0.5f);
			go.AddComponent<RotatingPlatformScript>().rotationSpeed = 90;
		});
		// A quarter turn at 90 degrees per second carries the centre from (1, 0) to (0, 1).
		Run(1);
		Near(0, 1, go.transform.position);
		Assert.Equal(90, go.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void MoveRotatePlatformSwingsAroundPivotObjectAndBack()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("platform", 2, 0);
			go.AddComponent<PlatformController>();
			var s = go.AddComponent<MoveRotatePlatformScript>();
			s.centerObject = Make("center", 2, 0);
			s.pivotObject = Make("pivot", 0, 0);
			s.rotation = MoveRotatePlatformScript.Rotation.LimitedAngleLooping;
			s.rotateAngle = 90;
			s.rotationSpeed = 90;
			// With isSelfRotate set, the asserts expect the platform's own z angle to match the
			// swing angle.
			s.isSelfRotate = true;
		});
		// 1 s at 90 degrees per second reaches the 90-degree limit, turning (2, 0) about the
		// origin to (0, 2).
		Run(1);
		Near(0, 2, go.transform.position);
		Assert.Equal(90, go.transform.eulerAngles.z, 1);
		// LimitedAngleLooping swings back, so half a second later the angle is 45 and the position
		// is 2·(cos 45°, sin 45°) = (√2, √2).
		Run(0.5f);
		Near(Mathf.Sqrt(2), Mathf.Sqrt(2), go.transform.position);
		Assert.Equal(45, go.transform.eulerAngles.z, 1);
	}

	// The pivot sits below the centre: the snap must put the pivot point (not the centre) on the ray from Pivot.
	[Fact]
	public void ChangeDistancePlatformSnapsItsPivotOntoTheRayAndMovesAlongIt()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("platform", 5, 1);
			// Height 2 centred at (5, 1) with pivot (0.5, 0) puts the pivot point at the bottom
			// centre, (5, 0).
			go.transform.localScale = new Vector3(1, 2, 1);
			go.AddComponent<PlatformController>().pivot = new Vector2(0.5f, 0);
			var s = go.AddComponent<ChangeDistanceFromPointPlatformScript>();
			s.Pivot = Make("pivot", 0, 0);
			// The expected positions use only these points' distances from Pivot, 3 and 1, not
			// their directions; the ray runs from (0, 0) toward the platform along +x.
			s.points = new List<GameObject> { Make("p0", 0, 3), Make("p1", -1, 0) };
			s.startFromInitStepIndex = true;
			s.speed = 1;
		});
		// One frame snaps the pivot point to distance 3, at (3, 0), which puts the centre at (3,
		// 1).
		EngineLoop.Frame();
		Near(3, 1, go.transform.position);
		// At 1 unit per second the distance drops to 2 after 1 s, reaches 1 after 2 more seconds
		// and stays there.
		Run(1);
		Near(2, 1, go.transform.position);
		Run(3);
		Near(1, 1, go.transform.position);
	}

	[Fact]
	public void SizeChangePlatformGrowsAndShrinksFromItsPivotEdge()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("platform", 0, 0);
			// Pivot (0, 0.5) is the left edge, which starts at -0.5 for width 1 centred at 0.
			go.AddComponent<PlatformController>().pivot = new Vector2(0, 0.5f);
			var s = go.AddComponent<SizeChangeScript>();
			s.sizeList = new List<Vector2> { new Vector2(1, 1), new Vector2(3, 1) };
			s.durationList = new List<float> { 1, 1 };
			s.looping = SizeChangeScript.Looping.StartMidEndMidStart;
		});
		// Every half second the width goes 1 → 2 → 3 → 2 while the left edge, position minus half
		// the width, stays at -0.5; for example, width 3 needs centre 1.
		foreach (float width in new[] { 2f, 3f, 2f })
		{
			Run(0.5f);
			Assert.Equal(width, go.transform.localScale.x, 2);
			Assert.Equal(-0.5f, go.transform.position.x - width / 2, 2);
		}
	}

	[Fact]
	public void FadingPlatformFadesAfterARocketPartTouchesItThenGoes()
	{
		EngineLoop.Reset();
		SpriteRenderer touched = null, other = null;
		EngineLoop.Build(() =>
		{
			// Two identical platforms each start with a falling leg in contact; only the leg over
			// x = 0 carries the rocketLeg tag.
			foreach (var (x, tag) in new[] { (0f, "rocketLeg"), (10f, "Untagged") })
			{
				GameObject p = Make("fading", x, 0);
				p.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
				SpriteRenderer r = p.AddComponent<SpriteRenderer>();
				var f = p.AddComponent<FadingPlatformScript>();
				f.timeToFade = 1;
				GameObject leg = Make("leg", x, 1, tag);
				leg.AddComponent<Rigidbody2D>();
				leg.AddComponent<BoxCollider2D>();
				if (x == 0) touched = r; else other = r;
			}
		});
		// With half of timeToFade gone, the touched platform's alpha is near 0.5.
		Run(0.5f);
		Assert.InRange(touched.color.a, 0.4f, 0.6f);
		// At 1.2 s the fade is over and the renderer has been destroyed; Unity's overloaded ==
		// reports a destroyed object as null, which Assert.Null would not detect.
		Run(0.7f);
		Assert.True(touched == null);
		// The untagged leg leaves the other platform fully opaque.
		Assert.Equal(1, other.color.a);
	}

	[Fact]
	public void FadingTileWithAStartAlphaFadesWhenTouched()
	{
		EngineLoop.Reset();
		GameObject tile = null;
		EngineLoop.Build(() =>
		{
			tile = Make("tile", 0, 0, "triggerGood");
			tile.AddComponent<BoxCollider2D>();
			// A tile has no SpriteRenderer, so its fade is read from the vertex colours of its
			// mesh.
			tile.AddComponent<TileMesh>().imageRenderSize = Vector2.one;
			tile.GetComponent<MeshRenderer>().material = new Material((Shader)null);
			var f = tile.AddComponent<FadingPlatformScript>();
			f.setStartAlpha = 0.5f;
			f.timeToFade = 1;
			GameObject leg = Make("leg", 0, 1, "rocketLeg");
			leg.AddComponent<Rigidbody2D>();
			leg.AddComponent<BoxCollider2D>();
		});
		// After 0.3 s the tile still exists and its alpha lies strictly between fully shown and
		// gone.
		Run(0.3f);
		Assert.True(tile != null);
		Assert.InRange(tile.GetComponent<MeshFilter>().sharedMesh.colors[0].a, 0.05f, 0.95f);
	}

	[Fact]
	public void TrapElementGivesItsPlatformsOneRotationSpeedAndMoveTime()
	{
		EngineLoop.Reset();
		GameObject turner = null, mover = null, keeper = null;
		EngineLoop.Build(() =>
		{
			GameObject trap = Make("trap", 0, 0);
			var s = trap.AddComponent<TrapElementScript>();
			// The trap gives its child platforms 45 degrees per second, and a 2 s move time that
			// mover, with SetTimeToCalcSpeedOnStart set, turns into a speed.
			s.SetRotationSpeed = true;
			s.RotationSpeed = 45;
			s.SetTimeToCalcSpeedForChangeDistance = true;
			s.TimeToCalcSpeedForChangeDistance = 2;
			turner = Make("turner", 0, 0);
			turner.transform.parent = trap.transform;
			turner.AddComponent<PlatformController>();
			turner.AddComponent<RotatingPlatformScript>();
			mover = Make("mover", 0, 2);
			mover.transform.parent = trap.transform;
			mover.AddComponent<PlatformController>();
			var c = mover.AddComponent<ChangeDistanceFromPointPlatformScript>();
			c.Pivot = Make("pivot", 0, 0);
			c.points = new List<GameObject> { Make("p0", 1, 0), Make("p1", 3, 0), Make("p2", 5, 0) };
			c.startFromInitStepIndex = true;
			c.SetTimeToCalcSpeedOnStart = true;
			// A trap whose rotation-speed switch is off leaves its platform's own speed.
			GameObject loose = Make("loose trap", 5, 0);
			loose.AddComponent<TrapElementScript>();
			keeper = Make("keeper", 5, 0);
			keeper.transform.parent = loose.transform;
			keeper.AddComponent<PlatformController>();
			keeper.AddComponent<RotatingPlatformScript>().rotationSpeed = 90;
		});
		// One frame puts mover at distance 3 along the ray from (0, 0) through (0, 2).
		EngineLoop.Frame();
		Near(0, 3, mover.transform.position);
		// Mover gains 1 unit per half second, i.e. 2 units per second: the route's 4-unit length,
		// from distance 1 to 5, divided by the trap's 2 s.
		Run(0.5f);
		Near(0, 4, mover.transform.position);
		Run(0.5f);
		// After 1 s plus the first frame, turner shows the trap's 45 degrees and keeper its own
		// 90.
		Assert.Equal(45, turner.transform.eulerAngles.z, 1);
		Assert.Equal(90, keeper.transform.eulerAngles.z, 1);
		Near(0, 5, mover.transform.position);
	}

	[Fact]
	public void DeltaElementPlacesPointsBelowItsPivotAndTimesTheMove()
	{
		EngineLoop.Reset();
		GameObject platform = null;
		EngineLoop.Build(() =>
		{
			GameObject delta = Make("delta", 0, 0);
			var d = delta.AddComponent<DeltaElementScript>();
			// Point 1 is 2 below the pivot at y 10 and point 2 is 3 below that, so y 8 and y 5,
			// whatever positions the points were built with.
			d.SetMovePoint1YDistanceFromPivot = true;
			d.MovePoint1YDistanceFromPivot = 2;
			d.SetMovePoint2YDistanceFromMovePoint1Y = true;
			d.MovePoint2YDistanceFromMovePoint1Y = 3;
			// The 3-unit move is to take 1.5 s, which is 2 units per second.
			d.SetMoveSpeedFromTime = true;
			d.MoveSpeedFromTime = 1.5f;
			d.SetStartFromInitStepIndex = true;
			d.StartFromInitStepIndex = true;
			GameObject pivot = Make("Pivot", 0, 10);
			pivot.transform.parent = delta.transform;
			platform = Make("platform", 0, 9);
			platform.transform.parent = delta.transform;
			platform.AddComponent<PlatformController>();
			var c = platform.AddComponent<ChangeDistanceFromPointPlatformScript>();
			c.Pivot = pivot;
			c.points = new List<GameObject> { Make("p0", 0, 0), Make("p1", 0, 0) };
		});
		// One frame starts the platform at point 1, (0, 8).
		EngineLoop.Frame();
		Near(0, 8, platform.transform.position);
		// 0.75 s covers 1.5 units, halfway to y 5.
		Run(0.75f);
		Near(0, 6.5f, platform.transform.position, 0.05f);
		Run(1);
		Near(0, 5, platform.transform.position);
	}
}
