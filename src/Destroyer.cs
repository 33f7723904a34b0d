/*
 * Destroys any GameObject tagged dynamic that enters this object's trigger collider.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Destroyer : MonoBehaviour {


    void OnTriggerEnter2D(Collider2D other) {
        if(other.tag == "dynamic") {
            Destroy(other.gameObject);
        }
    }
}
