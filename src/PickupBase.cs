/*
 * Lets a car collect a pickup when it enters the trigger and the subclass accepts it. Online, the
 * car's view ID is sent by RPC to every client. Each client looks the car up again, re-checks it
 * and then calls the subclass's OnPickup. Offline, OnPickup is called directly.
 */
using UnityEngine;

public abstract class PickupBase : MonoBehaviour 
{
    public abstract bool CanBePickedUpBy(Car Car);
    public abstract void OnPickup(Car Car);

    private PhotonView m_PhotonView;
    protected PhotonView PhotonView
    {
        get
        {
            // Looks up the PhotonView on first use and caches it.
            if (m_PhotonView == null)
            {
                m_PhotonView = PhotonView.Get(this);
            }
            return m_PhotonView;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Car")
        {
            Car c = collider.gameObject.GetComponent<Car>();
            if (CanBePickedUpBy(c))
                PickupObject(c);
        }
    }

    private void PickupObject(Car Car)
    {
        if (!PhotonNetwork.offlineMode)
            PhotonView.RPC("OnPickup", PhotonTargets.AllBufferedViaServer, new object[] { Car.PhotonView.viewID });
        else
        {
            OnPickup(Car);
        }
    }

    [PunRPC]
    protected void OnPickup(int viewId)
    {
        var carView = PhotonView.Find(viewId);
        if (carView != null)
        {
            var c = carView.GetComponent<Car>();
            // Each client checks eligibility again against its own state.
            if (CanBePickedUpBy(c))
            {
                OnPickup(c);
            }
        }
    }
}
