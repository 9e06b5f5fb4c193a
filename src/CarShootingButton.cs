/*
 * Turns fire input into the local player's CarShooting.IsShooting flag each frame, combining a
 * mouse flag, a UI button flag set by OnPress and the o key. When every input is released after
 * shooting, it broadcasts a stop state so fire effects turn off on all clients.
 */
using UnityEngine;

public class CarShootingButton : MonoBehaviour
{
    private CarShooting carShooting;

    void Start()
    {
    }

    public bool isFireMouse = false;
    public bool isFireButton = false;
    public bool isFireKey = false;
    void Update()
    {
        if (Car.LocalPlayer != null)
        {

            isFireKey = false;
            if (Input.GetKey("o"))
            {
                isFireKey = true;
            }
            if (isFireMouse || isFireButton || isFireKey)
            {
                Car.LocalPlayer.gameObject.GetComponent<CarShooting>().IsShooting = true;
            }
            else
            {
                var prevState = Car.LocalPlayer.gameObject.GetComponent<CarShooting>().IsShooting;
                // The stop state is sent only on the frame of release, not on every idle frame.
                if (prevState)
                {
                    Car.LocalPlayer.gameObject.GetComponent<CarShooting>().OnChangeState(false, 0, 0, 0, true);
                }
                Car.LocalPlayer.gameObject.GetComponent<CarShooting>().IsShooting = false;
            }
        }
    }

    void OnPress(bool pressed)
    {
        isFireButton = pressed;
    }
}
