/*
 * Destroys its GameObject on the FixedUpdate after FixedUpdatesDelay have passed; with the default
 * of 1, that is the second call.
 */
using UnityEngine;

public class DestroyAfterFixedUpdates : MonoBehaviour {
    int updateCount = 0;
    public int FixedUpdatesDelay = 1;

    void FixedUpdate() {
        updateCount++;
        if(updateCount >= (FixedUpdatesDelay + 1)) {
            Destroy(gameObject);
        }
    }
}
