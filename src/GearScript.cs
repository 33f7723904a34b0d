/*
 * Builds a gear outline as the path of the PolygonCollider2D when GenerateGear is called, either
 * directly or from Start when GenerateOnStart is set. Both methods emit four points per tooth:
 * inner start, outer start, outer end and inner end. Each point is made by rotating a point on the
 * +Y axis about Z, and the teeth sit angleStep degrees apart.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (PolygonCollider2D))]
public class GearScript : MonoBehaviour {

	public enum GearGenerationMethod {
		First,
		Second
	}

	public GearGenerationMethod gearGenerationMethod = GearGenerationMethod.First;

	public float zCoord = 0;
	
	[Space (6)]
	public int TeethCount = 3;

	public float OuterRadius = 2f;
	public float OuterToothAngleSize = 2f;
	public float InnerRadius = 1f;
	public float InnerToothAngleSize = 2f;

	[Header ("Second generation algorithm")]
	public float pitchRadius = 3f;
	public float toothDepth = 1f;
	public float InnerOuterRatio = 1f;
	
	public bool GenerateOnStart;

	[Header ("Additional debug circle")]
	public bool RenderDebugCicles = true;
	public float DebugCircleRadius;
	
	void Start () {
		if (GenerateOnStart) {
			GenerateGear ();
		}
	}
	
	public void GenerateGear () {
		
		float angleStep = 360f / TeethCount;
		
		List<Vector2> points = new List<Vector2> ();

		if (gearGenerationMethod == GearGenerationMethod.First) {
			for (int i = 0; i < TeethCount; i++) {
				// The First method centres each tooth on its angle with fixed angular widths; e.g.
				// 3 teeth with OuterToothAngleSize 2 put the outer corners at -1 and 1, 119 and
				// 121, and 239 and 241 degrees.
				float toothAngle = (i * angleStep);
				float outerStartAngle = toothAngle - OuterToothAngleSize / 2f;
				float outerEndAngle = toothAngle + OuterToothAngleSize / 2f;
				
				float innerStartAngle = toothAngle - InnerToothAngleSize / 2f;
				float innerEndAngle = toothAngle + InnerToothAngleSize / 2f;
				
				points.Add (Quaternion.Euler (0, 0, innerStartAngle) * new Vector3 (0, InnerRadius, zCoord));
				points.Add (Quaternion.Euler (0, 0, outerStartAngle) * new Vector3 (0, OuterRadius, zCoord));
				points.Add (Quaternion.Euler (0, 0, outerEndAngle) * new Vector3 (0, OuterRadius, zCoord));
				points.Add (Quaternion.Euler (0, 0, innerEndAngle) * new Vector3 (0, InnerRadius, zCoord));
			}
		} else if (gearGenerationMethod == GearGenerationMethod.Second) {
			float innerOuterRatioExtent = (InnerOuterRatio - 1) / 2f;
			// pitchRatio is the outer radius over the inner radius; the defaults give 3.5 / 2.5 =
			// 1.4. A tooth period is split into spacings: 1/pitchRatio for the tip, 1 for the root
			// gap and the extent on each flank, so the tip and the root gap get equal arc lengths.
			float pitchRatio = (pitchRadius + toothDepth / 2f) / (pitchRadius - toothDepth / 2f);

			float spacingsPerTooth = 1 / pitchRatio + 1 + innerOuterRatioExtent * 2;
			// With the defaults and 3 teeth, the extent is 0 and there are 1.714 spacings, so each
			// spacing is 70 degrees; the tip spans 0 to 50 degrees and the root gap 50 to 120.
			float spaceBetweenPoints = angleStep / spacingsPerTooth;

			for (int i = 0; i < TeethCount; i++) {
				float toothAngle = i * angleStep;
				float innerStartAngle = toothAngle;
				float outerStartAngle = toothAngle + innerOuterRatioExtent * spaceBetweenPoints;
				float outerEndAngle = toothAngle + (1 / pitchRatio + innerOuterRatioExtent) * spaceBetweenPoints;
				float innerEndAngle = toothAngle + (1 / pitchRatio + innerOuterRatioExtent * 2) * spaceBetweenPoints;

				points.Add (Quaternion.Euler (0, 0, innerStartAngle) * new Vector3 (0, pitchRadius - toothDepth / 2f, zCoord));
				points.Add (Quaternion.Euler (0, 0, outerStartAngle) * new Vector3 (0, pitchRadius + toothDepth / 2f, zCoord));
				points.Add (Quaternion.Euler (0, 0, outerEndAngle) * new Vector3 (0, pitchRadius + toothDepth / 2f, zCoord));
				points.Add (Quaternion.Euler (0, 0, innerEndAngle) * new Vector3 (0, pitchRadius - toothDepth / 2f, zCoord));
			}

		} else {
			throw new System.NotImplementedException ("Not implemented GearGenerationMethod: " + gearGenerationMethod);
		}

		
		PolygonCollider2D polygonCollider = GetComponent<PolygonCollider2D> ();
		polygonCollider.points = points.ToArray ();
	}
}
