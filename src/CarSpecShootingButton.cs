/*
 * Sets the local player's special-weapon firing every frame. It fires while any of three flags is
 * true: a held UI press, the "i" key, or isFireMouse.
 */
using UnityEngine;

public class CarSpecShootingButton : MonoBehaviour {

    private CarShootingSpecWeapon carShootingSpecWeapon;

    public bool isFireMouse;
    public bool isFire;
    public bool isFireKey;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Reset each frame, so releasing "i" stops this source at once.
        isFireKey = false;
        if (Input.GetKey("i"))
        {
            isFireKey = true;
        }

        if (Car.LocalPlayer != null)
        {
            // Written every frame, so firing lasts until all three flags are false.
            Car.LocalPlayer.gameObject.GetComponent<CarShootingSpecWeapon>().IsShooting = isFire || isFireMouse || isFireKey;

        }
        
    }
    public void OnPress(bool state){
        isFire = state;
    }
}
