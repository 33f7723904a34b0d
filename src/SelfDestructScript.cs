/*
 * After TimeToLive seconds, destroys the object, or returns it to objectPool and clears
 * invokedDeath so a later Start call reschedules.
 */
using UnityEngine;

public class SelfDestructScript : MonoBehaviour {
	public ObjectPool objectPool;
	public float TimeToLive = 2f;

	private bool invokedDeath;

	public void Start(){
		if (!invokedDeath) {
			Invoke ("Die", TimeToLive);
			invokedDeath = true;
		}
	}

	void Die () {
		if (objectPool==null)
			Destroy(gameObject);
		else {
			objectPool.PushObject (gameObject);
			invokedDeath = false;
		}
	}
}
