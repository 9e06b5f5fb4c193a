/*
 * Damage-over-time zone. Cars entering the trigger are collected in a list and removed when they
 * leave. Once per second, only on the client that owns this PhotonView, each listed car except the
 * owner's own is sent OnGunHit2 with damagePerSecond on every client.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurningDOT : MonoBehaviour
{
    public int ownerID;
    public float damagePerSecond = 125;

    /// <summary>
    /// Seconds since the last damage tick. It is reset to 0 rather than reduced by 1, so any
    /// fraction over one second is dropped.
    /// </summary>
    private float timer;

    private List<Car> dotCars = new List<Car>();

    void Update()
    {
        MakeDamage();
    }

    void OnTriggerEnter(Collider other)
    {
        AddCar(other);
    }

    void OnTriggerExit(Collider other)
    {
        RemoveCar(other);
    }

    public void MakeDamage()
    {
        if (GetComponent<PhotonView>().isMine)
        {

            timer += Time.deltaTime;

            if (timer >= 1f)
            {
                timer = 0;

                foreach (Car curCar in dotCars)
                {
                    if (curCar.GetComponent<PhotonView>().viewID != ownerID)
                    {
                        curCar.PhotonView.RPC("OnGunHit2", PhotonTargets.All, damagePerSecond, 5, ownerID, 1, string.Empty);
                    }
                }

            }
        }

    }

    public void AddCar(Collider other)
    {
        if (other.tag == "Car")
        {
            Debug.Log("Car is here!");
            // The Contains check keeps each car in the list at most once, so it takes one hit per
            // tick.
            if (!dotCars.Contains(other.gameObject.GetComponent<Car>()))
            {
                dotCars.Add(other.gameObject.GetComponent<Car>());
            }
        }
    }

    public void RemoveCar(Collider other)
    {
        if (other.tag == "Car")
        {
            Debug.Log("Car is out!");
            dotCars.Remove(other.gameObject.GetComponent<Car>());
        }
    }
}
