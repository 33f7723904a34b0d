/*
 * Builds trigger-driven level elements by hand inside a started level and checks their effect on
 * the rocket, other bodies, the camera and effects. Each trigger test wires a trigger tile into
 * its elements' lists. It then moves the tile onto the rocket's engine block and runs frames so
 * physics reports the enter or exit. The remaining tests cover elements that act on their own
 * intervals or targets: a cannon, a pooled enemy generator, a force follower and a dragon whose
 * chain splits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Level elements built as children of the loaded level of a started level (1-2), where the rocket
// stands at its start during the countdown (time stands still), then falls onto the landing site below.
public class TriggerElementTests
{
	static GameController G { get { return GameSession.Game; } }
	static RocketScript Rocket { get { return G.rocket; } }

	static void StartLevel()
	{
		GameSession.Start();
		// A best time for level 01-01 counts it as completed, the same way UnlockTests marks
		// levels, before level 1-2 is started.
		G.global.bestTimesLevels["01-01"] = 10f;
		GameSession.StartLevel(1, 2);
		GameSession.Do("frames 5");
	}

	static GameObject Make(string name, float x, float y, GameObject parent = null)
	{
		var go = new GameObject(name);
		// Parenting with worldPositionStays false and then setting the world position puts the
		// object exactly at (x, y), whatever the parent's transform is.
		go.transform.SetParent((parent ?? G.loadedLevel).transform, false);
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	// A trigger tile out of the rocket's way, until the test moves it onto the rocket.
	static T Trigger<T>() where T : Component
	{
		GameObject go = Make("Trigger", 0f, 30f);
		var col = go.AddComponent<BoxCollider2D>();
		// A trigger collider reports enter and exit without pushing the rocket.
		col.isTrigger = true;
		col.size = new Vector2(3f, 3f);
		return go.AddComponent<T>();
	}

	static void MoveTo(Component trigger, Vector3 position)
	{
		trigger.transform.position = position;
		// Three frames at 60 a second span 0.05 s, so at least two 0.02 s physics steps run and
		// the enter or exit is reported before the asserts.
		GameSession.Do("frames 3");
	}

	static Rigidbody2D Body(GameObject go, RigidbodyType2D type = RigidbodyType2D.Dynamic)
	{
		// A 0.5 × 0.5 box gives the body something to collide with; the default type is dynamic,
		// so gravity and joints act on it.
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		var rb = go.AddComponent<Rigidbody2D>();
		rb.bodyType = type;
		return rb;
	}

	static GameObject Prefab(string name, System.Action<GameObject> build = null)
	{
		// The build callback is optional and adds components; names matter because instances are
		// later looked up as the name followed by (Clone).
		return EngineLoop.CreateAsset(() => { var go = new GameObject(name); build?.Invoke(go); return go; });
	}

	[Fact]
	public void OneShotTriggerFiresOnceWhenTheRocketEntersAndDrivesItsElements()
	{
		StartLevel();
		GameSession.Do("frames 60");
		var trigger = Trigger<TriggerScript>();
		// Tagged triggerGood; after firing, the test expects a TriggerExplosionGood clone under
		// the loaded level.
		trigger.tag = "triggerGood";
		int fired = 0;
		// Counts callback calls so that a second entry can be shown to fire nothing.
		trigger.m_callbackOnTrigger += () => fired++;
		var setActive = Make("Door", 10f, 10f).AddComponent<SetActiveOnTriggerScript>();
		GameObject child = Make("DoorPart", 10f, 10f, setActive.gameObject);
		// Each target starts in the opposite of its triggered state (hidden, disabled, stopped),
		// so the change after firing is visible.
		child.SetActive(false);
		setActive.triggerList.Add(trigger);
		var components = Make("Lamp", 10f, 10f).AddComponent<SetComponentsActiveOnTriggerScript>();
		AudioSource hum = components.gameObject.AddComponent<AudioSource>();
		SpriteRenderer glow = components.gameObject.AddComponent<SpriteRenderer>();
		hum.enabled = glow.enabled = false;
		// ActivateRenderers is set so that the SpriteRenderer is switched on along with the
		// AudioSource.
		components.ActivateRenderers = true;
		components.triggerList.Add(trigger);
		var particles = Make("Sparks", 10f, 10f).AddComponent<SetPSActiveOnTriggerScript>();
		ParticleSystem ps = particles.gameObject.AddComponent<ParticleSystem>();
		ps.Stop();
		particles.psList = new[] { ps };
		particles.triggerList.Add(trigger);
		var wall = Make("Wall", 10f, 10f).AddComponent<DestroyOnTriggerScript>();
		wall.triggerList.Add(trigger);
		// The weight hangs one unit below a static anchor on a FixedJoint2D, so it holds at y = 9
		// until DestroyJointOnTrigger removes the joint.
		Rigidbody2D anchor = Body(Make("Anchor", 12f, 10f), RigidbodyType2D.Static), weight = Body(Make("Weight", 12f, 9f));
		weight.gameObject.AddComponent<FixedJoint2D>().connectedBody = anchor;
		weight.gameObject.AddComponent<DestroyJointOnTrigger>().triggerList.Add(trigger);
		var bomb = Make("Bomb", 10f, 10f).AddComponent<DestroyOnTriggerScript>();
		bomb.DestroyRocket = true;
		// With a 0.5 s delay, the rocket is still whole after MoveTo's 3 frames (0.05 s) and
		// exploded after 30 more frames, 0.55 s in all.
		bomb.delayDestroyAfterTrigger = 0.5f;
		bomb.triggerList.Add(trigger);
		GameSession.Do("frames 30");
		Assert.Equal(0, fired);
		// After 30 frames with the joint intact, the weight is still at 9 to two decimals and the
		// counter is still zero, so nothing has fired before the tile moves.
		Assert.Equal(9f, weight.position.y, 2);

		MoveTo(trigger, Rocket.engineBlockTransform.position);
		Assert.Equal(1, fired);
		Assert.True(MusicManager.instance.audioTrigger.isPlaying);
		Assert.NotNull(G.loadedLevel.transform.Find("TriggerExplosionGood(Clone)"));
		Assert.True(child.activeSelf);
		Assert.True(hum.enabled && glow.enabled);
		Assert.True(ps.isPlaying);
		// Destroyed Unity objects compare equal to null, which is how the removal of the wall and
		// the joint is checked.
		Assert.True(wall == null);
		Assert.True(weight.GetComponent<FixedJoint2D>() == null);
		Assert.False(Rocket.isRocketExploded);
		GameSession.Do("frames 30");
		Assert.True(Rocket.isRocketExploded);
		// With the joint gone, the dynamic weight falls and is below y = 8 half a second later.
		Assert.True(weight.position.y < 8f);
		// Leaving and entering the tile again must not raise the counter, because this trigger
		// fires only once.
		MoveTo(trigger, new Vector3(0f, 30f));
		MoveTo(trigger, Rocket.engineBlockTransform.position);
		Assert.Equal(1, fired);
	}

	[Fact]
	public void ContinuousTriggerActsOnEveryEnterAndExit()
	{
		StartLevel();
		GameSession.Do("frames 60");
		// A continuous trigger reports every enter and every exit, unlike the one-shot
		// TriggerScript above.
		var trigger = Trigger<TriggerContinuousScript>();
		var setActive = Make("Bridge", 10f, 10f).AddComponent<SetActiveOnTriggerScript>();
		GameObject child = Make("BridgePart", 10f, 10f, setActive.gameObject);
		child.SetActive(false);
		// The same trigger sits in the enter list to activate and in the exit list to deactivate,
		// so the child follows the rocket's presence with no delay.
		setActive.ActivateTrigContEnterList.Add(trigger);
		setActive.DeactivateTrigContExitList.Add(trigger);
		// Delayed elements: each enter or exit cancels the other kind's wait, and the latest wins.
		var gate = Make("Gate", 10f, 10f).AddComponent<SetActiveOnTriggerScript>();
		GameObject gatePart = Make("GatePart", 10f, 10f, gate.gameObject);
		gatePart.SetActive(false);
		var lamp = Make("Lamp", 10f, 10f).AddComponent<SetComponentsActiveOnTriggerScript>();
		AudioSource hum = lamp.gameObject.AddComponent<AudioSource>();
		hum.enabled = false;
		var sparks = Make("Sparks", 10f, 10f).AddComponent<SetPSActiveOnTriggerScript>();
		ParticleSystem ps = sparks.gameObject.AddComponent<ParticleSystem>();
		ps.Stop();
		sparks.psList = new[] { ps };
		// Both delays are 0.5 s, which is 30 frames; the 40-frame waits below give 0.67 s, enough
		// for a pending change to finish.
		gate.delayActivateAfterTrigger = gate.delayDeactivateAfterTrigger = 0.5f;
		gate.ActivateTrigContEnterList.Add(trigger);
		gate.DeactivateTrigContExitList.Add(trigger);
		lamp.delayActivateAfterTrigger = lamp.delayDeactivateAfterTrigger = 0.5f;
		lamp.ActivateTrigContEnterList.Add(trigger);
		lamp.DeactivateTrigContExitList.Add(trigger);
		sparks.delayActivateAfterTrigger = sparks.delayDeactivateAfterTrigger = 0.5f;
		sparks.ActivateTrigContEnterList.Add(trigger);
		sparks.DeactivateTrigContExitList.Add(trigger);
		GameSession.Do("frames 2");
		Vector3 rocket = Rocket.engineBlockTransform.position, away = new Vector3(0f, 30f);
		MoveTo(trigger, rocket);
		Assert.True(child.activeSelf);
		MoveTo(trigger, away);
		Assert.False(child.activeSelf);
		// Trace: the first enter starts an activate wait, the exit three frames later replaces it
		// with a deactivate wait, and this enter replaces that again, so after 40 frames all three
		// delayed elements are on.
		MoveTo(trigger, rocket);
		Assert.True(child.activeSelf);
		GameSession.Do("frames 40");
		Assert.True(gatePart.activeSelf && hum.enabled && ps.isPlaying);
		MoveTo(trigger, away);
		GameSession.Do("frames 40");
		// After the final exit only the deactivate wait is pending, so every delayed element is
		// off again.
		Assert.False(gatePart.activeSelf || hum.enabled || ps.isPlaying);
	}

	[Fact]
	public void TriggersChangeDragGravityAndCameraSize()
	{
		StartLevel();
		GameSession.Do("frames 60");
		var trigger = Trigger<TriggerScript>();
		Rigidbody2D crate = Body(Make("Crate", 10f, 10f));
		// With zero gravity the crate stays in place, so only its drag changes.
		crate.gravityScale = 0f;
		var drag = crate.gameObject.AddComponent<ChangeLinearDragScript>();
		drag.TargetLinearDrag = 5f;
		drag.DragChangeSpeed = 0.5f;
		drag.SetDragOnTrigger = -1f;
		drag.ActivateTriggerList.Add(trigger);
		var gravity = Make("Gravity", 10f, 10f).AddComponent<ChangeRB2DGravityScaleOnTrigger>();
		// The gravity element acts on the rocket's engine block body, whose scale is 1 before the
		// trigger.
		gravity.rb2D = Rocket.engineBlockRigidBody;
		// Only the one-shot list holds the trigger; the continuous lists are given empty.
		gravity.triggerEventList = new[] { new ChangeRB2DGravityScaleOnTrigger.TriggerEvent { TriggerList = new List<TriggerScript> { trigger },
			TriggerContinuousEnterObjectScriptList = new List<TriggerContinuousScript>(), TriggerContinuousExitObjectScriptList = new List<TriggerContinuousScript>(), GravityScale = -0.5f } };
		var zoom = Make("Zoom", 10f, 10f).AddComponent<ChangeCameraSizeScript>();
		zoom.triggerEventList = new[] { new ChangeCameraSizeScript.TriggerEvent { triggerObjectScriptList = new List<TriggerScript> { trigger },
			triggerContinuousEnterObjectScriptList = new List<TriggerContinuousScript>(), triggerContinuousExitObjectScriptList = new List<TriggerContinuousScript>(), CameraSize = 15f, TimeToChangeCameraSize = 0.5f } };
		GameSession.Do("frames 30");
		// 30 frames after wiring nothing has changed: gravity scale 1, camera size 10, crate drag
		// 0.
		Assert.Equal(1f, Rocket.engineBlockRigidBody.gravityScale);
		Assert.Equal(10f, G.cam.orthographicSize);
		Assert.Equal(0f, crate.drag);

		MoveTo(trigger, Rocket.engineBlockTransform.position);
		// Gravity switches at once, while the drag has started moving but has not reached its
		// target of 5 after 3 frames.
		Assert.Equal(-0.5f, Rocket.engineBlockRigidBody.gravityScale);
		Assert.InRange(crate.drag, 0.1f, 4.9f);
		GameSession.Do("frames 40");
		// Another 40 frames, about 0.72 s after the trigger in all, bring the drag to 5 and the
		// camera to size 15, past the 0.5 s change time.
		Assert.Equal(5f, crate.drag);
		Assert.Equal(15f, G.cam.orthographicSize);
	}

	[Fact]
	public void TriggersTeleportTheRocketAndChangeTrailWidth()
	{
		StartLevel();
		GameSession.Do("frames 60");
		var trigger = Trigger<TriggerScript>();
		var portal = Make("Portal", 10f, 10f).AddComponent<TeleportOnTrigger>();
		// The exit point at (6, 2) is where the rocket is expected to reappear.
		portal.TeleportTo = Make("Exit", 6f, 2f).transform;
		portal.TeleportEffect = Prefab("TeleportEffect");
		portal.TeleportEffectReversed = Prefab("TeleportEffectReversed");
		portal.InAudioSource = Make("In", 10f, 10f, portal.gameObject).AddComponent<AudioSource>();
		portal.OutAudioSource = Make("Out", 10f, 10f, portal.gameObject).AddComponent<AudioSource>();
		portal.TriggerList.Add(trigger);
		var trail = Make("Trail", 10f, 10f).AddComponent<TrailEventsOnTrigger>();
		TrailRenderer tr = trail.gameObject.AddComponent<TrailRenderer>();
		tr.widthMultiplier = 1f;
		trail.width = 0.2f;
		trail.timeToChangeWidth = 0.5f;
		trail.triggerList.Add(trigger);
		GameSession.Do("frames 2");

		MoveTo(trigger, Rocket.engineBlockTransform.position);
		// Right after the trigger the rocket is still at x = 0; it moves within the next 12 frames
		// (0.2 s).
		Assert.Equal(0f, Rocket.RocketBody.transform.position.x, 2);
		// The trail width eases from 1 toward 0.2 over 0.5 s, so after 3 frames it lies strictly
		// between the two.
		Assert.InRange(tr.widthMultiplier, 0.21f, 0.99f);
		GameSession.Do("frames 12");
		Assert.Equal(6f, Rocket.RocketBody.transform.position.x, 1);
		Assert.Equal(2f, Rocket.RocketBody.transform.position.y, 1);
		// On arrival the rocket is nearly at rest, with a speed under 0.5.
		Assert.True(Rocket.engineBlockRigidBody.velocity.magnitude < 0.5f);
		GameSession.Do("frames 30");
		// 45 frames (0.75 s) after the trigger the width has settled at 0.2.
		Assert.Equal(0.2f, tr.widthMultiplier, 3);
	}

	[Fact]
	public void CannonFiresOnItsIntervalWithAFlashAndItsShotBreaksTheRocket()
	{
		StartLevel();
		GameObject cannon = Make("Cannon", -8f, -2.6f);
		// Rotating by -90° about z turns the cannon's local up axis to +x, toward the rocket near
		// x = 0; the spawn point is one unit along that axis.
		cannon.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
		var c = cannon.AddComponent<Cannon>();
		AudioSource bang = cannon.AddComponent<AudioSource>();
		// 44100 samples at 44100 Hz make a one-second clip, so it is still playing when checked
		// right after the shot.
		bang.clip = AudioClip.Create("Bang", 44100, 1, 44100, false);
		c.projectileSpawn = Make("Spawn", -7f, -2.6f, cannon).transform;
		// The ball has no gravity, so it flies straight.
		c.projectilePrefab = Prefab("Ball", go => { go.AddComponent<SpriteRenderer>(); Body(go).gravityScale = 0f; });
		c.muzzleFlash = Make("Flash", -7f, -2.6f, cannon).AddComponent<MuzzleFlash>();
		GameObject flash = Make("FlashSprite", -7f, -2.6f, c.muzzleFlash.gameObject);
		c.timeBetweenShots = 1f;
		GameSession.Do("frames 2");
		Assert.False(flash.activeSelf);
		// Shots are counted as Rigidbody2D children of the cannon, so none may exist before the
		// first interval has passed.
		Assert.Empty(cannon.GetComponentsInChildren<Rigidbody2D>());

		// Steps one frame at a time, for up to 90 frames (1.5 s), to catch the first shot on the
		// frame it appears.
		for (int i = 0; i < 90 && cannon.GetComponentsInChildren<Rigidbody2D>().Length == 0; i++) GameSession.Do("frames 1");
		Assert.Single(cannon.GetComponentsInChildren<Rigidbody2D>());
		Assert.True(flash.activeSelf);
		Assert.True(bang.isPlaying);
		GameSession.Do("frames 6");
		// Six frames (0.1 s) later the flash is hidden again.
		Assert.False(flash.activeSelf);
		GameSession.Do("frames 20");
		Assert.True(Rocket.isRocketExploded);
		GameSession.Do("frames 40");
		// Another 40 frames make 66 since the first shot, 1.1 s, which is past the 1 s interval,
		// so a second ball has joined the first.
		Assert.Equal(2, cannon.GetComponentsInChildren<Rigidbody2D>().Length);
	}

	[Fact]
	public void GeneratorSendsPooledEnemyRocketsThatBreakTheRocket()
	{
		StartLevel();
		GameObject explosion = Prefab("EnemyExplosion", go => go.AddComponent<ParticleSystem>());
		GameObject enemy = Prefab("EnemyRocket", go =>
		{
			Body(go, RigidbodyType2D.Kinematic);
			var follow = go.AddComponent<FollowRocketScript>();
			// Speed and its maximum are both 15, and full speed is reached at once.
			follow.Speed = follow.SpeedMax = 15f;
			follow.TimeToGetFullSpeed = 0f;
			go.AddComponent<EnemyRocketScript>().prefabsCreateOnDeath = new[] { explosion };
		});
		var pool = Make("Pool", 0f, 20f).AddComponent<ObjectPool>();
		// The pool holds at most two rockets.
		pool.maxPoolSize = 2;
		var generator = Make("Generator", -6f, -1f).AddComponent<RocketGeneratorScript>();
		generator.GenerationPlaceTransform = generator.transform;
		generator.EnemyRocketPrefab = enemy;
		generator.EnemyRocketPrefabObjectPoolMB = pool;
		generator.CreateEffectPrefab = Prefab("CreateEffect", go => go.AddComponent<SelfDestructScript>().TimeToLive = 0.3f);

		// Waits up to 150 frames for the first enemy; exactly one is expected.
		for (int i = 0; i < 150 && Object.FindObjectOfType<EnemyRocketScript>() == null; i++) GameSession.Do("frames 1");
		EnemyRocketScript first = Object.FindObjectsOfType<EnemyRocketScript>().Single();
		for (int i = 0; i < 60 && !Rocket.isRocketExploded; i++) GameSession.Do("frames 1");
		Assert.True(Rocket.isRocketExploded);
		// After hitting the rocket the enemy is inactive but still exists, and its death prefab,
		// the explosion particle system, has been spawned.
		Assert.False(first.gameObject.activeSelf);
		Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "EnemyExplosion(Clone)");
		// The same object must come back active from the pool, reset to not destroyed, at the
		// generator's x = -6 (checked to whole units), with no second enemy created.
		for (int i = 0; i < 90 && !first.gameObject.activeSelf; i++) GameSession.Do("frames 1");
		Assert.True(first.gameObject.activeSelf);
		Assert.False(first.isDestroyed);
		Assert.Equal(-6f, first.transform.position.x, 0);
		Assert.Single(Object.FindObjectsOfType<EnemyRocketScript>());
	}

	[Fact]
	public void ObjectFollowerPulledByForceHoldsItsCourseWithoutATarget()
	{
		StartLevel();
		// The body starts at (4, 5), four units left of its target at (8, 5), with gravity off so
		// that only the follow force moves it.
		Rigidbody2D body = Body(Make("Follower", 4f, 5f));
		body.gravityScale = 0f;
		var follow = body.gameObject.AddComponent<FollowRocketScript>();
		follow.followMode = FollowRocketScript.FollowMode.Object;
		follow.followObject = Make("Target", 8f, 5f).transform;
		follow.moveMode = FollowRocketScript.MoveMode.Force;
		follow.TimeToGetFullForce = 0f;
		GameSession.Do("frames 150");
		Vector2 velocity = body.velocity;
		Assert.True(velocity.x > 0f);
		// With the target gone the velocity must stay exactly the same over 30 frames; gravity is
		// zero and no drag was set.
		follow.followObject = null;
		GameSession.Do("frames 30");
		Assert.Equal(velocity, body.velocity);
	}

	[Fact]
	public void DragonSplitIntoChainsEachChasingTheRocketWithForceByItsLength()
	{
		StartLevel();
		var segments = new Rigidbody2D[3];
		var followers = new FollowRocketScript[3];
		var joints = new FixedJoint2D[3];
		GameObject dragonGo = Make("Dragon", 8f, 5f);
		for (int i = 0; i < 3; i++)
		{
			// Segments sit at x = 8, 9 and 10, and each one after the first is fixed to the one
			// before, so joints[0] stays null and only the head's follower starts enabled.
			segments[i] = Body(Make("Segment" + i, 8f + i, 5f, dragonGo));
			segments[i].gravityScale = 0f;
			followers[i] = segments[i].gameObject.AddComponent<FollowRocketScript>();
			followers[i].moveMode = FollowRocketScript.MoveMode.Force;
			followers[i].TimeToGetFullForce = 0f;
			followers[i].enabled = i == 0;
			if (i > 0) (joints[i] = segments[i].gameObject.AddComponent<FixedJoint2D>()).connectedBody = segments[i - 1];
		}
		var dragon = dragonGo.AddComponent<DragonEnemyScript>();
		dragon.RB2DArray = segments;
		dragon.FixedJoint2DArray = joints;
		dragon.FollowRocketScriptArray = followers;
		GameSession.Do("frames 60");
		// One chain of three segments gives the head a force of 300, that is 100 per segment,
		// while the tail's follower stays off.
		Assert.Equal(300f, followers[0].Force);
		Assert.False(followers[2].enabled);
		float tailX = segments[2].position.x;

		// Breaking the last joint splits off the tail as a chain of one: the head's chain drops to
		// two segments and a force of 200, and the tail gets an enabled follower with 100.
		Object.Destroy(joints[2]);
		GameSession.Do("frames 30");
		Assert.Equal(200f, followers[0].Force);
		Assert.True(followers[2].enabled);
		Assert.Equal(100f, followers[2].Force);
		// The freed tail moves left, toward the rocket, by more than 0.1 within 30 frames.
		Assert.True(segments[2].position.x < tailX - 0.1f);
	}
}
