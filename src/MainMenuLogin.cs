using System.Collections;
using UnityEngine;

/// <summary>
/// The MainMenu scene's start: a mobile login (the server gives the uid), then the player's
/// nickname goes to Photon and the connection starts; MultiplayerConnector loads "Menu" once
/// connected.
/// </summary>
public class MainMenuLogin : MonoBehaviour
{
	public string nickname = "Player";

	IEnumerator Start()
	{
		// NetworkApi sets its instance in its own Start.
		yield return null;
		SocialManager.Instance.Login(TypeSocial.TypeMobile.ToString(), string.Empty, string.Empty, nickname);
		while (!SocialManager.Instance.IsLogged)
			yield return null;
		PhotonNetwork.playerName = SocialManager.Instance.SocialData[SocialManager.Instance.UserId].NickName;
		MultiplayerConnector.Instance.Connect();
	}
}
