/*
 * Plays a car's destruction effects. BigBang shows the burning-car object, hides every wheel under
 * wheelsTransform and throws a fire-wheel copy from each wheel's spot, pushed outward from this
 * object's position. EffectOff brings the wheels back at 2.9 seconds, just before the copies are
 * destroyed at 3. ProjctileContactPoint moves this object to a hit point and returns it to its
 * Start local position half a second later, so a BigBang in that window is centred on the hit.
 */
using UnityEngine;

public class BigExplosionCar : MonoBehaviour
{
	[HideInInspector]
	public GameObject car;

	public GameObject fireWheel;

	public GameObject wheelsTransform;

	public GameObject burningCar;

	public int power;

	public int radius;

	public ForceMode fmode;

	private Vector3 _startTransform;

	private void Start()
	{
		// Assumes this object sits exactly two levels below the car's root object.
		car = transform.parent.parent.gameObject;
		_startTransform = transform.localPosition;
	}

	public void BigBang()
	{
		burningCar.SetActive(true);
		foreach (Transform item in wheelsTransform.transform)
		{
			item.GetComponent<Renderer>().enabled = false;
			GameObject gameObject = Object.Instantiate(fireWheel, item.position, Quaternion.identity) as GameObject;
			gameObject.GetComponent<Rigidbody>().AddExplosionForce(power, transform.position, radius, 0.1f, fmode);
			Object.Destroy(gameObject, 3f);
		}
		Invoke("EffectOff", 2.9f);
	}

	public void ProjctileContactPoint(Vector3 cp)
	{
		transform.position = cp;
		Invoke("UnderCar", 0.5f);
	}

	private void EffectOff()
	{
		burningCar.SetActive(false);
		Renderer[] componentsInChildren = wheelsTransform.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = true;
		}
	}

	private void UnderCar()
	{
		transform.localPosition = _startTransform;
	}

	public void ActiveFireCar(bool fireOn = true, float timerOff = 0f)
	{
		if (fireOn)
		{
			burningCar.SetActive(true);
		}
		else
		{
			burningCar.SetActive(false);
		}
		if (timerOff > 0f)
		{
			Invoke("BurningOff", timerOff);
		}
	}

	private void BurningOff()
	{
		burningCar.SetActive(false);
	}
}
