/*
 * Holds a level prefab's references to its RocketPosition and LandingSite objects, both null until
 * assigned.
 */
using UnityEngine;

public class LevelPrefabScript : MonoBehaviour
{
	public GameObject RocketPosition = null;
	public GameObject LandingSite = null;
}
