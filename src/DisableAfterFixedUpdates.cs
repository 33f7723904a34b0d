/*
 * Deactivates its GameObject on the FixedUpdate after FixedUpdatesDelay have passed; RestartMethod
 * resets the count and reactivates it, so the object can be reused.
 */
using UnityEngine;

public class DisableAfterFixedUpdates : MonoBehaviour {
    int updateCount = 0;
    public int FixedUpdatesDelay = 1;

    public void RestartMethod() {
        updateCount = 0;
        gameObject.SetActive(true);
    }


    void FixedUpdate() {
        updateCount++;
        if(updateCount >= (FixedUpdatesDelay + 1)) {
            gameObject.SetActive(false);
        }
    }
}
