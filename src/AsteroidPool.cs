/*
 * Pools spawned objects by prefab. SpawnAsteroid reuses an inactive instance from that prefab's
 * free list or instantiates a new one, and records every live object against its prefab in
 * busyAsteroids. ReleaseAsteroid deactivates an object and returns it to the free list. The static
 * activeBlackHole flag is set when a blackHole-tagged object spawns and cleared when one is
 * released.
 */
using UnityEngine;
using System.Collections.Generic;

class AsteroidPool : MonoBehaviour
{
    private static bool activeblackhole = false;
    Dictionary<GameObject, List<GameObject>> availableAsteroids = new Dictionary<GameObject, List<GameObject>>();
    
    public Dictionary<GameObject, GameObject> busyAsteroids = new Dictionary<GameObject, GameObject>();
    
    static AsteroidPool _instance = null;
    
    public static AsteroidPool instance { get { return _instance; } }
    
    public static bool activeBlackHole
    {
        get { return activeblackhole; }
        set { activeblackhole = value; }
    }
    
    private void Awake()
    {
        _instance = this;
    }

    public GameObject SpawnAsteroid(GameObject prefab, Vector3 position, Quaternion rotation)
    {
    GameObject obj = null;
	 if (prefab.tag == "blackHole")
			activeBlackHole = true;

   	List<GameObject> availableAsteroid;
   	// A free list exists only for prefabs spawned before, so the first spawn of a prefab creates
   	// an empty list for later releases.
   	if (availableAsteroids.TryGetValue(prefab, out availableAsteroid))
   	{
   	    if (availableAsteroid.Count > 0)
   	    {
              // Reuse takes the first free object and repositions it before activating it.
              obj = availableAsteroid[0];
              availableAsteroid.RemoveAt(0);

              var objTransform = obj.transform;
              objTransform.localPosition = position;
              objTransform.localRotation = rotation;
              obj.SetActive(true);
              // Dictionary.Add throws if the object is already recorded as busy.
              busyAsteroids.Add(obj, prefab);
              return obj;
           }
           obj = Instantiate(prefab, position, rotation);
           busyAsteroids.Add(obj, prefab);
           return obj;
       }
       availableAsteroids.Add(prefab, new List<GameObject>());
        
       obj = Instantiate(prefab, position, rotation);
    
       busyAsteroids.Add(obj, prefab);
       return obj;
    }

    public void ReleaseAsteroid(GameObject obj)
    {
      if (obj.tag == "blackHole")
            activeBlackHole = false;

	 GameObject prefab;
	 // An object not recorded as busy, such as one already released, is skipped apart from the
	 // blackHole flag reset.
	 if (busyAsteroids.TryGetValue(obj, out prefab))
			ReleaseAsteroid(obj, prefab);
    }

    public void ReleaseAsteroid(GameObject obj, GameObject prefab)
    {
      if (obj.tag == "blackHole")
            activeBlackHole = false;
	
       // The indexer throws KeyNotFoundException if this prefab was never spawned through this
       // pool.
       availableAsteroids[prefab].Add(obj);
       busyAsteroids.Remove(obj);
       
       obj.SetActive(false);
    }
}
