/*
 * Makes an oil puddle that grows from its spawn scale up to finalScale, makes cars slide once a
 * short arming delay has passed, and catches fire when something tagged Fire enters. It removes
 * itself after 15 seconds.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class OilPuddle : BurningDOT
{
	public float finalScale = 1f;
	public float onOilDuration = 5;
	public float activeDelay = 0.5f;
	/// <summary>
	/// Seconds since spawn, compared with activeDelay.
	/// </summary>
	public float activeTimer;

	void Start()
	{
		Destroy(gameObject,15f);
	}

	void Update()
	{
		MakeDamage();
		// Width and depth grow by half a unit per second, so growing from 0 to 1 takes about two
		// seconds and may overshoot by one frame's step.
		if (transform.localScale.x < finalScale)
			transform.localScale += new Vector3(Time.deltaTime / 2, 0, Time.deltaTime / 2);

		activeTimer += Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		AddCar(other);
		if (other.tag == "Fire")
		{
			transform.Find("BurningGround").gameObject.SetActive(true);
		}

		// Cars that enter within the first activeDelay seconds do not slide.
		if (other.tag == "Car" && activeTimer >= activeDelay)
		{
			var car = other.gameObject.GetComponent<Car>();
			car.oilFrictionSet(onOilDuration);
		}
	}

	void OnTriggerExit(Collider other)
	{
		RemoveCar(other);
	}
}
