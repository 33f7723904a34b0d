/*
 * Spawns a projectile prefab on a fixed interval after an initial delay, checking the time in
 * FixedUpdate. Each shot sets the projectile's velocity along the spawn point's up axis, triggers
 * the muzzle flash and plays the sound at a slightly random pitch.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    private float nextShotTime;
    public float timeBetweenShots = 0.5f;
    public float muzzleVelocity = 35f;
    [Tooltip("Projectile spawn position")]
    public Transform projectileSpawn;
    public GameObject projectilePrefab;
    private AudioSource audioSource;
    public MuzzleFlash muzzleFlash;
    [Tooltip("Delay before shooting")]
    public float delay;

    void Start()
    {
        // The first shot waits delay seconds from Start; with delay 1 and interval 0.5, shots come
        // at about 1, 1.5 and 2 seconds, each on the first fixed step after that time.
        nextShotTime = Time.time + delay;
        audioSource = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (Time.time > nextShotTime)
        {
            GameObject newProjectile = Instantiate(projectilePrefab, projectileSpawn.position, projectileSpawn.rotation);

            // Projectiles in the first level pack get GameController's shared material and a white
            // tint.
            if (GameController.instance.currentLevelPackId == GameController.instance.levelPacksList[0].id)
            {
                SpriteRenderer spriteRenderer = newProjectile.GetComponent<SpriteRenderer>();
                spriteRenderer.material = GameController.instance.PlatformAmbientImitationMaterial;
                spriteRenderer.color = Color.white;
            }

            // Parenting to the cannon destroys the projectiles together with it.
            newProjectile.transform.parent = transform;
            Rigidbody2D rb = newProjectile.GetComponent<Rigidbody2D>();
            rb.velocity = newProjectile.transform.up.normalized * muzzleVelocity;
            muzzleFlash.Activate();
            // Pitch varies between 0.9 and 1.1 so repeated shots don't sound identical.
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            audioSource.Play();

            // The next shot time is measured from this shot, so a late step delays later shots
            // instead of firing a burst to catch up.
            nextShotTime = Time.time + timeBetweenShots;
        }
    }
}
