using UnityEngine;

public class CarMouseInput : CarBase
{
	void Start()
	{
	}

	void Update()
	{
		UpdateIsShooting();
	}

	/// <summary>
	/// Fire3 and Fire2 are read every frame. While Fire3 is up, OnChangeState is sent to the local
	/// player's CarShooting each frame, once the local player's car is there.
	/// </summary>
	private void UpdateIsShooting()
	{
        Debug.Log ("Input.GetButton(Fire3) " + Input.GetButton ("Fire3"));
		CarShooting.IsShooting2 = Input.GetButton ("Fire3");
        if(!Input.GetButton ("Fire3") && global::Car.LocalPlayer != null){
            global::Car.LocalPlayer.gameObject.GetComponent<CarShooting>().OnChangeState(Input.GetButton ("Fire3"), 0, 0 , 0, true);

        }
        CarShootingSpecWeapon.IsShooting = Input.GetButton ("Fire2");
	}
}
