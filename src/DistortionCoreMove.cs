/*
 * Moves the object along its own forward axis at speed plus fasterCarSpeed units per second, 15 by
 * default.
 */
using UnityEngine;

public class DistortionCoreMove : MonoBehaviour
{
	public float speed = 10f;

	public int fasterCarSpeed = 5;

	private void Update()
	{
		transform.position += transform.forward * ((speed + (float)fasterCarSpeed) * Time.deltaTime);
	}
}
