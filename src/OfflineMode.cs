using UnityEngine;

public class OfflineMode : MonoBehaviour 
{
	void Awake()
	{
		// This runs in Awake so the scene plays without a server. It needs an object named "Car"
		// with a Car component.
		PhotonNetwork.offlineMode = true;
		GetComponent<CameraCarFollow>().SetTarget(GameObject.Find("Car").GetComponent<Car>());
	}
}
