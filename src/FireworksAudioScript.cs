using System.Collections;
using UnityEngine;

public class FireworksAudioScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] mortarSounds;
    public AudioClip[] explodeSounds;

    private enum FireworksSoundType
    {
        Mortar,
        Explosion
    };

    // Duration of the firework, in seconds.
    private float duration;

    // How long each individual particle lives, in seconds.
    private float lifeTime;

    // How fast particles emit.
    private float emissionRate;

    // How long between individual mortar launches. Used for emissionRate determination.
    private float emissionShootRate;

    // Use specific bursts to determine delay for first fired mortar and explosion.
    private float firstBurstDelay;

    // Duration timer.
    private float timeElapsed;

    // Interval timer.
    private float timeSinceLastEmissionRateShot;

    // Used to denote whether the singular burst has been shot or not.
    private bool burstShot;

	/// <summary>
	/// Reads timings from the ParticleSystem so sounds match emissions; needs at least one burst,
	/// since bursts[0] is read.
	/// </summary>
	void Start ()
    {
        // Find associated particle system.
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();

        // Get the duration of the firework.
        duration = particleSystem.duration;

        // Get the lifetime of the particles.
        lifeTime = particleSystem.startLifetime;

        // Get emission rate.
        emissionRate = particleSystem.emission.rate.constantMax;
        // Seconds between rate-driven launches, e.g. rate 4 gives 0.25 s; a rate of 0 gives
        // infinity and no rate shots.
        emissionShootRate = 1.0f / emissionRate;

        // Get data for the first burst.
        ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[particleSystem.emission.burstCount];
        particleSystem.emission.GetBursts(bursts);
        firstBurstDelay = bursts[0].time;

        // Set timer to 0.
        timeElapsed = 0.0f;
	}

	void Update ()
    {
        // Increment duration timers.
        timeElapsed += Time.deltaTime;

        // Increment emission rate timer.
        timeSinceLastEmissionRateShot += Time.deltaTime;

        // If delay reached, reset timers, allow burst shot.
        if (timeElapsed > duration)
        {
            // Subtracting rather than zeroing keeps the overshoot, so loops do not drift.
            timeElapsed -= duration;
            burstShot = false;
        }

        // Logic for firing the mortar launch sound and the explosive sound. Should only be done once.
        if (!burstShot)
        {
            // If captured by the system, then enable the burst for firework launch.
            if (timeElapsed >= firstBurstDelay)
            {
                // Start playing the mortar launch sound.
                StartCoroutine(PlayDelayedSound(FireworksSoundType.Mortar, 0.0f));

                // Delay before playing the explosion
                StartCoroutine(PlayDelayedSound(FireworksSoundType.Explosion, lifeTime));

                // Don't play the opening bang more than once.
                burstShot = true;
            }
        }

        // Test for emission rate mortar firing.
        if (timeSinceLastEmissionRateShot >= emissionShootRate)
        {
            // Reset timer.
            timeSinceLastEmissionRateShot -= emissionShootRate;

            // Start playing the mortar launch sound.
            StartCoroutine(PlayDelayedSound(FireworksSoundType.Mortar, 0.0f));

            // Delay before playing the explosion
            StartCoroutine(PlayDelayedSound(FireworksSoundType.Explosion, lifeTime));
        }
    }

    /// <summary>
    /// Explosion sounds are delayed by particle lifetime so they play when the shell would burst.
    /// </summary>
    private IEnumerator PlayDelayedSound(FireworksSoundType type, float delay)
    {
        AudioClip audioClip = null;

        // Wait.
        yield return new WaitForSeconds(delay);

        // Determine the clip.
        if (type == FireworksSoundType.Mortar)
        {
            audioClip = mortarSounds[Random.Range(0, mortarSounds.Length)];
            // Pitch is set on the shared source just before each one-shot, varying repeats.
            audioSource.pitch = Random.Range(1.0f, 1.3f);
        }
        else if (type == FireworksSoundType.Explosion)
        {
            audioClip = explodeSounds[Random.Range(0, explodeSounds.Length)];
            audioSource.pitch = Random.Range(0.7f, 1.7f);
        }

        // Make sure audioclip exists and the main audio source.
        if (audioClip != null && audioSource != null)
        {
            // Play the sound.
            audioSource.PlayOneShot(audioClip);
        }
    }

    private void OnDestroy()
    {
        // Stop the coroutines to prevent freezing on restart.
        StopAllCoroutines();
    }
}
