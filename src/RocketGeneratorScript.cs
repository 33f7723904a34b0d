/*
 * Spawns enemy rockets one at a time at GenerationPlaceTransform, filling a progress bar over
 * GenerationTime seconds before each spawn. Generation runs only while no activate trigger is
 * awaited and the generator is not occupied, after an initial delay, and up to OverallRocketLimit
 * rockets. Each rocket and its spawn effect come from an object pool when one is set and returns
 * an object; otherwise they are instantiated. Both are then parented to the loaded level. If the
 * new rocket has activate triggers of its own, the generator stays occupied, with its telekinetic
 * particles playing, until that rocket activates or is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketGeneratorScript : MonoBehaviour {
	
	public float GenerationTime = 1f;
	public int OverallRocketLimit = 0;

	public Transform GenerationPlaceTransform;
	public Transform ProgressBarTransform;

	public GameObject EnemyRocketPrefab;
	[TooltipAttribute("If EnemyRocketPrefabObjectPool is null then just will not use it")]
	public ObjectPool EnemyRocketPrefabObjectPoolMB;

	public GameObject CreateEffectPrefab;
	[TooltipAttribute("If CreateEffectPrefabObjectPoolMB is null then just will not use it")]
	public ObjectPool CreateEffectPrefabObjectPoolMB;

	[TooltipAttribute("If EnemyRocketExplosionPrefabObjectPool is null then just will not use it")]
	public ObjectPool EnemyRocketExplosionPrefabObjectPool;
	[TooltipAttribute("Usually it is some effector. If EnemyRocketExplosionPrefabObjectPool is null then just will not use it.")]
	public ObjectPool EnemyRocketExplosionSecondPrefabObjectPool;

	public float InitialProgress;

	public ParticleSystem[] TelekineticPSArray;

	[TooltipAttribute("If == null then it will just parent itself to level as usual")]
	public Transform ParentForRocketExplosionObjects;

	

	[Header("Follow rocket stuff")]
	public bool SetRotateSpeedFR;
	public float RotateSpeedFR;
	
	public bool SetForceFR;
	public float ForceFR;

	public Transform SetFollowObject;


	[Header("Trigger stuff")]
	public List<TriggerScript> ActivateTriggerList;
	public List<TriggerScript> DeactivateTriggerList;
	private bool waitForTrigger;

	public List<TriggerContinuousScript> ActivateTrigContEnterList;
	public List<TriggerContinuousScript> ActivateTrigContExitList;

	public List<TriggerContinuousScript> DeactivateTrigContEnterList;
	public List<TriggerContinuousScript> DeactivateTrigContExitList;

	public float delay;
	private float delayLeft;
	private bool occupied;

	private FollowRocketScript currentFollowRocketScript;
	private EnemyRocketScript currentEnemyRocketScript;

	private int generatedOverall;
	private float currentProgress;

	private float progressBarInitialLocalScaleY;
	private float progressBarInitialLocalScaleZ;

	private AudioSource audioSource;
	private Transform loadedLevelTransform;
	
	/// <summary>
	/// The Y and Z scale are captured here, before Start's SetProgressBar can shrink the bar to
	/// zero, so later bars keep their original thickness.
	/// </summary>
	void Awake () {
		if (ProgressBarTransform != null) {
			progressBarInitialLocalScaleY = ProgressBarTransform.localScale.y;
			progressBarInitialLocalScaleZ = ProgressBarTransform.localScale.z;
		}
	}
	
	void Start () {
		loadedLevelTransform = GameController.instance.loadedLevel.transform;
		audioSource = GetComponent<AudioSource> ();
		
		currentProgress = InitialProgress;
		delayLeft = delay;
		SetProgressBar ();
		SetTelekineticPS ();

		// With no activate triggers, generation starts at once; otherwise it waits for the first
		// activation. Deactivate triggers are subscribed in both cases.
		if (! HasActivateTriggers()) {
			waitForTrigger = false;
		} else {
			waitForTrigger = true;
			if (ActivateTriggerList != null) {
				foreach (TriggerScript triggerObjectScript in ActivateTriggerList) {
					triggerObjectScript.m_callbackOnTrigger += TriggerActivate;
				}
			}
			if (ActivateTrigContEnterList != null) {
				foreach (TriggerContinuousScript triggerObjectScript in ActivateTrigContEnterList) {
					triggerObjectScript.m_callbackOnTriggerEnter += TriggerActivate;
				}
			}
			if (ActivateTrigContExitList != null) {
				foreach (TriggerContinuousScript triggerObjectScript in ActivateTrigContExitList) {
					triggerObjectScript.m_callbackOnTriggerExit += TriggerActivate;
				}
			}
		}
		if (DeactivateTriggerList != null) {
			foreach (TriggerScript triggerObjectScript in DeactivateTriggerList) {
				triggerObjectScript.m_callbackOnTrigger += TriggerDeactivate;
			}
		}
		if (DeactivateTrigContEnterList != null) {
			foreach (TriggerContinuousScript triggerObjectScript in DeactivateTrigContEnterList) {
				triggerObjectScript.m_callbackOnTriggerEnter += TriggerDeactivate;
			}
		}
		if (DeactivateTrigContExitList != null) {
			foreach (TriggerContinuousScript triggerObjectScript in DeactivateTrigContExitList) {
				triggerObjectScript.m_callbackOnTriggerExit += TriggerDeactivate;
			}
		}
	}

	/// <summary>
	/// Determines whether this instance has either strait or continuous activate triggers. Trigger Deactivate not included
	/// </summary>
	/// <returns><c>true</c> if this instance has front activate triggers; otherwise, <c>false</c>.</returns>
	public bool HasActivateTriggers () {
		return ((ActivateTriggerList != null && ActivateTriggerList.Count > 0) 
		        || (ActivateTrigContEnterList != null && ActivateTrigContEnterList.Count > 0) 
		        || (ActivateTrigContExitList != null && ActivateTrigContExitList.Count > 0));
	}

	[TooltipAttribute("Set -1 for unlimited number of trigger activation")]
	public int numberTriggerActivations = -1;

	public void TriggerActivate () {
		if (waitForTrigger) {		
			// Any negative value means unlimited; a positive count is spent one per accepted
			// activation, so 2 lets two activations through and 0 then ignores all further ones.
			// Calls made while already generating are not counted.
			if (numberTriggerActivations < 0 || numberTriggerActivations > 0) {
				waitForTrigger = false;
				if (numberTriggerActivations > 0) {
					numberTriggerActivations -= 1;
				}
			}
		}
	}
	/// <summary>
	/// Pauses generation; the progress made so far is kept, not reset.
	/// </summary>
	public void TriggerDeactivate () {
		waitForTrigger = true;
	}
	
	void Update () {
		if (! waitForTrigger && ! occupied) {
			// A limit of 0 or less means unlimited.
			if (OverallRocketLimit <= 0 || generatedOverall < OverallRocketLimit) {
				// delayLeft is set only in Start, so the delay holds back only the first rocket.
				delayLeft -= Time.deltaTime;
				if (delayLeft < 0) {
					// Progress grows by frame time over GenerationTime, so GenerationTime 2 fills
					// the bar in 2 seconds and InitialProgress 0.5 halves the first wait; any
					// overshoot past 1 is dropped by the reset to 0.
					currentProgress += Time.deltaTime / GenerationTime;
					SetProgressBar ();
					if (currentProgress >= 1f) {
						CreatePrefab ();
						currentProgress = 0;
						generatedOverall += 1;
					}
				}
			}
		}
	}

	private void SetProgressBar () {
		if (ProgressBarTransform != null) {
			float progress = Mathf.Clamp01 (currentProgress);
			// A zero scale hides the bar completely; otherwise only X tracks the clamped progress.
			if (progress == 0) {
				ProgressBarTransform.localScale = Vector3.zero;
			} else {
				ProgressBarTransform.localScale = new Vector3 (progress, progressBarInitialLocalScaleY, progressBarInitialLocalScaleZ);
			}
		}
	}

	/// <summary>
	/// Plays stopped particle systems while occupied and stops running ones otherwise, so repeated
	/// calls don't restart them; the call in Start makes them begin stopped.
	/// </summary>
	private void SetTelekineticPS () {
		if (occupied) {
			foreach (ParticleSystem PS in TelekineticPSArray) {
				if (PS.isStopped) {
					PS.Play();
				}
			}
		} else {
			foreach (ParticleSystem PS in TelekineticPSArray) {
				if (! PS.isStopped) {
					PS.Stop();
				}
			}
		}
	}

	private void CreatePrefab () {
		GameObject rocket = null;
		FollowRocketScript followRocketScript = null;
		EnemyRocketScript enemyRocketScript = null;
		
		if (EnemyRocketPrefabObjectPoolMB != null) {
			// A pooled rocket is reset by hand: it is moved to the spawn point and its trails are
			// cleared so they don't streak from its old place. It is also marked not destroyed,
			// and its FollowRocketScript.Start is called again, since Unity runs Start only once
			// per component.
			rocket = EnemyRocketPrefabObjectPoolMB.GetObject();
			if (rocket != null) {
				rocket.transform.position = GenerationPlaceTransform.position;
				rocket.transform.rotation = GenerationPlaceTransform.rotation;

				followRocketScript = rocket.GetComponent<FollowRocketScript> ();
				enemyRocketScript = rocket.GetComponent<EnemyRocketScript> ();

				TrailRenderer[] trailRenderers = rocket.GetComponentsInChildren<TrailRenderer> ();
				foreach (TrailRenderer trailRenderer in trailRenderers) {
					trailRenderer.Clear ();
				}

				enemyRocketScript.isDestroyed = false;

				SetRocketForceSpeedValues (followRocketScript);

				followRocketScript.Start ();
			}
		}
		// This branch is also taken when the pool is unset or returns null; the prefab must carry
		// FollowRocketScript and EnemyRocketScript, both of which are used below.
		if (rocket == null) {
			rocket = Instantiate<GameObject>(EnemyRocketPrefab, GenerationPlaceTransform.position, GenerationPlaceTransform.rotation);

			followRocketScript = rocket.GetComponent<FollowRocketScript>();
			enemyRocketScript = rocket.GetComponent<EnemyRocketScript>();

			SetRocketForceSpeedValues (followRocketScript);
		}


		// Every rocket, pooled or new, gets the same pools and explosion parent on its script.
		enemyRocketScript.objectPoolMB = EnemyRocketPrefabObjectPoolMB;
		enemyRocketScript.explosionObjectPool = EnemyRocketExplosionPrefabObjectPool;
		enemyRocketScript.explosionSecondObjectPool = EnemyRocketExplosionSecondPrefabObjectPool;
		enemyRocketScript.ParentForCreateOnDeathPrefabs = ParentForRocketExplosionObjects;

		rocket.transform.parent = loadedLevelTransform;

		

		GameObject CreateEffectGameObject = null;
		
		if (CreateEffectPrefabObjectPoolMB != null) {
			CreateEffectGameObject = CreateEffectPrefabObjectPoolMB.GetObject();
			if (CreateEffectGameObject != null) {
				CreateEffectGameObject.transform.position = GenerationPlaceTransform.position;
				CreateEffectGameObject.transform.rotation = GenerationPlaceTransform.rotation;


				ParticleSystem particleSystem = CreateEffectGameObject.GetComponent<ParticleSystem> ();
				// Play(true) also plays the child particle systems.
				particleSystem.Play (true);

				SelfDestructScript selfDestructScript = CreateEffectGameObject.GetComponent <SelfDestructScript> ();
				selfDestructScript.Start ();
			}
		}
		if (CreateEffectGameObject == null) {
			CreateEffectGameObject = Instantiate<GameObject>(CreateEffectPrefab, GenerationPlaceTransform.position, GenerationPlaceTransform.rotation);

			SelfDestructScript selfDestructScript = CreateEffectGameObject.GetComponent<SelfDestructScript>();
			// A fresh effect gets the pool reference too, which is null when no pool is set.
			selfDestructScript.objectPool = CreateEffectPrefabObjectPoolMB;
		}


		CreateEffectGameObject.transform.parent = loadedLevelTransform;

		currentFollowRocketScript = followRocketScript;
		currentEnemyRocketScript = enemyRocketScript;
		
		
		// Subscribing to both the activate and destroy events frees the generator on whichever
		// comes first.
		if (currentFollowRocketScript.HasActivateTriggers ()) {
			currentFollowRocketScript.m_callbackOnTriggerActivate += ReleaseRocket;
			currentEnemyRocketScript.m_callbackOnDestroy += ReleaseRocket;
			SetOccupied (true);
		} else {
			ReleaseRocket ();
		}
		
		if (audioSource != null) {
			// A random pitch between 1.15 and 1.3 varies each launch sound.
			audioSource.pitch = Random.Range(1.15f, 1.3f);
			audioSource.Play ();
		}
		
	}

	/// <summary>
	/// Overrides the rocket's force, rotation speed and follow target only where the matching Set
	/// fields ask for it; a null script is skipped.
	/// </summary>
	private void SetRocketForceSpeedValues (FollowRocketScript rocketFollowRocketScript) {
		if (rocketFollowRocketScript != null) {
			if (SetForceFR) {
				rocketFollowRocketScript.Force = ForceFR;
			}
			if (SetRotateSpeedFR) {
				rocketFollowRocketScript.RotateSpeed = RotateSpeedFR;
			}
			if (SetFollowObject != null) {
				rocketFollowRocketScript.followMode = FollowRocketScript.FollowMode.Object;
				rocketFollowRocketScript.followObject = SetFollowObject;
			}
		}
	}

	/// <summary>
	/// Unsubscribes from both events so the other one, if it fires later, cannot release again. It
	/// then clears the current rocket and frees the generator.
	/// </summary>
	private void ReleaseRocket () {
		if (currentFollowRocketScript != null) {
			currentFollowRocketScript.m_callbackOnTriggerActivate -= ReleaseRocket;
		}
		
		if (currentEnemyRocketScript != null) {
			currentEnemyRocketScript.m_callbackOnDestroy -= ReleaseRocket;
		}
		
		currentEnemyRocketScript = null;
		currentFollowRocketScript = null;
			
		SetOccupied(false);
	}

	/// <summary>
	/// Keeps the telekinetic particles in step with the occupied flag.
	/// </summary>
	private void SetOccupied (bool value) {
		occupied = value;
		SetTelekineticPS ();
	}
}
