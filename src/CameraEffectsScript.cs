/*
 * While a blur, sprite-light or recorder component is enabled, renders this camera into a
 * temporary RenderTexture the size of the camera's pixel area. OnPreRender takes the texture and
 * OnPostRender releases it, so the two must pair up each frame; clearing targetTexture afterwards
 * makes frames with no effect enabled draw straight to the screen.
 */
using UnityEngine;

public class CameraEffectsScript : MonoBehaviour
{
    private Camera cam;
    private RenderTexture renderTexture;

    public BlurOptimizedScript blurOptimizedScript;
    public Prime31.SpriteLightKitImageEffect spriteLightScript;
    public Moments.Recorder recorder;

    void Start()
    {
        cam = GetComponent<Camera>();
        // These public fields are overwritten from components on the same object, so any inspector
        // assignment is replaced and all three components must be present.
        blurOptimizedScript = GetComponent<BlurOptimizedScript>();
        spriteLightScript = GetComponent<Prime31.SpriteLightKitImageEffect>();
        recorder = GetComponent<Moments.Recorder>();
    }

    void OnPreRender()
    {
        if (blurOptimizedScript.enabled ||
            spriteLightScript.enabled ||
            recorder.enabled)
        {
            renderTexture = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight);
            cam.targetTexture = renderTexture;
        }
    }

    void OnPostRender()
    {
        if (cam.targetTexture != null)
            cam.targetTexture = null;
        if (renderTexture != null)
        {
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;
        }
    }
}
