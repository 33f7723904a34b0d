/*
 * Pulls the body toward target with a constant force every physics step. Once, it sets the
 * velocity perpendicular to the target direction and picks the gravity that gives a circular
 * orbit.
 */
using UnityEngine;


public class OrbitScript : MonoBehaviour {
    public Transform target;
    public float gravity;
    public float speed;

    private Vector3 dir;
    private Vector3 forward;
    private Vector3 cross;

    private bool setVelocity;

    public bool SetForceForCircularTrajectory = true;


	// Use this for initialization
	void Start () {
        //circular trajectory at initial speed
		dir = target.transform.position - transform.position;
		// Crossing with the z axis gives the in-plane perpendicular, which is the tangent of the
		// circle.
		cross = Vector3.Cross(dir, Vector3.forward);
		GetComponent<Rigidbody2D>().velocity = cross.normalized * speed;
    }

    void FixedUpdate() {
        dir = target.transform.position - transform.position; //get direction
        GetComponent<Rigidbody2D>().AddForce(dir.normalized * gravity); //add force

        if (SetForceForCircularTrajectory) {
            if (!setVelocity) { //set velocity only once
                cross = Vector3.Cross(dir, Vector3.forward);
                GetComponent<Rigidbody2D>().velocity = cross.normalized * speed;
                setVelocity = true;

                // Centripetal force m·v²/r; for example, speed 2, mass 1 and distance 4 give
                // gravity 1.
                gravity = GetComponent<Rigidbody2D>().velocity.sqrMagnitude * GetComponent<Rigidbody2D>().mass / dir.magnitude;
            }
        }
    }
}
