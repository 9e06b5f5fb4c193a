/*
 * Spawns a short-lived fire effect at a random point of this object's hierarchy and hooks the
 * player's car up to it. A coroutine polls every frame until the main camera's RCCCarCamera has a
 * player car, then adds a HitScreenEffect to that car if it lacks one. FireScreenEffect parents a
 * fire copy to a random child, or to this object itself, and destroys it after three seconds.
 */
using System.Collections;
using UnityEngine;

public class HitScreenCamera : MonoBehaviour
{
	private Transform[] firePositions;

	public GameObject fire;

	private GameObject spec;

	private void Start()
	{
		StartCoroutine(AddComponentToPlayer());
		firePositions = gameObject.GetComponentsInChildren<Transform>();
	}

	public void FireScreenEffect()
	{
		Transform transform = firePositions[Random.Range(0, firePositions.Length)].transform;
		spec = Object.Instantiate(fire);
		spec.transform.parent = transform;
		spec.transform.localPosition = Vector3.zero;
		Object.Destroy(spec, 3f);
	}

	private IEnumerator AddComponentToPlayer()
	{
		GameObject pCar = null;
		do
		{
			// Errors while the camera or car is not ready are swallowed, and the lookup is retried
			// next frame.
			try
			{
				pCar = Camera.main.GetComponent<RCCCarCamera>().playerCar.gameObject;
			}
			catch (System.Exception)
			{
			}
			yield return null;
		}
		while (pCar == null);
		if (!pCar.GetComponent<HitScreenEffect>())
		{
			pCar.AddComponent<HitScreenEffect>();
		}
	}
}
