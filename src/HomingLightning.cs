/*
 * Shows a lightning line from owner to target for timeEffect seconds after StartTimer, which also
 * restarts any AudioSource from the beginning. While it runs, Update redraws both ends every frame
 * and picks a new random width between minWidth and maxWidth every timeFrameDef seconds. When time
 * is up, the line is hidden and both ends are collapsed onto the owner.
 */
using UnityEngine;

public class homingLightning : MonoBehaviour
{
	public Transform owner;

	public Transform target;

	public bool timerStart;

	private float timer;

	public float timeFrameDef;

	public float timeEffect = 1f;

	private float timeFrame = 0.3f;

	public float minWidth = 3f;

	public float maxWidth = 8f;

	private float widthRand = 3f;

	private LineRenderer lineRenderer;

	private void Start()
	{
		lineRenderer = GetComponent<LineRenderer>();
	}

	private void Update()
	{
		if (timerStart)
		{
			timer -= Time.deltaTime;
			timeFrame -= Time.deltaTime;
			if (timeFrame < 0f)
			{
				// The first width change comes after 0.3 seconds; a timeFrameDef of zero changes
				// the width every frame.
				timeFrame = timeFrameDef;
				widthRand = Random.Range(minWidth, maxWidth);
				lineRenderer.SetWidth(widthRand, widthRand);
			}
			if (timer < 0f)
			{
				timerStart = false;
				lineRenderer.enabled = false;
				if (owner != null)
				{
					lineRenderer.SetPosition(0, owner.position);
					lineRenderer.SetPosition(1, owner.position);
				}
			}
			else if (target != null && owner != null)
			{
				lineRenderer.SetPosition(0, owner.position);
				lineRenderer.SetPosition(1, target.position);
			}
		}
	}

	public void StartTimer()
	{
		timer = timeEffect;
		timerStart = true;
		lineRenderer.enabled = true;
		if ((bool)GetComponent<AudioSource>())
		{
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().Play();
		}
	}
}
