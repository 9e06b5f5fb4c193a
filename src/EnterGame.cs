/*
 * On each enable, writes the Photon player name into the NickNameLabel object's UILabel.
 */
using UnityEngine;

public class EnterGame : MonoBehaviour {
	UILabel nicknameLabel;
	
	void OnEnable()
	{
		nicknameLabel = GameObject.Find("NickNameLabel").GetComponent<UILabel>();
		Debug.Log(PhotonNetwork.playerName);
		nicknameLabel.text = PhotonNetwork.playerName;
		Debug.Log(nicknameLabel);
	}
}
