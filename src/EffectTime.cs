/*
 * StartTimer shows disableGo. Update hides it again when the countdown runs out, two seconds by
 * default, or earlier if the root car is dead.
 */
using UnityEngine;

public class EffectTime : MonoBehaviour
{
	private bool timerStart;

	private float timer;

	public float time = 1f;

	public GameObject disableGo;

	private Car car;

	private void Start()
	{
		car = transform.root.GetComponent<Car>();
	}

	private void Update()
	{
		if (timerStart)
		{
			timer -= Time.deltaTime;
			if (timer < 0f || car.isDead)
			{
				timerStart = false;
				disableGo.SetActive(false);
			}
		}
	}

	public void StartTimer(float time = 2f)
	{
		timer = time;
		timerStart = true;
		disableGo.SetActive(true);
	}
}
