using UnityEngine;

/// <summary>
/// The car's driving input: on respawn it lets go of gas, brake and steering and stops the body,
/// so the car does not roll off its spawn point.
/// </summary>
public class CarInput : MonoBehaviour
{
	public void OnRespawn()
	{
		RCCCarControllerV2 controller = GetComponent<RCCCarControllerV2>();
		controller.gasInput = 0f;
		controller.brakeInput = 0f;
		controller.steerInput = 0f;
		controller.handbrakeInput = 0f;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
}
