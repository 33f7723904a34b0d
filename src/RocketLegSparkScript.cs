using UnityEngine;

public class RocketLegSparkScript : MonoBehaviour {

	public ParticleSystem ps;
	public int particlesBurst;
	private Rigidbody2D rb2D;
	public float speedScratchSparksAppear;

	public float minDelayBetweenSparks;
	/// <summary>
	/// Starts at zero, so sparks are held back until minDelayBetweenSparks has passed since start.
	/// </summary>
	private float timeLastSpark;

	// Use this for initialization
	void Start () 
	{
		rb2D = GetComponent<Rigidbody2D>();
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "platform")
		{
			if(Time.time - timeLastSpark >= minDelayBetweenSparks)
			{
				ps.Emit(particlesBurst);
				timeLastSpark = Time.time;
			}
		}
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "platform")
		{
			// Comparing squared speed avoids a square root; 3 gives threshold 9.
			if(rb2D.velocity.sqrMagnitude > speedScratchSparksAppear * speedScratchSparksAppear) // "Expensive"-ish, so let's do most other checks first
			{
				if(Time.time - timeLastSpark >= minDelayBetweenSparks)
				{
					// Platforms with a PlatformController never spark while scraping.
					if(coll.gameObject.GetComponent<PlatformController>() == null) // If the player is standing on a moving platform, don't spawn sparks
					{
						ps.Emit(particlesBurst);
						timeLastSpark = Time.time;
					}
				}
			}
		}
	}
}
