/*
 * Deploys the rocket's legs while this object's 2D trigger overlaps anything tagged "platform",
 * and retracts them when such an object leaves.
 */
using UnityEngine;

public class AutomaticLegsDeployScript : MonoBehaviour
{
    public RocketScript rocketScript;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "platform")
        {
            rocketScript.setLegsDeployed(true);
        }
    }
    /// <summary>
    /// Setting the flag again on every physics step puts the legs back out if anything retracted
    /// them during the overlap, including the exit of a second platform.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "platform")
        {
            rocketScript.setLegsDeployed(true);
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "platform")
        {
            rocketScript.setLegsDeployed(false);
        }
    }
}
