using UnityEngine;

public class OfflineMode : MonoBehaviour 
{
	void Awake()
	{
		// This runs in Awake so the scene plays without a server. It needs an object tagged "Car"
		// with a Car component.
		PhotonNetwork.offlineMode = true;
		GetComponent<CameraCarFollow>().SetTarget(GameObject.FindWithTag("Car").GetComponent<Car>());
	}
}
