/*
 * Draws a line from owner to target every frame, or a zero-length line at target when owner is
 * missing. OnEnable fetches the LineRenderer, and it runs before the first Update.
 */
using UnityEngine;

public class HookLineRenderer : MonoBehaviour
{
	public Transform owner;

	public Transform target;

	private LineRenderer lineRenderer;

	private void Start()
	{
	}

	private void Update()
	{
		if (owner != null)
		{
			lineRenderer.SetPosition(0, owner.position);
		}
		else
		{
			lineRenderer.SetPosition(0, target.position);
		}
		lineRenderer.SetPosition(1, target.position);
	}

	private void OnEnable()
	{
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = true;
	}
}
