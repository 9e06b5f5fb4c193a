using UnityEngine;

/// <summary>
/// A camera that follows a car from behind and above, easing toward its place; on respawn it
/// jumps there at once.
/// </summary>
public class CameraCarFollow : MonoBehaviour
{
	public float distance = 6f;
	public float height = 2.5f;
	public float damping = 5f;

	private Car target;

	public void SetTarget(Car car)
	{
		target = car;
		OnRespawn();
	}

	public Car GetTarget()
	{
		return target;
	}

	public void OnRespawn()
	{
		if (target != null)
			Follow(1f);
	}

	void LateUpdate()
	{
		if (target != null)
			Follow(Time.deltaTime * damping);
	}

	void Follow(float t)
	{
		Transform car = target.transform;
		transform.position = Vector3.Lerp(transform.position, car.position - car.forward * distance + Vector3.up * height, t);
		transform.LookAt(car.position);
	}
}
