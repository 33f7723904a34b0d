using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reuses inactive instances kept on a stack. GetObject never instantiates and returns null when
/// the stack is empty.
/// </summary>
public class ObjectPool : MonoBehaviour {

    public int maxPoolSize;
    public Stack<GameObject> objectStack;

	//prepare objects during starting
	[Header("Prepare in advance")]
    public int PrepareElements;
	public GameObject prefab;

	[Header("Debug info")]
	//debug info
	public int MaxPoolElements;
	public int CurrentPoolElements;
	public int MinPoolElements;
	public int ProvidedElements;
	public int CouldNotProvideElements;
	public int DestroyedElements;

	// Use this for initialization
	void Start () {
        objectStack = new Stack<GameObject>();
        
        //prepare some elements in advance, so they don't have to be instantiated during gameplay (often generated, for example bubbles)
		if (PrepareElements > 0 && prefab != null) {
			for (int i = 0; i < PrepareElements; ++i) {
				GameObject newGameObj = Instantiate(prefab);
				newGameObj.transform.parent = GameController.instance.loadedLevel.transform;

				//need to assign ObjectPool to give a possibility return element to stack by it self
				SelfDestructScript _destruct = newGameObj.GetComponent<SelfDestructScript>();
				if (_destruct != null) {
					_destruct.objectPool = this;
				}
                
                //need to initialize agar mesh stuff (after this function - first update loop iteration will be called)
                DelaunayDemo[] _delaunay = newGameObj.GetComponentsInChildren<DelaunayDemo>();
                foreach (DelaunayDemo item in _delaunay) {
                    // The mesh is built now and the flag set, so it is not built again when the
                    // object first runs.
                    if (item.gameObject.activeInHierarchy && !item.NotProccessMeshCreationOnStart) {
                        item.ProcessMeshCreation();
                        item.NotProccessMeshCreationOnStart = true;
                    }
                }

                // Pushing deactivates the object. Prepared objects beyond maxPoolSize are
                // destroyed here.
                PushObject(newGameObj);
			}
		}

		//debug info
		MinPoolElements = CurrentPoolElements;
	}
    
    public GameObject GetObject() {
        if (objectStack.Count != 0) {
            GameObject tmpGameObj = objectStack.Pop();
			tmpGameObj.SetActive(true);
            return tmpGameObj;
        }
        else {
            return null;
        }
    }

    public void PushObject(GameObject gameObj) {
        // When the pool is full the object is destroyed instead, so a maxPoolSize of 0 destroys
        // everything pushed.
        if (objectStack.Count < maxPoolSize) {
			objectStack.Push(gameObj);
			gameObj.SetActive(false);
        }
        else {
            //just destroy
            Destroy(gameObj);
        }
    }

}
