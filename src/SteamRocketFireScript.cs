/*
 * Sets this object's particle start speed and start size ranges from the number of rocket engines
 * firing (0, 1 or 2). Each count has its own min/max pair, and the particle system is reconfigured
 * only when the count changes.
 */
using UnityEngine;

public class SteamRocketFireScript : MonoBehaviour {
	public RocketScript rocketScript;

	private ParticleSystem ps;

	private int prevEnginesActive;

	public float StartSpeedMin0Engines;
	public float StartSpeedMax0Engines;
	public float StartSpeedMin1Engines;
	public float StartSpeedMax1Engines;
	public float StartSpeedMin2Engines;
	public float StartSpeedMax2Engines;

	public float StartSizeMin0Engine;
	public float StartSizeMax0Engine;
	public float StartSizeMin1Engine;
	public float StartSizeMax1Engine;
	public float StartSizeMin2Engine;
	public float StartSizeMax2Engine;

	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem> ();
		// -1 matches no engine count, so the first Update always applies settings.
		prevEnginesActive = -1;
	}
	
	// Update is called once per frame
	void Update () {
		// Each firing engine adds one, giving a count from 0 to 2.
		int currentActiveEngines = (rocketScript.isLeftEngineFiring ? 1 : 0) + (rocketScript.isRightEngineFiring ? 1 : 0);
		if (currentActiveEngines != prevEnginesActive) {
			
			float minSpeed = currentActiveEngines == 2 ? StartSpeedMin2Engines : currentActiveEngines == 1 ? StartSpeedMin1Engines : StartSpeedMin0Engines;
			float maxSpeed = currentActiveEngines == 2 ? StartSpeedMax2Engines : currentActiveEngines == 1 ? StartSpeedMax1Engines : StartSpeedMax0Engines;

			float minSize = currentActiveEngines == 2 ? StartSizeMin2Engine : currentActiveEngines == 1 ? StartSizeMin1Engine : StartSizeMin0Engine;
			float maxSize = currentActiveEngines == 2 ? StartSizeMax2Engine : currentActiveEngines == 1 ? StartSizeMax1Engine : StartSizeMax0Engine;

			// MainModule is a handle onto the particle system, so setting its properties takes
			// effect without writing the struct back.
			ParticleSystem.MainModule main = ps.main;
			main.startSpeed = new ParticleSystem.MinMaxCurve (minSpeed, maxSpeed);

			main.startSize = new ParticleSystem.MinMaxCurve (minSize, maxSize);

			prevEnginesActive = currentActiveEngines;
		}
	}
}
