/*
 * Links a 0..1 slider to the camera's extra follow distance in the range -1..4, saved per car
 * model.
 */
using UnityEngine;

public class ChangeCameraDistance : MonoBehaviour
{
	public UISlider uiSlider;

	private CameraBalancerScript cameraBalancer;

	private SmoothFollowMy cameraSmooth;

	private float distanceAddMin = -1f;

	private float distanceAddMax = 4f;

	private void OnEnable()
	{
		if (Car.LocalPlayer != null)
		{
			float @float = PlayerPrefs.GetFloat("CarCam_" + Car.LocalPlayer.name.Replace("(Clone)", string.Empty) + "distanceAdd", 4f);
			// A stored 1.5 gives (1.5 + 1) / 5 = 0.5; the default of 4 puts the slider at 1.
			uiSlider.value = (@float - distanceAddMin) / (distanceAddMax - distanceAddMin);
		}
	}

	public void OnValueChange()
	{
		cameraBalancer = GameObject.Find("CameraBalancer").GetComponent<CameraBalancerScript>();
		// Outside normal gravity the slider does not move the camera, but the balancer's current
		// distance is still saved.
		if (cameraBalancer.typeGravity == TypeGravity.Normal)
		{
			cameraBalancer.distanceAdd = Mathf.Clamp(uiSlider.value * (distanceAddMax - distanceAddMin) + distanceAddMin, distanceAddMin, distanceAddMax);
		}
		string str = "CarCam_" + Car.LocalPlayer.name.Replace("(Clone)", string.Empty);
		PlayerPrefs.SetFloat(str + "distanceAdd", cameraBalancer.distanceAdd);
	}
}
