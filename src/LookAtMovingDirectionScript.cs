/*
 * Turns an object to face the direction it moves in, smoothed over its last five moves. Each
 * FixedUpdate that sees a change of local position stores that step in a five-slot ring buffer. It
 * averages the buffer, zeroes the locked axes and slerps toward the resulting look rotation. The
 * rotation is corrected by the offset between the object and ForwardDirectionObject, which is
 * measured once in Start.
 */
using UnityEngine;

public class LookAtMovingDirectionScript : MonoBehaviour 
{
	public Transform ForwardDirectionObject;
	public Vector3 upDirection = Vector3.up;
	public float TimeForFullRotation = 1.0f;

	public bool IgnoreXPosChange = false;
	public bool IgnoreYPosChange = false;
	public bool IgnoreZPosChange = false;

	Quaternion forwardCorrectionQuaternion;
	Vector3 prevPos;
	Vector3[] dirVecAccumulator;
	int frameUpdateCounter;

	void Start()
	{
		// In case object's forward direction doesn't coincide 
		// with world coordinate space's forward direction.
		forwardCorrectionQuaternion = Quaternion.LookRotation( 
			transform.position - ForwardDirectionObject.position, upDirection); 
		
		prevPos = transform.localPosition;

		dirVecAccumulator = new Vector3[5];
		for (int i = 0; i < dirVecAccumulator.Length; ++i)
			dirVecAccumulator [i] = Vector3.zero;
	}

	void FixedUpdate () 
	{
		// A standstill adds no zero step and leaves the rotation and prevPos unchanged.
		if (transform.localPosition == prevPos)
			return;

		Vector3 dirVec = transform.localPosition - prevPos;

		// Update accumulator
		frameUpdateCounter++;
		if (frameUpdateCounter >= dirVecAccumulator.Length)
			frameUpdateCounter = 0;

		dirVecAccumulator [frameUpdateCounter] = dirVec;

		// Get average from accumulator
		dirVec = GetDirVecAccumulated(); 

		// Lock axis set by the user.
		if(IgnoreXPosChange)
			dirVec.x = 0.0f;
		if(IgnoreYPosChange)
			dirVec.y = 0.0f;
		if(IgnoreZPosChange)
			dirVec.z = 0.0f;

		Quaternion lookRot = Quaternion.LookRotation(dirVec, upDirection) * forwardCorrectionQuaternion;

		// Rotates to the target rotation using a spherical interpolation.
		transform.rotation = Quaternion.Slerp (transform.rotation,
			lookRot, Time.fixedDeltaTime / TimeForFullRotation);

		prevPos = transform.localPosition;
	}

	Vector3 GetDirVecAccumulated()
	{
		Vector3 accumulatedDirVec = Vector3.zero;
		for (int i = 0; i < dirVecAccumulator.Length; ++i)
			accumulatedDirVec += dirVecAccumulator [i];
		// Divides by the slot count, 5, not by the number of moves recorded.
		accumulatedDirVec /= dirVecAccumulator.Length;
		return accumulatedDirVec;
	}
}
