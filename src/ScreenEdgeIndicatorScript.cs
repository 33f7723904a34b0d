/*
 * Shows an indicator at the screen edge while FollowTransform is off screen, and hides its
 * renderer otherwise. The visible screen rectangle, measured on the world plane z = 1, is kept in
 * static fields. Whichever instance runs LateUpdate first computes it once per frame, and every
 * other instance reuses it. The edge crossed by the camera-to-target line sets the indicator's
 * position, rotation and inward offset, and the target's distance from the camera sets the Y
 * scale.
 */
using UnityEngine;

public class ScreenEdgeIndicatorScript : MonoBehaviour {
	public Transform FollowTransform;
	public float ScreenBorderOffsetDelta = 0.1f;
	public Vector2 ScaleLimits = new Vector2(1.5f, 0.3f); 
	[Header("Relative to half screen diagonal")]
	public Vector2 ScaleRelativeDistances = new Vector2(1f, 2f);

	private Renderer rendererVar;
	/// <summary>
	/// These fields are shared by all instances and are valid only for the frame stored in
	/// LastFrameCalculated.
	/// </summary>
	private static Vector3 LeftBottomPoint, RightTopPoint;
	private static float screenWidthWorld, screenHeightWorld;
	private static Rect rect;
	private static int LastFrameCalculated;
	private static Vector2 LeftTopPoint, RightBottomPoint;
	private static float halfScreenDiagonal;
	private Vector3 initialScale;

	// Use this for initialization
	void Start () {
		rendererVar = GetComponent<Renderer> ();
		initialScale = this.transform.localScale;
	}

	/// <summary>
	/// Casts a Camera.main ray through a screen pixel onto the plane at the given z, facing +Z, and
	/// returns the hit point.
	/// </summary>
	public static Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z) {
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		Plane xy = new Plane(Vector3.forward, new Vector3(0,0,z));
		float distance;
		xy.Raycast(ray, out distance);
		return ray.GetPoint(distance);
	}

	void LateUpdate () {
		if (LastFrameCalculated != Time.frameCount) {
			LeftBottomPoint = GetWorldPositionOnPlane (new Vector3 (0, 0, 0), 1);
			RightTopPoint = GetWorldPositionOnPlane (new Vector3 (Screen.width, Screen.height, 0), 1);
			screenWidthWorld = Mathf.Abs (RightTopPoint.x - LeftBottomPoint.x);
			screenHeightWorld = Mathf.Abs (RightTopPoint.y - LeftBottomPoint.y);
			rect = new Rect (LeftBottomPoint.x, LeftBottomPoint.y, screenWidthWorld, screenHeightWorld);
			LeftTopPoint = new Vector2 (LeftBottomPoint.x, RightTopPoint.y);
			RightBottomPoint = new Vector2 (RightTopPoint.x, LeftBottomPoint.y);
			halfScreenDiagonal = Mathf.Sqrt (screenWidthWorld*screenWidthWorld + screenHeightWorld * screenHeightWorld) / 2;
			LastFrameCalculated = Time.frameCount;
		}
		
		// Rect.Contains with a Vector3 checks only x and y.
		if (!rect.Contains (FollowTransform.position)) {
			Vector2 cameraRelativeToIndicatorDirection = FollowTransform.position - GameController.instance.cam.transform.position;
			Vector2 result = Vector2.zero;
			Vector2 offset = Vector2.zero;

			// Edges are tried in the order top, bottom, right, left, and the first that reports a
			// crossing wins. Top and bottom turn the indicator 90 degrees, the sides leave it
			// unrotated, and the offset points back into the screen.
			if (MathExt.LineIntersection (LeftTopPoint, RightTopPoint, 
				GameController.instance.cam.transform.position, FollowTransform.position, ref result)) {
				this.transform.rotation = Quaternion.Euler (0, 0, 90);
				offset = ScreenBorderOffsetDelta * Vector2.down;
			} else if (MathExt.LineIntersection (LeftBottomPoint, RightBottomPoint, 
				GameController.instance.cam.transform.position, FollowTransform.position, ref result)) {
				this.transform.rotation = Quaternion.Euler (0, 0, 90);
				offset = ScreenBorderOffsetDelta * Vector2.up;
			} else if (MathExt.LineIntersection (RightBottomPoint, RightTopPoint, 
				GameController.instance.cam.transform.position, FollowTransform.position, ref result)) {
				this.transform.rotation = Quaternion.identity;
				offset = ScreenBorderOffsetDelta * Vector2.left;
			} else if (MathExt.LineIntersection (LeftBottomPoint, LeftTopPoint, 
				GameController.instance.cam.transform.position, FollowTransform.position, ref result)) {
				this.transform.rotation = Quaternion.identity;
				offset = ScreenBorderOffsetDelta * Vector2.right;
			}
			this.transform.position = new Vector3 (result.x + offset.x, result.y + offset.y, this.transform.position.z);

			// The XY distance is divided by half the screen diagonal, clamped to
			// ScaleRelativeDistances and mapped linearly onto ScaleLimits. With the defaults, 1.5
			// half-diagonals gives 1.5 + (0.3 - 1.5) * 0.5 = 0.9. Anything nearer than one
			// half-diagonal gets 1.5, and anything beyond two gets 0.3.
			float distance = cameraRelativeToIndicatorDirection.magnitude;
			float relativeToDiag = Mathf.Clamp(distance/halfScreenDiagonal, ScaleRelativeDistances.x, ScaleRelativeDistances.y);
			float newScale = ScaleLimits.x + (ScaleLimits.y - ScaleLimits.x)*(relativeToDiag-ScaleRelativeDistances.x)/(ScaleRelativeDistances.y-ScaleRelativeDistances.x);
			this.transform.localScale = new Vector3(initialScale.x, initialScale.y*newScale, initialScale.z);
			rendererVar.enabled = true;
		} else {
			rendererVar.enabled = false;
		}
	}
}
