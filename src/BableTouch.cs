/*
 * Trigger that destroys itself when a car other than its owner enters, then asks every client to
 * run ClawUltEffect with timeInBable unless that car is already onBable.
 */
using UnityEngine;

public class BableTouch : MonoBehaviour
{
    public int ownerID;
    public float timeInBable = 3;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car" && other.GetComponent<PhotonView>().viewID != ownerID && other.name != "Target(Clone)")
        {
            // Unity defers destruction to the end of the frame, so the RPC below still runs.
            Destroy(gameObject);
            if (other.GetComponent<Car>() != null && !other.GetComponent<Car>().onBable)
            {
                other.gameObject.GetComponent<PhotonView>().RPC("ClawUltEffect", PhotonTargets.All,timeInBable, false);
            }
        }
    }
}
