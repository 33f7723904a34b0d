/*
 * Draws a four-point Bezier curve into a LineRenderer every frame, in edit mode too. It takes the
 * control points from four transforms or from whatever another script wrote into curve.points.
 * FadeInOutCoroutine fades _ColorAnimationIntensity in or out over 0.15 seconds, enabling the
 * renderer before a fade-in and disabling it after a fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererGravityAnimatedScript : MonoBehaviour {

	[Tooltip ("If true then use transforms below. If false - means points are set programatically from some other script")]
	public bool SetPositionFromTransforms;
	public Transform p1;
	public Transform p2;
	public Transform p3;
	public Transform p4;

	public BezierCurve curve;

	public int pointNumber = 10;

	public Material material;
	public bool DoNotCreateNewMaterialInstance;
	public LineRenderer lr;

	private float fadeInOutDuration = 0.15f;
	private float _ColorAnimationIntensityInitial;
	public bool FadeInOutCoroutineIsRunning;
	
	void Start () {
		lr = GetComponent<LineRenderer> ();
		lr.positionCount = pointNumber;
		
		curve = new BezierCurve ();
		curve.Reset ();
		
		if (material != null) {
			if (DoNotCreateNewMaterialInstance) {
				lr.material = material;
			} else {
				// Copying the material keeps the fade's SetFloat calls off every other user of the
				// assigned material.
				lr.material = new Material (material);
			}
		}
		
		// This value is the fade-in target, so Start must run before any fade.
		_ColorAnimationIntensityInitial = lr.material.GetFloat ("_ColorAnimationIntensity");
		
	}

	public IEnumerator FadeInOutCoroutine (bool activate) {
		FadeInOutCoroutineIsRunning = true;
		
		if (activate) {
			lr.enabled = true;
		}
		
		float currentIntensity = lr.material.GetFloat ("_ColorAnimationIntensity");
		float targetIntensity = activate ? _ColorAnimationIntensityInitial : 0;
		
		float initialTime = Time.time;
		
		while (Time.time - initialTime <= fadeInOutDuration) {
			lr.material.SetFloat ("_ColorAnimationIntensity", Mathf.Lerp (currentIntensity, targetIntensity, Mathf.Clamp01 ((Time.time - initialTime) / fadeInOutDuration)));
			yield return null;
		}
		// The loop can stop slightly short of the target, so the final value is set exactly.
		lr.material.SetFloat ("_ColorAnimationIntensity", targetIntensity);
		
		if (! activate) {
			lr.enabled = false;
		}

		FadeInOutCoroutineIsRunning = false;
	}
	
	void Update () {
		if (SetPositionFromTransforms) {
			curve.points[0] = p1.position;
			curve.points[1] = p2.position;
			curve.points[2] = p3.position;
			curve.points[3] = p4.position;
		}
		
		for (int i = 0; i < pointNumber; i++) {
			// The parameter runs from 0 to 1 across the points; with 10 points it steps by 1/9.
			lr.SetPosition (i, Bezier.GetPoint (
				curve.points[0],
				curve.points[1],
				curve.points[2],
				curve.points[3],
				(float )i / (pointNumber - 1)));
		}
	}
}
