/*
 * Drives a player-controlled two-engine rocket built from a body, an engine block and two hinged
 * legs, and decides each physics step whether the flight has been won, lost or is still going.
 * Start wires up the joints, break forces, mesh callbacks and leg spark effects, then FixedUpdate
 * applies thrust, updates the wind and engine-light effects, fills the landing progress bar and
 * runs the failure checks. The thrust, leg and landing-bar methods change shared flags such as
 * isLeftEngineFiring, isRightEngineFiring, standingOnLandSite and isLegsDeployed, which
 * FixedUpdate reads on the next step. Any failure goes through ReplaceRocketBodyWithPieces, which
 * swaps the body for physics pieces once and sets isRocketExploded; every later step then skips
 * thrust and landing logic.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using Prime31;
using System.Linq;
using UnityEngine.Audio;

public class RocketScript : MonoBehaviour
{
    public GameObject engineBlockGameObject;
    public Transform engineBlockTransform;
    public Rigidbody2D engineBlockRigidBody;
    public GameObject LeftThrust;
    public GameObject RightThrust;
    public ParticleSystem leftFireParticleSystem;
    public ParticleSystem rightFireParticleSystem;
    public GameObject RocketBody;
    Rigidbody2D rocketBodyRigidbody2D;
    public MeshRenderer rocketBodyMR;
    public HingeJoint2D LeftLegHingeJoint;
    public HingeJoint2D RightLegHingeJoint;
    /// <summary>
    /// Tracks the current leg state so setLegsDeployed can ignore a request that matches it and
    /// pick the hinge angle from the old value.
    /// </summary>
    public bool isLegsDeployed;
    public GameObject prefabRocketBodyPieces;
    public Collider2D leftLegCollider;
    public Collider2D rightLegCollider;
    public Collider2D engineBlockCollider;
    public GameObject prefabExplosion;
    public GameObject prefabBurningWithSmoke;
    FixedJoint2D jointEnginesAndBody;
    /// <summary>
    /// Once true, the landing bar, thrust, wind and failure checks stop running, and a second
    /// explosion request is ignored.
    /// </summary>
    public bool isRocketExploded = false;
    GameObject burningWithSmokeObj;
    GameObject burningWithSmokeObj2;
    GameObject explosion;
    public GameObject steamParticleObject;
    public GameObject steamParticleObject2;
    /// <summary>
    /// Compared squared against the body's squared velocity, so a value of 20 means anything at 20
    /// units per second or more destroys the rocket.
    /// </summary>
    public float maxRocketVelocity;
    public GameObject ProgressBar;
    public GameObject ProgressFillBar;
    /// <summary>
    /// Seconds the rocket must stay on a landing site for the level to count as won;
    /// deltaTimeLanding counts up towards it.
    /// </summary>
    public float timeToAcceptLanding;
    bool standingOnLandSite = false;
    /// <summary>
    /// Seconds spent on the landing site so far; it goes back to zero whenever the landing state is
    /// switched on or off.
    /// </summary>
    float deltaTimeLanding = 0;
    public Vector2 RocketStartPosition;
    /// <summary>
    /// Checked squared against the body's offset from RocketStartPosition, so the rocket breaks
    /// apart once it is farther than this from where it started.
    /// </summary>
    public float maxDistanceFormStartPosition;
    public GameObject compassArrow;
    public SpriteRenderer compassArrowRenderer;
    [Header("Fireworks")]
    public Transform fireworksPosTransform;
    public List<GameObject> fireworksPrefabs;
    public List<GameObject> fireworksPrefabsSpriteLights;
    [Header("Sounds")]
    public AudioSource audioSourceExplosion;
    public AudioSource audioSourceThrust;
    public AudioMixerSnapshot audioSnEnginesOff;
    public AudioMixerSnapshot audioSn1EngineOn;
    public AudioMixerSnapshot audioSn2EnginesOn;
    /// <summary>
    /// Fade times for the mixer snapshot transitions: the in delay is used when one or two engines
    /// start, the out delay when both stop.
    /// </summary>
    public float audioSnTransitionInDelay;
    public float audioSnTransitionOutDelay;

    public PhysicsMaterial2D rocketPartMaterial;
    [Header("RocketType stuff")]
    public RocketSkin rocketType;
    [Header("Telekinetic rocket skin stuff")]
    public Animator TelekineticAnimation;
    public float telekineticAnimationSpeedIdle = 0.5f;
    public float telekineticAnimationSpeedOneEngine = 2f;
    public float telekineticAnimationSpeedTwoEngines = 3f;

    // wind
    [HideInInspector]
    public Vector2 previousPosition; // init in Start()
    [HideInInspector]
    public Vector2 currentPosition; // init in Start()
    [HideInInspector]
    public float speed; // calculated each FixedUpdate()
    public ParticleSystem[] windParticles;
    [Range(0f, 180f)]
    public float WindAngleThreshold = 50f;
    public float WindSpeedThreshold = 10f;

    // Sprite lights
    [Header("Sprite lights")]
    public GameObject SpriteLight;

    [Header("Legs autodrop stuff")]
    public Transform leftLegSparkAutoDropTrSt;
    public Transform rightLegSparkAutoDropTrSt;
    public GameObject LegSparkAutoDropPrefab;
    public ParticleSystem leftLegSparkAutoDropPS;
    public ParticleSystem rightLegSparkAutoDropPS;

    [Header("Rainbow rocket specific stuff")]
    public GameObject[] RainbowParticleLightObjects;

    [Header("Angel rocket specific stuff")]
    public GameObject AngelWingContainer;

    [Header("Steam rocket specific stuff")]
    public GameObject[] SteamRocketPartsToCreateRB;

    /// <summary>
    /// Written only through setLeftThrust and setRightThrust, which keep the fire particles, thrust
    /// sound and animation in step with these flags.
    /// </summary>
    public bool isRightEngineFiring { get; private set; }
    public bool isLeftEngineFiring { get; private set; }

    /// <summary>
    /// Body displacement over the last physics step, not divided by time; ProcessWindPS uses only
    /// its direction.
    /// </summary>
    [HideInInspector]
    public Vector2 velocityVec;

    public SpriteLightColorCycler EngineSpriteLight;

    /// <summary>
    /// Force per firing engine on each physics step; the hardcore value replaces it when the global
    /// hardcore flag is set.
    /// </summary>
    public float thrustPower = 65;
    public float thrustPowerHardcore = 75;

    /// <summary>
    /// Break forces for the leg hinges and the engine-to-body joint, applied in Start; the hardcore
    /// values are lower, so joints snap more easily.
    /// </summary>
    [Header("Hinge strengths")]
    public float LegHingeBreakForce = 545f;
    public float EngineHingeBreakForce = 735f;
    public float LegHingeBreakForceHardcore = 370f;
    public float EngineHingeBreakForceHardcore = 475f;

    /// <summary>
    /// Rebuilt from the broken mesh pieces on each explosion of a mesh-based rocket.
    /// </summary>
    public List<MeshRenderer> brokenPiecesMR = new List<MeshRenderer>();
    public List<GameObject> gameObjsToDeactivateOnExplode = new List<GameObject>();

    /// <summary>
    /// With the defaults, intensity rises at 0.7 / 0.2 = 3.5 per second, so an idle light reaches
    /// full two-engine brightness in about 0.2 seconds.
    /// </summary>
    public float maxEngineLightIntensityTwoEngines = 0.7f;
    public float maxEngineLightIntensityOneEngine = 0.5f;
    public float maxEngineLightAmplitude = 0.03f;
    public float EngineLightTimeToGetFullIntensity = 0.2f;
    public float EngineLightFrequency = 4f;


    /// <summary>
    /// Starts or stops the landing countdown and shows or hides its bar; the elapsed time is reset
    /// either way, so leaving the site and coming back starts again from zero. Ignored after the
    /// rocket has exploded.
    /// </summary>
    public void TriggerLandingProgressBar(bool active)
    {
        if (!isRocketExploded)
        {
            standingOnLandSite = active;
            ProgressBar.SetActive(active);
            deltaTimeLanding = 0;
        }
    }

    /// <summary>
    /// Order matters here: joints must be found before their break forces are set, and the leg
    /// spark prefab is checked near the end, so a missing prefab throws only after the joints, mesh
    /// callbacks and animation are set.
    /// </summary>
    void Start()
    {
        // Both positions start equal, so the first speed and velocityVec are zero and every wind
        // emitter is stopped at start.
        currentPosition = RocketBody.transform.position;
        previousPosition = currentPosition;

        ProcessWindPS();

        leftFireParticleSystem.Stop();
        rightFireParticleSystem.Stop();

        jointEnginesAndBody = RocketBody.GetComponent<FixedJoint2D>();
        {
            HingeJoint2D[] hingeJoints = RocketBody.GetComponents<HingeJoint2D>();
            // Fills only leg hinge fields left empty in the inspector, taking hinges in the order
            // GetComponents returns them; any hinge beyond the first two that are needed is
            // ignored. Both fields must end up set, since their breakForce is written next.
            foreach (HingeJoint2D hingeJoint2D in hingeJoints)
            {
                if (LeftLegHingeJoint == null)
                {
                    LeftLegHingeJoint = hingeJoint2D;
                }
                else if (RightLegHingeJoint == null)
                {
                    RightLegHingeJoint = hingeJoint2D;
                }
            }
        }

        // Hardcore mode lowers the break forces of both legs and the engine joint, using the
        // values from the Hinge strengths fields.
        if (!GameController.instance.global.hardcore)
        {
            LeftLegHingeJoint.breakForce = LegHingeBreakForce;
            RightLegHingeJoint.breakForce = LegHingeBreakForce;
            jointEnginesAndBody.breakForce = EngineHingeBreakForce;
        }
        else
        {
            LeftLegHingeJoint.breakForce = LegHingeBreakForceHardcore;
            RightLegHingeJoint.breakForce = LegHingeBreakForceHardcore;
            jointEnginesAndBody.breakForce = EngineHingeBreakForceHardcore;
        }

        rocketBodyRigidbody2D = RocketBody.GetComponent<Rigidbody2D>();
        compassArrowRenderer = compassArrow.GetComponent<SpriteRenderer>();

        // The steam skin builds its body mesh through a different component; either way, each
        // generated mesh triggers a refresh of the rocket ambient colour.
        if (rocketType == RocketSkin.SteamSkin)
        {
            rocketBodyMR.GetComponent<DelaunayDemo>().onMeshGenerated += onMeshGenerated;
        }
        else
        {
            rocketBodyMR.GetComponent<MeshCreateFromPoints>().onMeshGenerated += onMeshGenerated;
        }



        SetAnimation();


        // One spark emitter is created for each leg at its marker position and parented to the
        // body so it moves with it.
        if (LegSparkAutoDropPrefab != null)
        {
            GameObject leftLegSpark;
            leftLegSpark = Instantiate(LegSparkAutoDropPrefab);
            leftLegSpark.transform.position = leftLegSparkAutoDropTrSt.position;
            leftLegSpark.transform.SetParent(RocketBody.transform);
            leftLegSparkAutoDropPS = leftLegSpark.GetComponent<ParticleSystem>();

            GameObject rightLegSpark;
            rightLegSpark = Instantiate(LegSparkAutoDropPrefab);
            rightLegSpark.transform.position = rightLegSparkAutoDropTrSt.position;
            rightLegSpark.transform.SetParent(RocketBody.transform);
            rightLegSparkAutoDropPS = rightLegSpark.GetComponent<ParticleSystem>();
        }
        else
        {
            throw new Exception("LegSparkAutoDropPrefab == null");
        }



        // On any background other than the experimental light one, the rainbow skin's particle
        // light objects are switched off.
        if (GameController.instance.activeBackground != GameController.Background.ExperimentalLightBackground)
        {
            if (rocketType == RocketSkin.RainbowSkin)
            {
                if (RainbowParticleLightObjects != null)
                {
                    foreach (GameObject go in RainbowParticleLightObjects)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The three cases do not overlap, so the animator speed is set exactly once for the
    /// telekinetic skin; other skins are left unchanged.
    /// </summary>
    public void SetAnimation()
    {
        if (rocketType == RocketSkin.TelekineticSkin)
        {
            if (!isLeftEngineFiring && !isRightEngineFiring)
            {
                TelekineticAnimation.speed = telekineticAnimationSpeedIdle;
            }

            if ((!isLeftEngineFiring && isRightEngineFiring) || (isLeftEngineFiring && !isRightEngineFiring))
            {
                TelekineticAnimation.speed = telekineticAnimationSpeedOneEngine;
            }

            if (isLeftEngineFiring && isRightEngineFiring)
            {
                TelekineticAnimation.speed = telekineticAnimationSpeedTwoEngines;
            }
        }
    }


    /// <summary>
    /// Subscribed in Start to the body mesh component, so each time the mesh is built the ambient
    /// colour is reapplied.
    /// </summary>
    public void onMeshGenerated()
    {
        UpdateRocketAmbientColor();
    }

    /// <summary>
    /// On the experimental light background the rocket ambient colour is plain white; otherwise it
    /// follows the scene's ambient light from RenderSettings.
    /// </summary>
    public void UpdateRocketAmbientColor()
    {
        if (GameController.instance.activeBackground != GameController.Background.ExperimentalLightBackground)
        {
            GameController.instance.sunScript.SetRocketAmbientColorEdited(RenderSettings.ambientLight);
        }
        else
        {
            GameController.instance.sunScript.SetRocketAmbientColorEdited(Color.white);
        }

    }

    /// <summary>
    /// For each wind emitter, compares its direction from the body with the direction of travel.
    /// Example: moving straight up at 12 units per second with the threshold at 10, an emitter
    /// above the body is at 0 degrees and plays, while one below is at 180 degrees and stops.
    /// </summary>
    private void ProcessWindPS()
    {
        if (windParticles != null)
        {
            velocityVec = currentPosition - previousPosition;

            foreach (ParticleSystem particle in windParticles)
            {
                Vector2 partVec = (Vector2)particle.transform.position - (Vector2)RocketBody.transform.position;

                // Play and Stop are called only on a state change, so an emitter that is already
                // playing is not restarted every step.
                if ((speed >= WindSpeedThreshold) && (Vector2.Angle(velocityVec, partVec) <= WindAngleThreshold))
                {
                    if (particle.isStopped)
                        particle.Play();
                }
                else
                {
                    if (!particle.isStopped)
                        particle.Stop();
                }
            }
        }
    }


    /// <summary>
    /// Stops every wind emitter no matter what speed or direction; used when the rocket explodes.
    /// </summary>
    private void DisableWind()
    {
        if (windParticles != null)
        {
            foreach (ParticleSystem particle in windParticles)
            {
                if (!particle.isStopped)
                    particle.Stop();
            }
        }
    }


    /// <summary>
    /// Each step it runs the engine light fade, then the flight logic while the rocket is intact,
    /// or a fall-off check after it has exploded, and finally stops the timer once the level has
    /// ended.
    /// </summary>
    void FixedUpdate()
    {



        if (GameController.instance.activeBackground == GameController.Background.ExperimentalLightBackground)
        {
            if (!isRocketExploded)
            {
                // 2 when both engines fire, 1 when either one fires, 0 when neither does.
                int engines = isLeftEngineFiring && isRightEngineFiring ? 2 : (isLeftEngineFiring || isRightEngineFiring) ? 1 : 0;
                var engineLightDesiredIntencityChangeSpeed = maxEngineLightIntensityTwoEngines / EngineLightTimeToGetFullIntensity;
                var engineLightDesiredIntencity = engines == 2 ? maxEngineLightIntensityTwoEngines : engines == 1 ? maxEngineLightIntensityOneEngine : 0;
                // The light flickers only while an engine fires; with no engines the amplitude is
                // zero so it simply fades.
                if (engineLightDesiredIntencity == 0)
                {
                    EngineSpriteLight.amplitude = 0;
                }
                else
                {
                    EngineSpriteLight.amplitude = maxEngineLightAmplitude;
                }
                // Moves the offset one step towards the target at a fixed rate; the upper bound of
                // max(offset, target) stops it overshooting when rising. Example with a 0.02 s
                // step: from 0 towards 0.7 it goes 0.07, 0.14 and so on, then holds at 0.7; with
                // no engines it drops by 0.07 per step and is clamped at 0.
                var processedIntencity = Mathf.Clamp(EngineSpriteLight.offset + Mathf.Sign(engineLightDesiredIntencity - EngineSpriteLight.offset) * engineLightDesiredIntencityChangeSpeed * Time.fixedDeltaTime, 0, Mathf.Max(EngineSpriteLight.offset, engineLightDesiredIntencity));
                EngineSpriteLight.offset = processedIntencity;
            }
            else
            {
                // After the explosion the engine light is hidden for good.
                EngineSpriteLight.gameObject.SetActive(false);
            }

        }



        if (!isRocketExploded)
        {
            currentPosition = RocketBody.transform.position;
            // Speed in units per second from one step's movement: 0.2 units in a 0.02 s step gives
            // 10, which just meets the default wind threshold.
            speed = (currentPosition - previousPosition).magnitude / Time.fixedDeltaTime;
            ProcessWindPS();
            // Stored after ProcessWindPS so the wind logic sees this step's displacement before
            // the baseline moves on.
            previousPosition = currentPosition;

            if (!GameController.instance.isLevelWon && standingOnLandSite)
            {
                // The countdown advances only while it is below the target, so the win sequence
                // below runs once; after that isLevelWon also blocks this branch.
                if (deltaTimeLanding < timeToAcceptLanding)
                {
                    deltaTimeLanding += Time.deltaTime;
                    // Scales the fill bar to the completed fraction, clamped to 0 to 1.
                    ProgressFillBar.transform.localScale = new Vector3(Mathf.Clamp(deltaTimeLanding / timeToAcceptLanding, 0, 1),
                            ProgressFillBar.transform.localScale.y,
                            ProgressFillBar.transform.localScale.z);

                    // Offsets the fill bar so its left edge, x minus half the scale, stays at
                    // -0.5: fraction 0 gives x -0.5, 0.5 gives -0.25, 1 gives 0.
                    ProgressFillBar.transform.localPosition = new Vector3((Mathf.Clamp(deltaTimeLanding / timeToAcceptLanding, 0, 1) - 1) / 2,
                        ProgressFillBar.transform.localPosition.y,
                        ProgressFillBar.transform.localPosition.z);

                    if (deltaTimeLanding >= timeToAcceptLanding)
                    {



                        // Both engines are cut first, which also stops the fire effects and fades
                        // the thrust sound.
                        setLeftThrust(false);
                        setRightThrust(false);


                        Toast.Show(L.succesfulLanding);
                        GameController.instance.isLevelWon = true;
                        MusicManager.instance.audioSourceSuccess.Play();

                        // The timer is paused before its time is read, so the saved best time
                        // matches the displayed one.
                        GameController.instance.Timer.PauseTimer(false);
                        GameController.instance.Timer.UpdateTimerTextWithHighestPrecision();

                        bool isNewRecord = GameController.instance.setBestLevelTime(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId, GameController.instance.Timer.getTimePassed());
                        CheckAchievementsAfterWinningLevel();
                        // The record message is added only when the timer is on screen and
                        // setBestLevelTime reported a new best.
                        if (GameController.instance.Timer.ShowingTimer())
                            if (isNewRecord)
                            {
                                Toast.ShowAppend(GameController.FirstLetterToUpper(L.brokenTimeRecord), 5);
                            }

                        ProgressBar.SetActive(false);

                        bool levelIsLast = GameController.instance.checkIfLevelLastInLevelPack(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);
                        if (levelIsLast)
                        {
                            Toast.ShowAppend(" " + L.chapter + " " + GameController.instance.getLevelPack(GameController.instance.currentLevelPackId).name + " " + L.isCompletedFemaleFormRu, 5);
                            if (ToolCanvasScript.IsHardcoreModeAvailable())
                            {
                                if (!GameController.instance.global.hardcore)
                                {
                                    Toast.ShowAppend(GameController.FirstLetterToUpper(L.hardcoreModeUnlocked), 5);
                                }
                            }

                            // The cosmic skin hint is shown only after the last level of the first
                            // pack in levelPacksList, and only outside hardcore mode.
                            if (GameController.instance.currentLevelPackId == GameController.instance.levelPacksList[0].id)
                            {
                                if (!GameController.instance.global.hardcore)
                                {
                                    Toast.ShowAppend(GameController.FirstLetterToUpper(L.cosmicSkinUnlockedHint), 5);
                                }
                            }
                        }

                        // The next-level prompt is shown for every level except the last level of
                        // the final pack in levelPacksList.
                        if ((!levelIsLast) || ((levelIsLast) && (GameController.instance.currentLevelPackId != GameController.instance.levelPacksList[GameController.instance.levelPacksList.Count - 1].id)))
                        {
                            MessageText.Show(L.touchScreenNextLevel);
                        }

                        // Праздничный фейерверк
                        if (GameController.instance.currentLevelPackId == 3)
                        {
                            // Level pack 3 spawns the sprite-light firework prefabs; every other
                            // pack spawns the standard ones. Each firework is parented to the body
                            // and given the shared fireworks audio source.
                            foreach (GameObject fireworksPrefab in fireworksPrefabsSpriteLights)
                            {
                                var firework = Instantiate(fireworksPrefab);
                                firework.transform.position = fireworksPosTransform.position;
                                firework.transform.SetParent(RocketBody.transform);
                                firework.GetComponent<FireworksAudioScript>().audioSource = MusicManager.instance.audioSourceFireworks;
                            }
                        }
                        else
                        {
                            foreach (GameObject fireworksPrefab in fireworksPrefabs)
                            {
                                var firework = Instantiate(fireworksPrefab);
                                firework.transform.position = fireworksPosTransform.position;
                                firework.transform.SetParent(RocketBody.transform);
                                firework.GetComponent<FireworksAudioScript>().audioSource = MusicManager.instance.audioSourceFireworks;
                            }
                        }

                        // The rate panel is offered at most once: only after a best time has been
                        // stored for the level named by getResourceLabyrinthLevelName(1, 19), and
                        // the flag is saved right away.
                        if (!GameController.instance.global.showedRateDialog)
                        {
                            float bestTime;
                            bool checkTime = GameController.instance.global.bestTimesLevels.TryGetValue(GameController.instance.getResourceLabyrinthLevelName(1, 19), out bestTime);
                            if (checkTime)
                            {
                                GameController.instance.ToolCanvas.ActivateRateGamePanel();
                                GameController.instance.global.showedRateDialog = true;

                                Global.Save(GameController.instance.global, true, true);
                            }

                        }
                    }
                }

            }


            // Failure checks run only until the level is won. Several can trigger in the same
            // step, but ReplaceRocketBodyWithPieces returns at once after the first, so only the
            // extra toast is shown.
            if (!GameController.instance.isLevelWon)
            {
                if (rocketBodyRigidbody2D.velocity.sqrMagnitude >= maxRocketVelocity * maxRocketVelocity)
                {
                    ReplaceRocketBodyWithPieces();
                    Toast.Show(L.tooHighSpeed);
                }

                if (((Vector2)RocketBody.transform.position - RocketStartPosition).sqrMagnitude > maxDistanceFormStartPosition * maxDistanceFormStartPosition)
                {
                    ReplaceRocketBodyWithPieces();
                    Toast.Show(L.rocketWentTooFar);
                }

                // The engine joint reads as null once it has broken under its break force, and
                // that counts as a crash.
                if (jointEnginesAndBody == null)
                {
                    ReplaceRocketBodyWithPieces();
                }

                if (RocketBody != null)
                {
                    // Falling below the clouds' starting height ends the flight without breaking
                    // the rocket apart: the whole object is switched off, marked as exploded and
                    // counted as a fail.
                    if (RocketBody.transform.position.y < GameController.instance.cloudsBottomInitialPos.y)
                    {
                        this.gameObject.SetActive(false);
                        isRocketExploded = true;
                        GameController.instance.addFailCountLevel(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);
                        Toast.Show(L.rocketWentTooFar);

                        if (GameController.instance.isTutorial)
                        {
                            GameController.instance.CloseTutorial();
                        }

                        if (!GameController.instance.isLevelWon)
                        {
                            MessageText.Show(L.touchScreenRestart);
                        }
                    }
                }


                // Thrust points along the engine block's local up direction. Example: z rotation 0
                // gives 90 degrees and force (0, 65); z rotation 90 gives 180 degrees and force
                // (-65, 0).
                float angle = engineBlockTransform.eulerAngles.z + 90f;
                if (angle > 360) angle -= 360;
                else if (angle < 0) angle += 360;
                float thrustPowerCurrent = thrustPower;
                if (GameController.instance.global.hardcore)
                {
                    thrustPowerCurrent = thrustPowerHardcore;
                }

                Vector2 force = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad) * thrustPowerCurrent, Mathf.Sin(angle * Mathf.Deg2Rad) * thrustPowerCurrent);

                // Each engine pushes at its own thrust point, away from the centre, so one engine
                // alone also turns the block while both together push it mostly straight.
                if (isLeftEngineFiring)
                {
                    engineBlockRigidBody.AddForceAtPosition(force, LeftThrust.transform.position);
                }
                if (isRightEngineFiring)
                {
                    engineBlockRigidBody.AddForceAtPosition(force, RightThrust.transform.position);
                }
            }
        }
        else if (engineBlockTransform.position.y < GameController.instance.cloudsBottomInitialPos.y - 12f)
        {


            this.gameObject.SetActive(false);
        }

        // Runs on every step after the level ends; a crash that was not preceded by a win is also
        // reported to the timer.
        if (isRocketExploded || GameController.instance.isLevelWon)
        {
            GameController.instance.Timer.StopTimer(false);

            if (isRocketExploded && !GameController.instance.isLevelWon)
            {
                GameController.instance.Timer.RocketCrashed();
            }

        }

    }

    /// <summary>
    /// Called once from the win sequence. Pack completion is checked for packs 0 to 3 in both
    /// normal and hardcore mode, and the no-legs achievement needs every hinge component on the
    /// body to be gone.
    /// </summary>
    void CheckAchievementsAfterWinningLevel()
    {
        if ((GameController.instance.currentLevelPackId == 1) && (GameController.instance.currentLevelId == 1))
        {
            if (!GameController.instance.global.hardcore)
            {
                GPG.UnlockAchievement("ACHIEVEMENT_ID_FIRST_JUMP");
            }
        }

        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(0, false))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK0_NORMAL");
        }
        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(0, true))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK0_HARDCORE");
        }

        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(1, false))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK1_NORMAL");
        }
        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(1, true))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK1_HARDCORE");
        }

        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(2, false))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK2_NORMAL");
        }
        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(2, true))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK2_HARDCORE");
        }

        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(3, false))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK3_NORMAL");
        }
        if (GameController.instance.checkIfLastLevelInLevelPackIsCompleted(3, true))
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_PACK3_HARDCORE");
        }

        if (RocketBody.GetComponents<HingeJoint2D>().Length == 0)
        {
            GPG.UnlockAchievement("ACHIEVEMENT_ID_NO_LEGS");
        }
    }

    public void DisableSpriteLights()
    {
        if (SpriteLight != null)
        {
            SpriteLight.SetActive(false);
        }
    }

    /// <summary>
    /// Each crash increments both crash achievements once.
    /// </summary>
    void IncrementCrashRocketAchievement()
    {
        GPG.IncrementAchievement("ACHIEVEMENT_ID_CRASH_1");
        GPG.IncrementAchievement("ACHIEVEMENT_ID_CRASH_2");
    }

    /// <summary>
    /// Turns the intact rocket into loose physics parts driven by a centre explosion. The early
    /// return and isRocketExploded, set before the thrust is cut, make repeated calls in one step
    /// or later steps do nothing.
    /// </summary>
    public void ReplaceRocketBodyWithPieces()
    {
        if (isRocketExploded)
        {
            return;
        }

        // The fail is counted before the rocket is marked exploded, so it happens once per crash.
        GameController.instance.addFailCountLevel(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);
        DisableWind();

        DisableSpriteLights();

        isRocketExploded = true;
        IncrementCrashRocketAchievement();

        setLeftThrust(false);
        setRightThrust(false);

        RocketBody.GetComponent<SpriteRenderer>().enabled = false;
        RocketBody.GetComponent<BoxCollider2D>().enabled = false;

        // All joints on the body are removed ahead of the Rigidbody2D they are attached through,
        // which frees the legs and engine block.
        Joint2D[] joints2d = RocketBody.GetComponents<Joint2D>();
        for (int i = joints2d.Length - 1; i >= 0; i--)
        {
            Destroy(joints2d[i]);
        }
        Destroy(RocketBody.GetComponent<Rigidbody2D>());

        foreach (GameObject go in gameObjsToDeactivateOnExplode)
        {
            go.SetActive(false);
        }

        // The explosion pushes only the colliders added to collidersToAffect: the body parts or
        // mesh pieces, both legs and the engine block.
        explosion = Instantiate(prefabExplosion, RocketBody.transform.position, Quaternion.identity);
        RocketCenterExplosionScript centerExplosion = explosion.AddComponent<RocketCenterExplosionScript>();
        centerExplosion.powerOfExplosion = 250f;

        // Steam rocket parts already exist in the hierarchy; they change from triggers into
        // simulated solid bodies with the part material.
        if (rocketType == RocketSkin.SteamSkin)
        {
            foreach (GameObject go in SteamRocketPartsToCreateRB)
            {
                var col = go.GetComponent<Collider2D>();
                col.isTrigger = false;
                col.sharedMaterial = rocketPartMaterial;
                var rb = go.GetComponent<Rigidbody2D>();
                rb.simulated = true;
                centerExplosion.collidersToAffect.Add(col);
            }
        }
        else
        {
            // Other skins split the body mesh into pieces; the renderer list is rebuilt from them
            // before the ambient colour is reapplied, and the whole mesh is then hidden.
            List<GameObject> pieces = GetComponentInChildren<MeshCreateFromPoints>().BreakMeshOnParts();
            brokenPiecesMR.Clear();
            foreach (GameObject piece in pieces)
            {
                brokenPiecesMR.Add(piece.GetComponent<MeshRenderer>());
            }

            UpdateRocketAmbientColor();

            GetComponentInChildren<MeshCreateFromPoints>().meshRenderer.enabled = false;

            foreach (GameObject piece in pieces)
            {
                var col = piece.GetComponent<Collider2D>();
                col.sharedMaterial = rocketPartMaterial;
                centerExplosion.collidersToAffect.Add(col);
            }
        }


        centerExplosion.collidersToAffect.Add(leftLegCollider);
        centerExplosion.collidersToAffect.Add(rightLegCollider);
        centerExplosion.collidersToAffect.Add(engineBlockCollider);

        // The smoke effect tracks the engine block, since that is what keeps falling after the
        // body is gone.
        burningWithSmokeObj2 = Instantiate(prefabBurningWithSmoke);
        burningWithSmokeObj2.GetComponent<FollowObject>().objectToFollow = engineBlockGameObject;

        ProgressBar.SetActive(false);

        if (rocketType == RocketSkin.AngelSkin)
        {
            AngelWingContainer.SetActive(false);
        }

        GameController.instance.StartShake();

        if (GameController.instance.isTutorial)
        {
            GameController.instance.CloseTutorial();
        }

        // The restart prompt is skipped if the level was already won.
        if (!GameController.instance.isLevelWon)
        {
            MessageText.Show(L.touchScreenRestart);
        }


        audioSourceExplosion.Play();
    }


    /// <summary>
    /// Fire particles are started only when stopped and stopped only when running, so holding
    /// thrust doesn't restart the effect. The flag is set before the sound and animation updates
    /// because both read it.
    /// </summary>
    public void setLeftThrust(bool active)
    {
        if (active)
        {
            if (leftFireParticleSystem.isStopped)
            {
                leftFireParticleSystem.Play();
            }
        }
        else
        {
            if (!leftFireParticleSystem.isStopped)
            {
                leftFireParticleSystem.Stop();
            }
        }

        isLeftEngineFiring = active;
        checkThrustSound();
        SetAnimation();


    }

    public void setRightThrust(bool active)
    {
        if (active)
        {
            if (rightFireParticleSystem.isStopped)
            {
                rightFireParticleSystem.Play();

                rightFireParticleSystem.startLifetime = rightFireParticleSystem.startLifetime;
            }
        }
        else
        {
            if (!rightFireParticleSystem.isStopped)
            {
                rightFireParticleSystem.Stop();
            }
        }

        isRightEngineFiring = active;
        checkThrustSound();
        SetAnimation();
    }

    /// <summary>
    /// The thrust source keeps playing after both engines stop; silence comes from the engines-off
    /// mixer snapshot, while one or two engines pick their own snapshot.
    /// </summary>
    public void checkThrustSound()
    {
        if (isRightEngineFiring || isLeftEngineFiring)
        {
            if (!audioSourceThrust.isPlaying)
            {
                audioSourceThrust.Play();
            }

            if (isRightEngineFiring && isLeftEngineFiring)
            {
                audioSn2EnginesOn.TransitionTo(audioSnTransitionInDelay);
            }
            else
            {
                audioSn1EngineOn.TransitionTo(audioSnTransitionInDelay);
            }
        }
        else
        {
            if (audioSourceThrust.isPlaying)
            {
                audioSnEnginesOff.TransitionTo(audioSnTransitionOutDelay);
            }
        }
    }

    /// <summary>
    /// Locks each leg hinge at one angle by setting min and max equal: 140 degrees when deploying,
    /// 0 when retracting, with the right leg mirrored as -140. A request matching the current state
    /// is ignored, and a leg whose hinge is missing is skipped.
    /// </summary>
    public void setLegsDeployed(bool deployed)
    {
        if (deployed == isLegsDeployed)
        {
            return;
        }

        float angle;
        // Reads the state before it is updated: since deployed differs from it here, not deployed
        // yet means the legs are being deployed.
        if (!isLegsDeployed)
        {
            angle = 140f;
        }
        else
        {
            angle = 0f;
        }

        isLegsDeployed = deployed;
        JointAngleLimits2D jointAngleLimits = new JointAngleLimits2D();



        if (LeftLegHingeJoint != null)
        {
            jointAngleLimits.min = angle;
            jointAngleLimits.max = angle;
            LeftLegHingeJoint.limits = jointAngleLimits;
        }


        if (RightLegHingeJoint != null)
        {
            jointAngleLimits.min = -angle;
            jointAngleLimits.max = -angle;
            RightLegHingeJoint.limits = jointAngleLimits;
        }



    }

    /// <summary>
    /// The cosmic skin depends only on completing the last level of pack 0 on normal difficulty.
    /// </summary>
    public static bool RequirementsForCosmicSkinAreMet()
    {
        return (GameController.instance.checkIfLastLevelInLevelPackIsCompletedOnNormal(0));
    }

    /// <summary>
    /// Removes the explosion and smoke effect objects spawned by this rocket, then the rocket
    /// object itself.
    /// </summary>
    public void Destroy()
    {
        Destroy(burningWithSmokeObj);
        Destroy(burningWithSmokeObj2);
        Destroy(explosion);
        Destroy(gameObject);
    }
}
