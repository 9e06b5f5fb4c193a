using UnityEngine;

/// <summary>
/// Keeps the other clients' copies of a networked object where its owner has it: the owner writes
/// position and rotation, the others take them while this is enabled.
/// </summary>
public class NetworkVehicle : MonoBehaviour
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}
		else
		{
			Vector3 position = (Vector3)stream.ReceiveNext();
			Quaternion rotation = (Quaternion)stream.ReceiveNext();
			if (enabled)
			{
				transform.position = position;
				transform.rotation = rotation;
			}
		}
	}
}
