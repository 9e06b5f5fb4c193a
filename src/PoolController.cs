/*
 * Keeps pools of disabled GameObjects keyed by name. SetObjectToPool deactivates an object, moves
 * it under this transform and appends it to its list. GetObjectFromPool takes the oldest entry and
 * restarts its particle systems. Awake publishes the most recently woken controller as Instance.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class PoolController : MonoBehaviour
{
	public static PoolController Instance;

	private Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();
	/// <summary>
	/// Scratch fields are reused by every call instead of locals, so these methods share state
	/// between calls.
	/// </summary>
	private List<GameObject> tmpObjects;
	private GameObject tmpObject;
	private ParticleSystem tmpPS;
	
	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Adding an object to an unknown name creates that pool. The same object can be added twice.
	/// </summary>
	public void SetObjectToPool(string poolName, GameObject objectToPool)
	{
		if (pooledObjects.TryGetValue(poolName,out tmpObjects))
		{
			tmpObjects.Add(objectToPool);
			objectToPool.SetActive(false);
			objectToPool.transform.parent = transform;
		}
		else
		{
			tmpObjects = new List<GameObject>();
			tmpObjects.Add(objectToPool);
			objectToPool.SetActive(false);
			objectToPool.transform.parent = transform;
			pooledObjects.Add(poolName, tmpObjects);
		}
	}

	public GameObject GetObjectFromPool(string poolName)
	{
		// Returns null for an unknown or empty pool. Items come out first in, first out, and stay
		// inactive as they were pooled.
		if (pooledObjects.TryGetValue(poolName, out tmpObjects) && tmpObjects.Count > 0)
		{

			tmpObject = tmpObjects[0];
			tmpObjects.Remove(tmpObject);
			RearmObject(ref tmpObject);
			return tmpObject;
		}
		else
		{
			return null;
		}

	}

	private void RearmObject(ref GameObject rearmingObject)
	{
		// Only the particle systems on the root object are cleared and restarted, not those on its
		// children.
		foreach (ParticleSystem ps in rearmingObject.GetComponents<ParticleSystem>())
		{
			ps.Clear();
			ps.Play();
		}
	}
}
