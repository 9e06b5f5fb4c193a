/*
 * Fills a tuning panel from the local player's car when clicked, through NGUI's OnClick message.
 * Each widget field is optional and is skipped when unassigned. Slider widgets get the mass from
 * the car's Rigidbody and settings from its RCCCarControllerV2, each mapped into 0..1 with the min
 * and max of that widget's SliderHandler. The centre of mass and the front-left wheel friction go
 * into text inputs, the wheel type into a popup and the demo GUI flag into a toggle.
 */
using UnityEngine;

public class InitSettings : MonoBehaviour
{
	public GameObject mass;

	public GameObject wheelTypeChoise;

	public GameObject CentreOfMassX;

	public GameObject CentreOfMassY;

	public GameObject CentreOfMassZ;

	public GameObject maxSpeed;

	public GameObject engineTorque;

	public GameObject brake;

	public GameObject totalGears;

	public GameObject gearShiftRate;

	public GameObject steerAngle;

	public GameObject antiRoll;

	public GameObject forwardExtremumValue;

	public GameObject forwardAsymptoteValue;

	public GameObject sidewaysExtremumValue;

	public GameObject sidewaysAsymptoteValue;

	public GameObject demoGUI;

	/// <summary>
	/// Scratch values shared by the slider blocks; each block overwrites all three before use, so
	/// nothing carries over between widgets.
	/// </summary>
	private float value;

	private float maxValue;

	private float minValue;

	private void OnClick()
	{
		// Unity's object truth test also treats a destroyed widget as unassigned.
		if (mass)
		{
			// Mass is read from the Rigidbody, unlike the other sliders, which read the
			// controller.
			value = Car.LocalPlayer.GetComponent<Rigidbody>().mass;
			maxValue = mass.GetComponent<SliderHandler>().maxValue;
			minValue = mass.GetComponent<SliderHandler>().minValue;
			// This is the inverse of SliderHandler.OnValueChange. A mass of 1500 with a 500..2500
			// range gives (1500 - 500) / 2000 = 0.5, which the handler maps back to 1500. A value
			// outside the range gives a slider value below 0 or above 1.
			mass.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (wheelTypeChoise)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			// The popup receives the enum member's name as text.
			wheelTypeChoise.GetComponent<UIPopupList>().value = component._wheelTypeChoise.ToString();
		}

		if (CentreOfMassX)
		{
			UIInput uII = CentreOfMassX.GetComponent<UIInput>();
			// Local position is relative to the COM transform's parent, and each axis is shown as
			// the float's default string.
			uII.value = (Car.LocalPlayer.GetComponent<RCCCarControllerV2>().COM.localPosition.x).ToString();
		}

		if (CentreOfMassY)
		{
			UIInput uII = CentreOfMassY.GetComponent<UIInput>();
			uII.value = (Car.LocalPlayer.GetComponent<RCCCarControllerV2>().COM.localPosition.y).ToString();
		}

		if (CentreOfMassZ)
		{
			UIInput uII = CentreOfMassZ.GetComponent<UIInput>();
			uII.value = (Car.LocalPlayer.GetComponent<RCCCarControllerV2>().COM.localPosition.z).ToString();
		}

		if (maxSpeed)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.maxspeed;
			maxValue = maxSpeed.GetComponent<SliderHandler>().maxValue;
			minValue = maxSpeed.GetComponent<SliderHandler>().minValue;
			maxSpeed.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (engineTorque)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.engineTorque;
			maxValue = engineTorque.GetComponent<SliderHandler>().maxValue;
			minValue = engineTorque.GetComponent<SliderHandler>().minValue;
			engineTorque.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (brake)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.brake;
			maxValue = brake.GetComponent<SliderHandler>().maxValue;
			minValue = brake.GetComponent<SliderHandler>().minValue;
			brake.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (totalGears)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			// The integer gear count is widened to float so it can share the same mapping.
			value = component.totalGears;
			maxValue = totalGears.GetComponent<SliderHandler>().maxValue;
			minValue = totalGears.GetComponent<SliderHandler>().minValue;
			totalGears.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (gearShiftRate)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.gearShiftRate;
			maxValue = gearShiftRate.GetComponent<SliderHandler>().maxValue;
			minValue = gearShiftRate.GetComponent<SliderHandler>().minValue;
			gearShiftRate.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (steerAngle)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.steerAngle;
			maxValue = steerAngle.GetComponent<SliderHandler>().maxValue;
			minValue = steerAngle.GetComponent<SliderHandler>().minValue;
			steerAngle.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (antiRoll)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			value = component.antiRoll;
			maxValue = antiRoll.GetComponent<SliderHandler>().maxValue;
			minValue = antiRoll.GetComponent<SliderHandler>().minValue;
			antiRoll.GetComponent<UISlider>().value = (value - minValue) / (maxValue - minValue);
		}

		if (forwardExtremumValue)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			UIInput uII2 = forwardExtremumValue.GetComponent<UIInput>();
			// Only the front-left wheel collider is read for all four friction inputs.
			uII2.value = component.FrontLeftWheelCollider.forwardFriction.extremumValue.ToString();
		}

		if (forwardAsymptoteValue)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			UIInput uII3 = forwardAsymptoteValue.GetComponent<UIInput>();
			uII3.value = component.FrontLeftWheelCollider.forwardFriction.asymptoteValue.ToString();
		}

		if (sidewaysExtremumValue)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			UIInput uII4 = sidewaysExtremumValue.GetComponent<UIInput>();
			uII4.value = component.FrontLeftWheelCollider.sidewaysFriction.extremumValue.ToString();
		}

		if (sidewaysAsymptoteValue)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			UIInput uII5 = sidewaysAsymptoteValue.GetComponent<UIInput>();
			uII5.value = component.FrontLeftWheelCollider.sidewaysFriction.asymptoteValue.ToString();
		}

		if (demoGUI)
		{
			RCCCarControllerV2 component = Car.LocalPlayer.GetComponent<RCCCarControllerV2>();
			UIToggle uIT = demoGUI.GetComponent<UIToggle>();
			// The toggle mirrors the controller's demoGUI flag directly, with no range mapping.
			uIT.value = component.demoGUI;
		}
	}
}
