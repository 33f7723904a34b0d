using UnityEngine;

// ObjectPool for MonoBehavior objects

public class ObjectPoolMB : MonoBehaviour {

    /// <summary>
    /// Holds only a size value, 10 by default.
    /// </summary>
    public int PoolSize = 10;

}
