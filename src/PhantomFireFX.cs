/*
 * StartTimer activates every object in effects, and Update deactivates them after timeEffect
 * seconds. Calling StartTimer again while it runs restarts the countdown.
 */
using UnityEngine;

public class PhantomFireFX : MonoBehaviour
{
	public bool timerStart;

	private float timer;

	public float timeEffect = 1f;

	public GameObject[] effects;

	private void Start()
	{
	}

	private void Update()
	{
		if (timerStart)
		{
			timer -= Time.deltaTime;
			if (timer < 0f)
			{
				timerStart = false;
				OnEffect(false);
			}
		}
	}

	public void StartTimer()
	{
		timer = timeEffect;
		timerStart = true;
		OnEffect(true);
	}

	private void OnEffect(bool on = true)
	{
		GameObject[] array = effects;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(on);
			Debug.Log(gameObject.name);
		}
	}
}
