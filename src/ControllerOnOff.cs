/*
 * Sets up a networked car when it spawns, split by whether the local client owns its PhotonView.
 * Other players' cars show the owner's name and hide the sight. The owned car becomes the radar
 * centre, gets mobile controls and hides its own name and health bar. Every car then logs a join
 * message, activates its weapon if it has one, applies the saved blur and fog options and sets its
 * shadow. Update re-runs the shadow check whenever the global option mode changes.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ControllerOnOff : MonoBehaviour
{
	private PhotonView pv;

	private GameObject[] enemies;

	private GameObject enemy;

	private Car car;

	private HUDText logText;

	private TypeGravity typeGravity;

	private CsGlobals.GMode gmode;

	private void Start()
	{
		pv = GetComponent<PhotonView>();
		logText = GameObject.Find("LogTextContainer/LogText").GetComponent<HUDText>();
		if (!pv.isMine)
		{
			transform.Find("NamePlayer").GetComponent<TextMesh>().text = pv.owner.name;
			transform.Find("NamePlayer/Sight").gameObject.SetActive(false);
		}
		else
		{
			((Radar)FindObjectOfType(typeof(Radar))).centerObject = transform;
			transform.Find("NamePlayer").GetComponent<TextMesh>().text = string.Empty;
			Debug.Log("RCCCarControllerV2>().mobileController2 = true");
			base.gameObject.GetComponent<RCCCarControllerV2>().mobileController2 = true;
			transform.Find("NamePlayer/CanvasSliderHP/HealthBar/HealthBG").gameObject.SetActive(false);
			transform.Find("NamePlayer/CanvasSliderHP/HealthBar/HealthBG/HealthFG").gameObject.SetActive(false);
		}
		logText.Add(Localization.Get("player") + " " + pv.owner.name + " " + Localization.Get("joined"), Color.green, 0f);
		car = GetComponent<Car>();
		if (car.objBaseWeapon != null)
		{
			car.objBaseWeapon.SetActive(true);
		}
		GameObject gameObject = GameObject.FindGameObjectWithTag("MainCamera");
		bool @bool = PlayerPrefsX.GetBool("CameraBlurOn", false);
		// The blur component is optional on the camera; the saved flag defaults to off.
		if ((bool)gameObject.GetComponent<CameraMotionBlur>())
		{
			gameObject.GetComponent<CameraMotionBlur>().enabled = @bool;
		}
		RenderSettings.fog = PlayerPrefsX.GetBool("FogOn", false);
		InitArea component = GameObject.Find("gl").GetComponent<InitArea>();
		typeGravity = component.typeGravity;
		// Only the owner's car loses its decal icon, and only under a gravity type other than the
		// enum's zero value.
		if (typeGravity != 0 && pv.isMine)
		{
			GetComponent<DecalIcon>().enabled = false;
		}
		ShadowOnOff();
	}

	private void Update()
	{
		if (gmode != CsGlobals.myOptions.Mode)
		{
			ShadowOnOff();
		}
	}

	private void ShadowOnOff()
	{
		// Earth gravity turns the shadow on and any other gravity turns it off; a car without a shadow is
		// left as it is.
		if ((bool)GetComponentInChildren<FS_ShadowSimple>() && typeGravity == TypeGravity.Normal)
		{
			FS_ShadowSimple componentInChildren = GetComponentInChildren<FS_ShadowSimple>();
			componentInChildren.enabled = true;
		}
		if ((bool)GetComponentInChildren<FS_ShadowSimple>() && typeGravity != 0)
		{
			FS_ShadowSimple componentInChildren2 = GetComponentInChildren<FS_ShadowSimple>();
			componentInChildren2.enabled = false;
		}
		// Caching the mode here makes Update call this once per change instead of every frame.
		gmode = CsGlobals.myOptions.Mode;
	}
}
