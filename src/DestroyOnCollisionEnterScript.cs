/*
 * On its first collision, spawns each death prefab at its position under the loaded level and
 * plays any AudioSource at a random pitch between 0.92 and 1.08. It then calls m_callbackOnDestroy
 * and destroys itself.
 */
using UnityEngine;

public class DestroyOnCollisionEnterScript : MonoBehaviour {

    public GameObject[] prefabsCreateOnDeath;
    bool isDestroyed = false;
    public System.Action m_callbackOnDestroy;

    void OnCollisionEnter2D(Collision2D coll) {
        Debug.Log("DestroyOnCollisionEnterScript enter collision");
        // Destroy takes effect at the end of the frame, so more collisions can arrive first; this
        // flag ignores them.
        if (isDestroyed) {
            return;
        }

        if(prefabsCreateOnDeath != null) {
            foreach (var prefab in prefabsCreateOnDeath) {
                GameObject createdEffect = Instantiate(prefab, transform.position, Quaternion.identity);
                createdEffect.transform.parent = GameController.instance.loadedLevel.transform;
                AudioSource effectAudioSource = createdEffect.GetComponent<AudioSource>();
                if(effectAudioSource != null) {
                    effectAudioSource.pitch = Random.Range(0.92f,1.08f);
                    effectAudioSource.Play();
                }
            }
        }

        if (m_callbackOnDestroy != null) {
            m_callbackOnDestroy();
        }
        isDestroyed = true;
        Destroy(gameObject);
    }
}
