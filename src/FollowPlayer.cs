/*
 * Keeps the camera at a fixed offset from a Player-tagged object while in a Photon room, searching
 * for that object each frame until one is found.
 */
using UnityEngine;

/// <summary>
/// Simple camera controller that would follow a Player.
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = new Vector3(0, 7.5f, 0);

    void Awake()
    {
    }

    void LateUpdate()
    {
        if (PhotonNetwork.isMasterClient || PhotonNetwork.isNonMasterClientInRoom)
        {
            if (target == null)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (player != null)
                {
                    target = player.transform;
                }
            }
            else
            {
                // Only the position follows the target; rotation is not changed here.
                transform.position = target.position + offset;
            }
        }
    }
}
