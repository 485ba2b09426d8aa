/*
 * Keeps a list of inactive copies of pooledObject created in Start. Spawn takes the first one, or
 * makes a fresh copy if allowGrowth is set, and returns null otherwise; Pool puts an object back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

    public static ObjectPool instance;

	public GameObject pooledObject;

	private List <GameObject> pooledObjects;

	public int pooledAmount = 20;
	public bool allowGrowth = true;

	void Awake () {

		instance = this;

	}
	// Use this for initialization
	void Start () {

		pooledObjects = new List<GameObject> ();

		for (int i = 0; i < pooledAmount; i++) {
			GameObject obj = Instantiate (pooledObject);
			obj.SetActive (false);
			pooledObjects.Add (obj);
		}
	}

	public GameObject Spawn()
	{
		// Spawn does not activate the object; the caller must call SetActive.
		if (pooledObjects.Count > 0) {
			GameObject pooled = pooledObjects [0];
			pooledObjects.RemoveAt (0);
			return pooled;
		} else {
			if (allowGrowth) {
				GameObject obj = Instantiate (pooledObject);
				return obj;
			}
		}

		return null;

	}

	public void Pool(GameObject obj)
	{
		// Adds the object as is, without deactivating it or checking whether it is already listed.
		pooledObjects.Add (obj);
	}
}
