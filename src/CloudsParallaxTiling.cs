/*
 * Tiles a cloud particle system sideways around an orthographic camera. A tile clones itself to
 * the right or left as the view nears that edge and destroys itself once the view has left its
 * span. Neighbour references stop a tile from cloning again on a side that is already filled.
 */
using UnityEngine;

public class CloudsParallaxTiling : MonoBehaviour {

	public Camera cam;
	public float cloudsWidth;
	public GameObject leftBuddy,rightBuddy;
	
	// Use this for initialization
	void Start () {
		ParticleSystem ps = GetComponent<ParticleSystem>();
		// The strip is as wide as particles travel in their lifetime.
		cloudsWidth = ps.startLifetime * ps.startSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		// Half the visible width: orthographic size is half the view height, multiplied here by
		// the aspect ratio.
		float cameraWidth = cam.orthographicSize * Screen.width / Screen.height;
		float roundX = transform.position.x;
		// The tile covers x from tileX up to its own position.
		float tileX = transform.position.x - cloudsWidth;
		
		if (cam.transform.position.x + cameraWidth > roundX && rightBuddy == null)
		{
			rightBuddy = Instantiate(gameObject,transform.position + new Vector3(cloudsWidth,0,0),transform.rotation);
			CloudsParallaxTiling buddyScript = rightBuddy.GetComponent<CloudsParallaxTiling>();
			buddyScript.cam = cam;
			buddyScript.leftBuddy = gameObject;
			rightBuddy.transform.parent = transform.parent;
		}
		else if (cam.transform.position.x - cameraWidth < tileX && leftBuddy == null)
		{
			leftBuddy = Instantiate(gameObject,transform.position + new Vector3(-cloudsWidth,0,0),transform.rotation);
			CloudsParallaxTiling buddyScript = leftBuddy.GetComponent<CloudsParallaxTiling>();
			buddyScript.cam = cam;
			buddyScript.rightBuddy = gameObject;
			leftBuddy.transform.parent = transform.parent;
		}
		
		if (cam.transform.position.x - cameraWidth > roundX || cam.transform.position.x + cameraWidth < tileX)
			Destroy(gameObject);
	} 
}
