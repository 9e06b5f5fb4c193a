/*
 * Flies a trail effect from its parentShot toward a world point, then parks it back.
 * InitializeLaunch snaps the object to parentShot's origin, detaches it, aims it and turns its
 * trails and particles on. Update then moves it toward endPoint every frame until AcceleraionTime
 * seconds have passed, when it reattaches at zero local pose and turns the effect off.
 */
using UnityEngine;

public class LaunchTrail : MonoBehaviour
{
	public Vector3 endPoint = new Vector3(0f, 0f, 0f);

	public float MoveSpeed = 500f;

	public float AcceleraionTime = 1f;

	public AnimationCurve Acceleration;

	public bool launchStart;

	private float startTime;

	public float currentVel;

	public Transform parentShot;

	private void Start()
	{
	}

	private void Update()
	{
		if (launchStart)
		{
			float num = 1f;
			if (Acceleration.length > 0)
			{
				// This is normalised time: with an AcceleraionTime of 2, one second in samples the
				// curve at 0.5. An empty curve keeps the factor at 1.
				float time = (Time.time - startTime) / AcceleraionTime;
				num = Acceleration.Evaluate(time);
			}
			// MoveTowards stops at endPoint instead of overshooting it.
			Vector3 a = Vector3.MoveTowards(transform.position, endPoint, MoveSpeed * Time.deltaTime * num);
			transform.position = a;
			// The flight ends on time, not on arrival, so a point not reached by then is
			// abandoned.
			if (startTime + AcceleraionTime < Time.time)
			{
				launchStart = false;
				startTime = 0f;
				if (parentShot != null)
				{
					base.transform.parent = parentShot;
				}
				base.transform.localPosition = new Vector3(0f, 0f, 0f);
				base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				SetState(false);
			}
		}
	}

	public void InitializeLaunch(Vector3 _endPoint)
	{
		endPoint = _endPoint;
		startTime = Time.time;
		if (parentShot != null)
		{
			base.transform.parent = parentShot;
		}
		// Zeroing under the parent before detaching leaves the launch at parentShot's world
		// position and orientation.
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		base.transform.parent = null;
		// Faces the trail toward the end point.
		base.transform.rotation = Quaternion.LookRotation(endPoint - base.transform.position);
		launchStart = true;
		SetState(true);
		Debug.Log("endPoint " + endPoint);
	}

	public void SetState(bool state)
	{
		TrailRenderer[] componentsInChildren = transform.GetComponentsInChildren<TrailRenderer>();
		foreach (TrailRenderer trailRenderer in componentsInChildren)
		{
			trailRenderer.enabled = state;
		}
		ParticleSystem[] componentsInChildren2 = transform.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren2)
		{
			if (state)
			{
				particleSystem.Play();
				particleSystem.enableEmission = true;
			}
			else
			{
				// Only emission stops, so particles already emitted fade out on their own.
				particleSystem.enableEmission = false;
			}
		}
	}
}
