/*
 * While this button is held, the handbrake input on the local player's RCCCarControllerV2 is 1,
 * but only when the controller's mobileController2 flag is on; otherwise it is 0. The controller
 * is looked up each frame until Car.LocalPlayer exists.
 */
using UnityEngine;

public class CarBreakButton : MonoBehaviour {

	RCCCarControllerV2 control;
	bool brakePressed;

	void Start () {
	}

	void OnPress(bool pressed)
	{
		brakePressed=	pressed;
	}

	void Update ()
	{
		if(control != null)
		{		
							if (control.mobileController2) {
					if (brakePressed) {
						control.handbrakeInput = 1;
					} else {
						control.handbrakeInput = 0;
					}

			}
		}
		else
		{
			if(Car.LocalPlayer != null)
			{
				control = Car.LocalPlayer.gameObject.GetComponent<RCCCarControllerV2>();				
			}
		}
	}
}
