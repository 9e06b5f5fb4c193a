// Stand-in for Realistic Car Controller's RCCCarControllerV2: drives its Rigidbody from the player's axes (or, with AIController, from gasInput/steerInput/brakeInput), capped at maxspeed, turning from its speed, wheelbase and steer angle.
using System;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public enum WheelType { FWD, RWD }

	public WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;
	public Transform RearLeftWheelTransform, RearRightWheelTransform;
	public Transform COM;
	public WheelType _wheelTypeChoise = WheelType.RWD;
	public bool AIController, canControl = true, canEngineStall = true, autoReverse = true, mobileController2, demoGUI, repairNow;
	public bool reversing, changingGear;
	/// <summary>Km/h; speed is the body's, maxspeed the cap.</summary>
	public float speed, maxspeed = 120f;
	/// <summary>Km/h gained per second at full gas.</summary>
	public float speedRate = 40f;
	public float engineTorque = 1500f, brake = 2000f, steerAngle = 40f, antiRoll = 5000f;
	public int totalGears = 6;
	public float gearShiftRate = 10f;
	public float gasInput, steerInput, brakeInput, handbrakeInput;
	/// <summary>The game's TypeGravity, kept as set.</summary>
	public Enum typeGravity;
	Rigidbody rigid;

	void Start()
	{
		rigid = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		repairNow = false;
		if (rigid == null) return;
		if (!AIController)
		{
			float v = canControl ? Input.GetAxis("Vertical") : 0f;
			gasInput = Mathf.Clamp01(v);
			brakeInput = Mathf.Clamp01(-v);
			steerInput = canControl ? Input.GetAxis("Horizontal") : 0f;
		}
		float dt = Time.fixedDeltaTime;
		Vector3 ahead = transform.forward;
		float forward = Vector3.Dot(rigid.velocity, ahead) * 3.6f;
		Vector3 side = rigid.velocity - ahead * (forward / 3.6f);
		side = new Vector3(side.x, 0f, side.z) * Mathf.Clamp01(1f - 2f * dt) + Vector3.up * side.y; // the tyres' grip slows a slide, not a fall
		if (!AIController && autoReverse) reversing = forward < 1f && brakeInput > 0f;
		float push = (reversing ? -brakeInput : gasInput - (forward > 0f ? brakeInput : 0f)) - handbrakeInput * Mathf.Sign(forward);
		if (push == 0f) forward = Mathf.MoveTowards(forward, 0f, speedRate * 0.25f * dt);
		forward = Mathf.Clamp(forward + push * speedRate * dt, reversing ? -maxspeed * 0.5f : 0f, maxspeed);
		// Turns as a car does: yaw rate = speed / wheelbase * tan(wheel angle), the wheels turned at most steerAngle.
		float wheelbase = FrontLeftWheelCollider != null && RearLeftWheelCollider != null ? Vector3.Distance(FrontLeftWheelCollider.transform.position, RearLeftWheelCollider.transform.position) : 0f;
		if (wheelbase > 0f) transform.Rotate(0f, forward / 3.6f / wheelbase * Mathf.Tan(Mathf.Clamp(steerInput, -1f, 1f) * steerAngle * Mathf.Deg2Rad) * Mathf.Rad2Deg * dt, 0f);
		rigid.velocity = transform.forward * (forward / 3.6f) + side;
		speed = Mathf.Abs(forward);
	}
}
