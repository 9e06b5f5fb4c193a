/*
 * Draws an editor gizmo for a spawn point. It shows a half-transparent sphere of radiusSphere, red
 * or blue by flag (red wins if both are set) or grey otherwise, plus a cube of cubeSize; clearing
 * paint hides both.
 */
using UnityEngine;

public class DebugSpawnPoint : MonoBehaviour
{
	public int radiusSphere;

	public Vector3 cubeSize = new Vector3(5f, 2f, 2f);

	public bool paint = true;

	public bool red;

	public bool blue;

	private void OnDrawGizmos()
	{
		if (paint)
		{
			if (red)
			{
				Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
			}
			else if (blue)
			{
				Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
			}
			else
			{
				Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			}
			Gizmos.DrawSphere(transform.position, (float)radiusSphere);
			Gizmos.color = new Color(0.67f, 0.67f, 0.67f, 0.9f);
			Gizmos.DrawCube(transform.position, cubeSize);
		}
	}
}
