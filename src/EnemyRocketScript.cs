/*
 * Handles an enemy rocket's first collision. It spawns the death effects and breaks the player
 * rocket if the hit was its engine block or a leg still attached. It then runs m_callbackOnDestroy
 * and returns itself to objectPoolMB, or destroys itself when no pool is set. The public
 * isDestroyed flag blocks any repeat handling.
 */
using UnityEngine;

public class EnemyRocketScript : MonoBehaviour {

    public GameObject[] prefabsCreateOnDeath;
    public bool isDestroyed = false;
    public System.Action m_callbackOnDestroy;

    public ObjectPool objectPoolMB;
    public ObjectPool explosionObjectPool;
    public ObjectPool explosionSecondObjectPool;
    public Transform ParentForCreateOnDeathPrefabs = null;



    void OnCollisionEnter2D(Collision2D coll) {
        if (isDestroyed) {
            return;
        }

        if (prefabsCreateOnDeath != null) {
            for (int i = 0; i < prefabsCreateOnDeath.Length; i++) {
                GameObject prefab = prefabsCreateOnDeath[i];
                GameObject createdEffect = null;
                // The first two prefabs come from explosionObjectPool and
                // explosionSecondObjectPool when a pooled object is available; a reused effect is
                // moved here, and its particles, SelfDestructScript and DisableAfterFixedUpdates
                // timers are restarted.
                if (i == 0 || i == 1) {
                    ObjectPool effectPool = i == 0 ? explosionObjectPool : explosionSecondObjectPool;
                    if(effectPool != null) {
                        createdEffect = effectPool.GetObject();
                        if(createdEffect != null) {
                            createdEffect.transform.position = transform.position;
                            createdEffect.transform.rotation = Quaternion.identity;
                            createdEffect.GetComponent<ParticleSystem>().Play(true);
                            SelfDestructScript sds = createdEffect.GetComponent<SelfDestructScript>();
                            if(sds != null) {
                                sds.Start();
                            }
                            DisableAfterFixedUpdates dafu = createdEffect.GetComponentInChildren<DisableAfterFixedUpdates>(true);
                            if(dafu != null) {
                                dafu.RestartMethod();
                            }
                        }
                    }
                }
                // Falls back to Instantiate for the other prefabs or when a pool is missing or
                // gives nothing; a newly made first explosion gets explosionObjectPool in its
                // SelfDestructScript.
                if (createdEffect == null) {
                    createdEffect = Instantiate(prefab, transform.position, Quaternion.identity);
                    if (i == 0) {
                        SelfDestructScript sds = createdEffect.GetComponent<SelfDestructScript>();
                        if (sds != null) {
                            sds.objectPool = explosionObjectPool;
                        }
                    }
                }


                // Effects go under ParentForCreateOnDeathPrefabs, or under the loaded level when
                // it is unset.
                createdEffect.transform.parent = ParentForCreateOnDeathPrefabs != null ? ParentForCreateOnDeathPrefabs : GameController.instance.loadedLevel.transform;
                AudioSource effectAudioSource = createdEffect.GetComponent<AudioSource>();
                if (effectAudioSource != null) {
                    effectAudioSource.pitch = Random.Range(0.92f, 1.08f);
                    effectAudioSource.Play();
                }
            }
        }

        if(coll.gameObject.CompareTag("engineBlock")) {
            GameController.instance.rocket.ReplaceRocketBodyWithPieces();
        }
        if(coll.gameObject.CompareTag("rocketLeg")) {
            // A leg hit breaks the rocket only while that side's hinge joint still exists; the
            // side is matched by object name.
            if( (GameController.instance.rocket.LeftLegHingeJoint != null && coll.gameObject.name == "legLeft") ||
                (GameController.instance.rocket.RightLegHingeJoint != null && coll.gameObject.name == "legRight")) {

                    GameController.instance.rocket.ReplaceRocketBodyWithPieces();
                }
        }

        if (m_callbackOnDestroy != null) {
            m_callbackOnDestroy();
        }
        isDestroyed = true;
        // Destroy is used only when no pool is set; isDestroyed is already true in both cases.
        if (objectPoolMB == null) {
            Destroy(gameObject);
        } else {
            objectPoolMB.PushObject(gameObject);
        }
    }
}
