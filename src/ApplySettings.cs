/*
 * Copies values from a panel of UI controls onto the car reached through Car.LocalPlayer, all in
 * one click handler. Each control field is optional, and an unassigned one leaves its setting as
 * it was. A slider holds a 0–1 position, which is mapped into the range and decimal count stored
 * in a SliderHandler on the same object. Text inputs are parsed as numbers, a popup picks the
 * drive type, and a toggle sets a flag. The friction inputs are written to all four wheel
 * colliders of the car controller.
 */
using UnityEngine;
using System;

public class ApplySettings : MonoBehaviour {

	/// <summary>
	/// Each control field is a GameObject that carries the NGUI widget read below. Slider objects
	/// also need a SliderHandler; without one, GetComponent returns null and reading its fields
	/// throws.
	/// </summary>
	public	GameObject	mass;
	public	GameObject	wheelTypeChoise;
	public	GameObject	CentreOfMassX;
	public	GameObject	CentreOfMassY;
	public	GameObject	CentreOfMassZ;
	public	GameObject	maxSpeed;
	public	GameObject	engineTorque;
	public	GameObject	brake;
	public	GameObject	totalGears;
	public	GameObject	gearShiftRate;
	public	GameObject	steerAngle;
	public	GameObject	antiRoll;
	public	GameObject	forwardExtremumValue;
	public	GameObject	forwardAsymptoteValue;
	public	GameObject	sidewaysExtremumValue;
	public	GameObject	sidewaysAsymptoteValue;
	public	GameObject	demoGUI;

	/// <summary>
	/// Scratch values shared by every slider block. Each block overwrites all four before using
	/// them, so nothing carries over from one block to the next.
	/// </summary>
	private float value;
	private float maxValue;
	private float minValue;
	private int round;

	/// <summary>
	/// Applies the settings in a fixed order, from mass down to demoGUI. If one step throws, for
	/// example double.Parse on a non-numeric entry, the steps after it are not applied for this
	/// click.
	/// </summary>
	void OnClick () {
		if (mass) {
			value = mass.GetComponent<UISlider>().value;
			maxValue = mass.GetComponent<SliderHandler>().maxValue;
			minValue = mass.GetComponent<SliderHandler>().minValue;
			round = mass.GetComponent<SliderHandler>().round;
			// Maps the slider fraction into [minValue, maxValue] and rounds to round decimals. For
			// example, value 0.25, min 1000, max 3000 and round 0 give 0.25 × 2000 + 1000 = 1500.
			// The later slider blocks use the same formula.
			Car.LocalPlayer.GetComponent<Rigidbody>().mass = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (wheelTypeChoise) {
			// Only the exact text FWD selects front-wheel drive. Any other choice, including an
			// empty value, falls back to RWD.
			if (wheelTypeChoise.GetComponent<UIPopupList>().value == "FWD")
				Car.LocalPlayer.GetComponent<RCCCarControllerV2>()._wheelTypeChoise = RCCCarControllerV2.WheelType.FWD;
			else
				Car.LocalPlayer.GetComponent<RCCCarControllerV2>()._wheelTypeChoise = RCCCarControllerV2.WheelType.RWD;
		}
		
		if (CentreOfMassX && CentreOfMassY && CentreOfMassZ) {
			// The three inputs give the centre of mass in the COM transform's local space, and all
			// three must be assigned. double.Parse uses the current culture's number format, so
			// whether 0.5 or 0,5 is accepted depends on the locale.
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().COM.localPosition = new Vector3((float) double.Parse(CentreOfMassX.GetComponent<UIInput>().value), (float) double.Parse(CentreOfMassY.GetComponent<UIInput>().value), (float) double.Parse(CentreOfMassZ.GetComponent<UIInput>().value));
		}
		
		if (maxSpeed) {
			value = maxSpeed.GetComponent<UISlider>().value;
			maxValue = maxSpeed.GetComponent<SliderHandler>().maxValue;
			minValue = maxSpeed.GetComponent<SliderHandler>().minValue;
			round = maxSpeed.GetComponent<SliderHandler>().round;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().maxspeed = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (engineTorque) {
			value = engineTorque.GetComponent<UISlider>().value;
			maxValue = engineTorque.GetComponent<SliderHandler>().maxValue;
			minValue = engineTorque.GetComponent<SliderHandler>().minValue;
			round = engineTorque.GetComponent<SliderHandler>().round;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().engineTorque = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (brake) {
			value = brake.GetComponent<UISlider>().value;
			maxValue = brake.GetComponent<SliderHandler>().maxValue;
			minValue = brake.GetComponent<SliderHandler>().minValue;
			round = brake.GetComponent<SliderHandler>().round;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().brake = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (totalGears) {
			value = totalGears.GetComponent<UISlider>().value;
			maxValue = totalGears.GetComponent<SliderHandler>().maxValue;
			minValue = totalGears.GetComponent<SliderHandler>().minValue;
			round = totalGears.GetComponent<SliderHandler>().round;
			// The value is rounded first and then cast to int. With round 0 and value 0.5, min 3,
			// max 6, the mapped 4.5 becomes 4, because Math.Round rounds midpoints to even by
			// default.
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().totalGears = (int)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (gearShiftRate) {
			value = gearShiftRate.GetComponent<UISlider>().value;
			maxValue = gearShiftRate.GetComponent<SliderHandler>().maxValue;
			minValue = gearShiftRate.GetComponent<SliderHandler>().minValue;
			round = gearShiftRate.GetComponent<SliderHandler>().round;
		}
		
		if (steerAngle) {
			value = steerAngle.GetComponent<UISlider>().value;
			maxValue = steerAngle.GetComponent<SliderHandler>().maxValue;
			minValue = steerAngle.GetComponent<SliderHandler>().minValue;
			round = steerAngle.GetComponent<SliderHandler>().round;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().steerAngle = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (antiRoll) {
			value = antiRoll.GetComponent<UISlider>().value;
			maxValue = antiRoll.GetComponent<SliderHandler>().maxValue;
			minValue = antiRoll.GetComponent<SliderHandler>().minValue;
			round = antiRoll.GetComponent<SliderHandler>().round;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().antiRoll = (float)Math.Round(value * (maxValue - minValue) + minValue, round);
		}
		
		if (forwardExtremumValue) {
			// This block-local value hides the field of the same name, so the slider scratch field
			// is not changed here.
			float value = (float) double.Parse(forwardExtremumValue.GetComponent<UIInput>().value);
			
			// WheelFrictionCurve is a struct, so the property returns a copy. The copy must be
			// edited and assigned back to the collider for the change to take effect, and this
			// read–modify–write is repeated for each of the four wheels.
			WheelFrictionCurve forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.forwardFriction;
			forwardFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.forwardFriction;
			forwardFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.forwardFriction;
			forwardFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.forwardFriction;
			forwardFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.forwardFriction = forwardFriction;
		}
		
		if (forwardAsymptoteValue) {
			// Same four-wheel copy-and-write, changing only asymptoteValue. The extremum set just
			// above is kept because each wheel's current curve is read again.
			float value = (float) double.Parse(forwardAsymptoteValue.GetComponent<UIInput>().value);
			
			WheelFrictionCurve forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.forwardFriction;
			forwardFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.forwardFriction;
			forwardFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.forwardFriction;
			forwardFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.forwardFriction = forwardFriction;
			
			forwardFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.forwardFriction;
			forwardFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.forwardFriction = forwardFriction;
		}
		
		if (sidewaysExtremumValue) {
			// Sideways curves get the same treatment, independent of the forward curves.
			float value = (float) double.Parse(sidewaysExtremumValue.GetComponent<UIInput>().value);
			
			WheelFrictionCurve sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.sidewaysFriction;
			sidewaysFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.sidewaysFriction;
			sidewaysFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.sidewaysFriction;
			sidewaysFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.sidewaysFriction;
			sidewaysFriction.extremumValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.sidewaysFriction = sidewaysFriction;
		}
		
		if (sidewaysAsymptoteValue) {
			// Only the sideways asymptote changes here; the sideways extremum written above
			// survives for the same reason.
			float value = (float) double.Parse(sidewaysAsymptoteValue.GetComponent<UIInput>().value);
			
			WheelFrictionCurve sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.sidewaysFriction;
			sidewaysFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.sidewaysFriction;
			sidewaysFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().FrontRightWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.sidewaysFriction;
			sidewaysFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearLeftWheelCollider.sidewaysFriction = sidewaysFriction;
			
			sidewaysFriction = Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.sidewaysFriction;
			sidewaysFriction.asymptoteValue = value;
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().RearRightWheelCollider.sidewaysFriction = sidewaysFriction;
		}
		
		if (demoGUI) {
			// The checkbox state is copied straight onto the controller's demoGUI flag.
			Car.LocalPlayer.GetComponent<RCCCarControllerV2>().demoGUI = demoGUI.GetComponent<UIToggle>().value;
		}
	}
}
