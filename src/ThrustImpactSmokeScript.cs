/*
 * Turns each engine's ground smoke on while a trigger touches a collider tagged "platform" during
 * that engine's firing, and turns it off once contact lapses. The trigger callbacks raise a
 * per-side counter and stamp the contact time. FixedUpdate lowers each counter by one per physics
 * step. It stops that side's smoke only when its counter is zero and at least 0.1 s have passed
 * since that side's last contact.
 */
using UnityEngine;

public class ThrustImpactSmokeScript : MonoBehaviour
{

    public RocketScript rocket;

    public ParticleSystem leftSmokePS;

    public ParticleSystem rightSmokePS;

    /// <summary>
    /// Counts contacts that FixedUpdate has not yet consumed. An Enter and a Stay in the same step
    /// push it to 2, so it takes two physics steps to drain.
    /// </summary>
    int framesStayLeft;

    float lastContactTimeLeft;

    int framesStayRight;

    float lastContactTimeRight;

    void FixedUpdate() {
                    if (framesStayLeft > 0) {
                        framesStayLeft--;
                    } else if (Time.time - lastContactTimeLeft >= 0.1f) {                        
                            leftSmokePS.Stop();                        
                    }                                        

                    if (framesStayRight > 0) {
                        framesStayRight--;
                    } else if (Time.time - lastContactTimeRight >= 0.1f) {
                        rightSmokePS.Stop();                        
                    }
    }

    void OnTriggerStay2D(Collider2D other) {
        PlaySmoke(other.tag);
    }

    void OnTriggerEnter2D(Collider2D other) {
        PlaySmoke(other.tag);
    }

    void PlaySmoke(string otherTag) {
        if (otherTag == "platform") {
            if (rocket.isLeftEngineFiring || rocket.isRightEngineFiring) { //test if falling rocket cannot achieve smoke
                if (rocket.isLeftEngineFiring) {
                    framesStayLeft++;
                    lastContactTimeLeft = Time.time;
                    // Play is only called from the stopped state, so continuous contact leaves a
                    // running system alone.
                    if (leftSmokePS.isStopped)
                        leftSmokePS.Play();
                }

                if (rocket.isRightEngineFiring) {
                    framesStayRight++;
                    lastContactTimeRight = Time.time;
                    if (rightSmokePS.isStopped && rocket.isRightEngineFiring) {//test if falling rocket cannot achieve smoke
                        rightSmokePS.Play();
                    }
                }
            }
        }
    }    

}
