using UnityEngine;

/// <summary>
/// Drives a training target from the TargetSpawner point it was placed at (waypointIndex) on to
/// the next ones while needMove; NewPosition hands a downed target back to the spawner to be
/// placed again.
/// </summary>
public class TargetMover : MonoBehaviour
{
	public int waypointIndex;
	public bool needMove = true;
	public float speed = 5f;

	private TargetControl control;

	void Start()
	{
		control = GameObject.Find("TargetSpawner").GetComponent<TargetControl>();
	}

	void Update()
	{
		if (!needMove || control.spawnPoints.Length < 2)
			return;
		Vector3 next = control.spawnPoints[(waypointIndex + 1) % control.spawnPoints.Length].position;
		transform.position = Vector3.MoveTowards(transform.position, next, speed * Time.deltaTime);
		if (transform.position == next)
			waypointIndex = (waypointIndex + 1) % control.spawnPoints.Length;
	}

	public void NewPosition()
	{
		needMove = true;
		control.GetNewPosition(gameObject);
	}
}
