/*
 * Pushes every collider listed in collidersToAffect away from this object once, at Start, with the
 * same force strength.
 */
using UnityEngine;
using System.Collections.Generic;

public class RocketCenterExplosionScript : MonoBehaviour
{
	public float powerOfExplosion;

	public List<Collider2D> collidersToAffect = new List<Collider2D>();

	// Use this for initialization
	void Start ()
	{
		foreach (Collider2D col in collidersToAffect)
		{
			checkIfInAreaOfExplosion(col);
		}
	}

	private void checkIfInAreaOfExplosion(Collider2D other)
	{
		Vector2 directionTargetGO = (Vector2)other.gameObject.transform.position + other.gameObject.GetComponent<Rigidbody2D>().centerOfMass - (Vector2)this.gameObject.transform.position;

		// Normalizing drops the distance, so a near body and a far one get the same push of
		// powerOfExplosion.
		other.gameObject.GetComponent<Rigidbody2D>().AddForce(directionTargetGO.normalized * powerOfExplosion);
	}
}
