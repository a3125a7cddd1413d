/*
 * Pool of copies of one prefab. Six inactive copies are made in Start. GetPooledObject hands out
 * the first inactive copy, or instantiates and keeps a new one when all are in use, so the list
 * grows with demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolStar : MonoBehaviour {

	public int pooledAmount = 6;
	[SerializeField]private GameObject pooledObject;
	private List<GameObject> pooledObjects;

	void Start()
	{
		pooledObjects = new List<GameObject> ();
		for (int i = 0; i < pooledAmount; i++) {
			GameObject obj = Instantiate (pooledObject);
			obj.SetActive (false);
			pooledObjects.Add (obj);
		}
	}

	public GameObject GetPooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++) {
			// activeInHierarchy also treats a copy under an inactive parent as free.
			if (!pooledObjects[i].activeInHierarchy) {
				return pooledObjects[i];
			}
		}
		// This extra copy is returned in the prefab's own active state, not deactivated like those
		// made in Start.
		GameObject obj = Instantiate (pooledObject);
		pooledObjects.Add(obj);
		return obj;
	}

	IEnumerator CheckToReturnToAmount()
	{
		while (pooledObjects.Count > pooledAmount) {
			for (int i = 0; i < pooledObjects.Count; i++) {
				if (pooledObjects [i].activeInHierarchy == false) {
					Destroy (pooledObjects [i]);
					break;
				}
				yield return null;
			}
		}
		yield return null;
	}
}
