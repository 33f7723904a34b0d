/*
 * At start, turns on the light particle object if one is assigned and the current level pack id is
 * 3.
 */
using UnityEngine;

public class RocketExplosionScript : MonoBehaviour
{
	public GameObject SpriteLightParticleObject;
	// Use this for initialization
	void Start ()
	{
		if(SpriteLightParticleObject != null && GameController.instance.currentLevelPackId == 3)
		{
			SpriteLightParticleObject.SetActive(true);
		}
	}
}
