using UnityEngine;

/// <summary>
/// The Arsonist's flame: on the owner's client every other car it touches starts burning
/// (Car.OnArsonistUltDot, DOTDamage a second for DOTDuration seconds); the flame goes out after
/// DOTDuration seconds.
/// </summary>
public class ArsonistFlamethrower : MonoBehaviour
{
	public float DOTDamage;
	public float DOTDuration;
	public Car ownerCar;

	private float timer;

	void OnEnable()
	{
		timer = 0f;
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= DOTDuration)
			gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		Car car = other.GetComponent<Car>();
		if (car != null && ownerCar != null && car != ownerCar && ownerCar.PhotonView.isMine)
			car.PhotonView.RPC("OnArsonistUltDot", PhotonTargets.All, DOTDamage, DOTDuration, ownerCar.PhotonView.viewID);
	}
}
