/*
 * On use, sends an RPC to all clients, including this one, to turn the local player's car in place
 * in this button's direction. Reuse stays blocked until ReleaseRevers runs after reuseDelay.
 */
using UnityEngine;

public class CarTurnButton : MonoBehaviour
{

    public int direction;

    private float reuseDelay;
    private bool isAvailable = true;

    // Use this for initialization
    void Awake()
    {

    }

    public void InPlaceRevers()
    {

        // The tutorial is notified even when no car exists or the button is blocked.
        if (CsGlobals.isFirstStart == 1)
        {
            Tutorial.CheckCarTurnButton(gameObject.name);
        }

        if ((Car.LocalPlayer != null) && (isAvailable))
        {
            isAvailable = false;
            Invoke("ReleaseRevers", reuseDelay);
            Car.LocalPlayer.PhotonView.RPC("InPlaceRevers", PhotonTargets.All, direction);
        }
    }

    void ReleaseRevers()
    {
        isAvailable = true;
    }
}
