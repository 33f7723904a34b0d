/*
 * Each frame, sets the material's _Color to white with the clamped alpha; with no material
 * assigned it uses the MeshRenderer's shared material, which every renderer sharing it also shows.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class AngelWingAlphaScript : MonoBehaviour {
 
    public Material material;
    public float alpha; 
    private int colorID;
 
    void Start() {
        if (material == null) {
            MeshRenderer mr=GetComponent<MeshRenderer>();
            if (mr != null) {
                material = mr.sharedMaterial;
            }
        }
        colorID = Shader.PropertyToID("_Color");
    }
 
    void Update() {
        if (material != null) {
            alpha = Mathf.Clamp01(alpha);
            material.SetColor(colorID, new Color(1f, 1f, 1f, alpha)); 
        }
    }
}
