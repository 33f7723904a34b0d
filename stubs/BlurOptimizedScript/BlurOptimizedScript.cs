// Stand-in for the camera's optimized blur image effect; no renderer here, so it only holds its settings.
using UnityEngine;

public class BlurOptimizedScript : MonoBehaviour
{
	public float blurSize = 3.0f;
}
