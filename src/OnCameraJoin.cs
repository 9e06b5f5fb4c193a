/*
 * Shows the Photon ping while in a room as master or other client, and the detailed connection
 * state otherwise.
 */
using UnityEngine;

public class OnCameraJoin : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnGUI() {
		GUILayout.Space(10f);
		if(PhotonNetwork.isMasterClient)
			GUILayout.Label("  Ping: "+PhotonNetwork.GetPing());
		else if(PhotonNetwork.isNonMasterClientInRoom)
			GUILayout.Label("  Ping: "+PhotonNetwork.GetPing());
		else {
			GUILayout.Label ("  Not connected..." + PhotonNetwork.connectionStateDetailed);
		}
	}
}
