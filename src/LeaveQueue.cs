using UnityEngine;

public class LeaveQueue : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        // Redraws the garage car before leaving the Photon room.
        GameObject.Find("MainWnd").GetComponent<MainWnd>().RefreshCar();
        PhotonNetwork.LeaveRoom();
    }
}
