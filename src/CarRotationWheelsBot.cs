/*
 * Reads the front-left wheel collider radius once at start; Update does nothing.
 */
using UnityEngine;

public class CarRotationWheelsBot : MonoBehaviour
{
	private float radius;

	void Start ()
	{
		radius = GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.radius;
	}

	void Update ()
	{

	}




} 
