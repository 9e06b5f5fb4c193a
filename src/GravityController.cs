using UnityEngine;

/// <summary>
/// Gravity toward the battle area's gravity root, for areas whose gravity is not normal (Car
/// enables it): DirectionGravity's forward points away from terrainHead, the car's up, and the
/// car's ConstantForce pulls it the other way.
/// </summary>
public class GravityController : MonoBehaviour
{
	public TypeGravity typeGravity;
	public Transform terrainHead;
	public Transform DirectionGravity;
	public float gravity = 9.81f;

	void Awake()
	{
		if (DirectionGravity == null)
			DirectionGravity = transform.Find("Effects/DirectionGravity");
	}

	void FixedUpdate()
	{
		if (terrainHead == null)
			return;
		Vector3 up = (transform.position - terrainHead.position).normalized;
		DirectionGravity.rotation = Quaternion.LookRotation(up);
		GetComponent<ConstantForce>().force = -up * gravity * GetComponent<Rigidbody>().mass;
	}
}
