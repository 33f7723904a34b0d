using UnityEngine;

/// <summary>
/// Holds a gradient material set in the Inspector; it has no behavior of its own.
/// </summary>
public class GradientScript : MonoBehaviour {

    public Material yourGradientMaterial;

    // Use this for initialization
    void Start() {
    }
}
