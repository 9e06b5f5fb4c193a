using UnityEngine;


public class CarTrap : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{

		if (other.tag=="Car")  
		{
            // Damage is twice current health, so the car is destroyed regardless of element
            // handling.
            other.GetComponent<Car>().DealDamage(other.GetComponent<Car>().Health*2, Elements.Physical, null, ClassWeapons.GaiaGenerator, string.Empty);

		}
	}
}
