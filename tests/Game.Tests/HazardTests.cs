/*
 * Builds small physics scenes with TestWorld's Make and Run and checks four hazard scripts: a
 * trigger zone that removes tagged bodies, a rock that breaks on impact, a size-limited pool that
 * recycles expiring effects, and an orbit driver. Each test resets EngineLoop, creates its objects
 * inside EngineLoop.Build, then advances simulated seconds and checks positions, activity and
 * destruction.
 */
using UnityEngine;
using Xunit;
using static TestWorld;

public class HazardTests
{
	/// <summary>
	/// Adds a dynamic Rigidbody2D and a BoxCollider2D so that gravity pulls the object and it can
	/// touch colliders and triggers.
	/// </summary>
	static GameObject Falling(string name, float x, float y, string tag = "Untagged")
	{
		GameObject go = Make(name, x, y, tag);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	[Fact]
	public void DestroyerZoneDestroysDynamicObjectsThatEnterIt()
	{
		EngineLoop.Reset();
		GameObject crate = null, other = null;
		EngineLoop.Build(() =>
		{
			GameObject zone = Make("destroyer", 0, 0);
			var box = zone.AddComponent<BoxCollider2D>();
			box.size = new Vector2(10, 2);
			box.isTrigger = true;
			zone.AddComponent<Destroyer>();
			// Only the "dynamic"-tagged crate is expected to be removed; the untagged one falls
			// through the trigger and must be below y 0 after one second.
			crate = Falling("crate", -2, 3, "dynamic");
			other = Falling("other", 2, 3);
		});
		Run(1);
		Assert.True(crate == null);
		Assert.True(other != null && other.transform.position.y < 0);
	}

	[Fact]
	public void RockBreaksOnceOnItsFirstImpact()
	{
		EngineLoop.Reset();
		GameObject rock = null;
		int broken = 0;
		EngineLoop.Build(() =>
		{
			// Two 2-wide boxes side by side make a 4-wide floor whose top is at y 0.5.
			Make("ground", -1, 0).AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
			Make("ground", 1, 0).AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
			rock = Falling("rock", 0, 3);
			rock.AddComponent<DestroyOnCollisionEnterScript>().m_callbackOnDestroy = () => broken++;
		});
		// The rock's bottom starts at y 2.5, and 0.3 s is too short to fall the 2 units to the
		// floor, so it must still exist; the callback count later proves a single break.
		Run(0.3f);
		Assert.True(rock != null);
		Run(1);
		Assert.True(rock == null);
		Assert.Equal(1, broken);
	}

	[Fact]
	public void PoolTakesBackExpiredObjectsUpToItsSizeAndHandsThemOutAgain()
	{
		EngineLoop.Reset();
		ObjectPool pool = null;
		GameObject[] effects = new GameObject[2];
		EngineLoop.Build(() =>
		{
			pool = Make("pool", 0, 0).AddComponent<ObjectPool>();
			// With room for one, the first effect to expire is expected to be deactivated and
			// kept, and the second destroyed because the pool is already full.
			pool.maxPoolSize = 1;
			for (int i = 0; i < 2; i++)
			{
				effects[i] = Make("effect", 0, 0);
				var s = effects[i].AddComponent<SelfDestructScript>();
				s.TimeToLive = 0.5f;
				s.objectPool = pool;
			}
		});
		Run(0.6f);
		Assert.True(effects[0] != null && !effects[0].activeSelf);
		Assert.True(effects[1] == null);
		GameObject again = pool.GetObject();
		Assert.Same(effects[0], again);
		Assert.True(again.activeSelf);
		// The pool handed out its only object, so a second request gets null.
		Assert.Null(pool.GetObject());
		// Calling Start again restarts the 0.5 s lifetime, so the reused object goes back to the
		// pool after another 0.6 s.
		again.GetComponent<SelfDestructScript>().Start();
		Run(0.6f);
		Assert.False(again.activeSelf);
	}

	[Fact]
	public void OrbitingBodyCirclesItsTargetAtItsDistance()
	{
		EngineLoop.Reset();
		GameObject moon = null, free = null;
		EngineLoop.Build(() =>
		{
			GameObject planet = Make("planet", 0, 0);
			moon = Make("moon", 3, 0);
			moon.AddComponent<Rigidbody2D>().gravityScale = 0;
			var o = moon.AddComponent<OrbitScript>();
			o.target = planet.transform;
			// Speed 3 at distance 3 is 1 radian per second, so π/2 s is a quarter turn to (0, 3),
			// and a further 1.5π s completes the circle back at (3, 0).
			o.speed = 3;
			// Without the circular-trajectory switch it keeps its own gravity; 3 holds it on the circle too.
			GameObject far = Make("far planet", 10, 0);
			free = Make("free moon", 13, 0);
			free.AddComponent<Rigidbody2D>().gravityScale = 0;
			var f = free.AddComponent<OrbitScript>();
			f.target = far.transform;
			f.speed = 3;
			// 3 equals speed squared over distance, 9 / 3, the pull a circle of radius 3 needs at
			// speed 3.
			f.gravity = 3;
			f.SetForceForCircularTrajectory = false;
		});
		Run(Mathf.PI / 2);
		Near(0, 3, moon.transform.position, 0.15f);
		Near(10, 3, free.transform.position, 0.15f);
		Run(Mathf.PI * 1.5f);
		Near(3, 0, moon.transform.position, 0.3f);
	}
}
