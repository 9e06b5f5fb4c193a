using UnityEngine;

/// <summary>
/// The car's motion over the network: the owner writes its position, rotation and velocity, and
/// the other clients' copies take them as they arrive.
/// </summary>
public class CarMovement : CarBase
{
	public void SerializeState(PhotonStream stream, PhotonMessageInfo info)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(body.velocity);
		}
		else
		{
			transform.position = (Vector3)stream.ReceiveNext();
			transform.rotation = (Quaternion)stream.ReceiveNext();
			body.velocity = (Vector3)stream.ReceiveNext();
		}
	}
}
