// Stand-in for Realistic Car Controller's camera scripts (RCCCarCamera, RCCCameraOrbit, RCCCarCameraConfig) and its AI waypoint container: they hold their fields, and RCCCarCamera follows playerCar from behind and above.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar, directionGravity;
	public float distance = 6f, height = 2f, rotationBoost, heightBoost;
	/// <summary>The game's TypeGravity, kept as set.</summary>
	public Enum typeGravity;

	void LateUpdate()
	{
		if (playerCar == null) return;
		transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
		transform.LookAt(playerCar);
	}
}

public class RCCCameraOrbit : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
}

public class RCCCarCameraConfig : MonoBehaviour
{
	public float distance = 6f, height = 2f;
	public Vector3 defaultAimPosition;
}

public class RCCAIWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();
}
