/*
 * HitScreenCamera adds this to the player car; FireOnScreen forwards to the HitScreenCamera under
 * the main camera.
 */
using UnityEngine;

public class HitScreenEffect : MonoBehaviour
{
	public HitScreenCamera ft;

	public string rocket_tag = "Rocket";

	private void Start()
	{
		ft = Camera.main.GetComponentInChildren<HitScreenCamera>();
	}

	public void FireOnScreen()
	{
		ft.FireScreenEffect();
	}
}
