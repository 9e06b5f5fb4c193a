/*
 * Keeps the main camera's motion blur matched to a saved on/off setting: Start applies the stored
 * value and each click flips, saves and applies it.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurOnOff : MonoBehaviour {

	private GameObject mc; 
	private UIToggle toggle;
	private bool blurOn;
	
	void Start () {
		mc = GameObject.FindGameObjectWithTag("MainCamera");
		UIToggle toggle = gameObject.GetComponent<UIToggle>();
		
		blurOn = PlayerPrefsX.GetBool ("CameraBlurOn", false);
		
		// Without a motion blur component, the saved value is neither shown nor applied.
		if (mc.GetComponent<CameraMotionBlur>())	
		{
			toggle.value = blurOn;
			mc.GetComponent<CameraMotionBlur>().enabled = blurOn; 
		}
	}
	
	void OnClick () {
		blurOn = !blurOn;
		PlayerPrefsX.SetBool("CameraBlurOn", blurOn);
		if (mc.GetComponent<CameraMotionBlur>())
		{
			mc.GetComponent<CameraMotionBlur>().enabled = blurOn; 
		}
			
	}
}
