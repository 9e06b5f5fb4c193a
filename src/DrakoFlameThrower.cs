/*
 * When a car whose onDrakoUlt is false enters this trigger, passes that car's PhotonView ID to the
 * CarUlt on this object's root.
 */
using UnityEngine;

public class DrakoFlameThrower : MonoBehaviour
{
	public CarUlt cu;

	private void Start()
	{
		cu = transform.root.GetComponent<CarUlt>();
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("Car") && !col.gameObject.GetComponent<Car>().onDrakoUlt)
		{
			cu.AddDrakoDot(col.gameObject.GetComponent<PhotonView>().viewID);
		}
	}
}
