/*
 * Plays a burst of child effects for timeDeactive seconds. Setting setEnabled, from the inspector
 * or other code, is picked up on the next Update: the flag is cleared, setState(true) turns on
 * every child emitter, particle system, mesh renderer, light and line renderer, and a countdown
 * starts. When the countdown runs out, setState(false) turns them off. If a projectile component
 * with a parentShot is present, it also puts this object back under that parent at zero local
 * position and rotation.
 */
using UnityEngine;

public class EnableDeactiveFX : MonoBehaviour
{
	public bool setEnabled;

	private float _time;

	private bool timer;

	public float timeDeactive = 1f;

	private void Start()
	{
	}

	private void Update()
	{
		if (setEnabled)
		{
			// Clearing the flag makes it a one-shot trigger; setting it again mid-countdown
			// restarts the full time.
			setEnabled = false;
			_time = timeDeactive;
			setState(true);
			timer = true;
		}
		if (timer)
		{
			_time -= Time.deltaTime;
			if (_time < 0f)
			{
				setState(false);
				timer = false;
			}
		}
	}

	private void setState(bool state)
	{
		ParticleEmitter[] componentsInChildren = transform.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter particleEmitter in componentsInChildren)
		{
			particleEmitter.emit = state;
		}
		ParticleSystem[] componentsInChildren2 = transform.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren2)
		{
			if (state)
			{
				// Play restarts systems that have stopped. Turning off only disables emission, so
				// particles already emitted live out their lifetime.
				particleSystem.Play();
				particleSystem.enableEmission = true;
			}
			else
			{
				particleSystem.enableEmission = false;
			}
		}
		MeshRenderer[] componentsInChildren3 = transform.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in componentsInChildren3)
		{
			meshRenderer.enabled = state;
		}
		Light[] componentsInChildren4 = transform.GetComponentsInChildren<Light>();
		foreach (Light light in componentsInChildren4)
		{
			light.enabled = state;
		}
		LineRenderer[] componentsInChildren5 = transform.GetComponentsInChildren<LineRenderer>();
		foreach (LineRenderer lineRenderer in componentsInChildren5)
		{
			lineRenderer.enabled = state;
		}
		if ((bool)GetComponent<F3DProjectile>())
		{
			GetComponent<F3DProjectile>().enabled = state;
			if (!state && GetComponent<F3DProjectile>().parentShot != null)
			{
				base.transform.parent = GetComponent<F3DProjectile>().parentShot;
				base.transform.localPosition = new Vector3(0f, 0f, 0f);
				base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			}
		}
		if ((bool)GetComponent<F3DProjectile2>())
		{
			GetComponent<F3DProjectile2>().enabled = state;
			if (!state && GetComponent<F3DProjectile2>().parentShot != null)
			{
				base.transform.parent = GetComponent<F3DProjectile2>().parentShot;
				base.transform.localPosition = new Vector3(0f, 0f, 0f);
				base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			}
		}
	}
}
