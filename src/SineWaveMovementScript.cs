/*
 * Moves an object along a looping path around its start height: x swings ±amplitudeX on a cosine
 * and y bobs ±amplitudeY on a sine. It tilts up to 20 degrees and advances only while
 * GameController.instance.updateBackground is true. Start picks the phase: Right begins at x =
 * +amplitudeX, Left at −amplitudeX, and RandomMiddle anywhere within one x cycle.
 */
using UnityEngine;

public class SineWaveMovementScript : MonoBehaviour
{
	public enum StartPos
	{
		Right,
		Left,
		RandomMiddle
	}

	public StartPos startPos = StartPos.Right;
	public float amplitudeX = 40;
	public float amplitudeY = 0.4f;
	public float omegaX = 0.06f;
	public float omegaY = 1;

	public float index;

	float startY;

	void Start()
	{
		startY = transform.localPosition.y;
		if (startPos == StartPos.Right)
		{
			index = 0;
		}
		else if (startPos == StartPos.Left)
		{
			index = Mathf.PI / omegaX;
		}
		else if (startPos == StartPos.RandomMiddle)
		{
			index = Random.Range(0, Mathf.PI * 2 / omegaX);
		}
	}
	// Update is called once per frame
	public void Update()
	{
		if (GameController.instance.updateBackground)
		{
			index += Time.deltaTime;
			var newXpos = amplitudeX * Mathf.Cos(omegaX * index);
			var newYpos = amplitudeY * Mathf.Sin(omegaY * index);
			transform.localPosition = new Vector3(newXpos, startY + newYpos, 0);

			var maxAngle = 20f;
			// The tilt is 20 at multiples of π and 0 at π/2 of the y phase. Example: a y phase of
			// π/4 gives |(π/4−π/2)/(π/2)|·20 = 10. It is negated in the middle half of each y
			// cycle, and negated again during the first half of each x cycle.
			var angle = Mathf.Abs((omegaY * index % Mathf.PI - Mathf.PI / 2) / (Mathf.PI / 2)) * maxAngle;
			if ((omegaY * index % (Mathf.PI * 2)) >= Mathf.PI * 0.5f &&
				(omegaY * index % (Mathf.PI * 2)) < Mathf.PI * 1.5f)
			{
				angle *= -1;
			}

			if ((omegaX * index % (Mathf.PI * 2)) >= 0 &&
				(omegaX * index % (Mathf.PI * 2)) <= Mathf.PI)
			{
				angle *= -1;
			}
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
	}
}
