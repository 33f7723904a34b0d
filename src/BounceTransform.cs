/*
 * Bobs the object above its starting position, between zero and m_Height, completing one
 * up-and-down cycle every 2 / m_Speed seconds.
 */
using UnityEngine;

public class BounceTransform : MonoBehaviour 
{
	Vector3 m_InitialPosition;
	public float m_Height = 1.0f;
	public float m_Speed = 1.0f;

    void Start()
	{
		m_InitialPosition = transform.position;
	}

	void Update()
	{
		float bounceFactor = Mathf.Abs(Mathf.Sin(Time.time * m_Speed * Mathf.PI) * 0.5f + 0.5f);
		transform.position = m_InitialPosition + Vector3.up * bounceFactor * m_Height;
	}
}
