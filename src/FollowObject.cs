/*
 * Each frame keeps this object 0.7 units below the followed object or, if flagged, destroys itself
 * once that object is gone.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour 
{
	public GameObject objectToFollow;

    public bool DestroyIfFollowObjectNull = false;

	void Update () 
	{
        if (objectToFollow != null)
        {
            transform.position = objectToFollow.transform.position + new Vector3(0.0f, -0.7F);
        }
        else if (DestroyIfFollowObjectNull)
        {
            Destroy(this.gameObject);
        }
	}
}
