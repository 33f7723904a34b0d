using UnityEngine;

// The flash sprites are this object's children: shown for flashTime on each shot.
public class MuzzleFlash : MonoBehaviour
{
    public float flashTime = 0.05f;

    void Start()
    {
        SetFlashVisible(false);
    }

    public void Activate()
    {
        SetFlashVisible(true);
        CancelInvoke("Deactivate");
        Invoke("Deactivate", flashTime);
    }

    void Deactivate()
    {
        SetFlashVisible(false);
    }

    void SetFlashVisible(bool visible)
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(visible);
    }
}
