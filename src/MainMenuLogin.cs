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
		SocialData me = SocialManager.Instance.SocialData[SocialManager.Instance.UserId];
		PhotonNetwork.playerName = me.NickName;
		// A first start has no saved car list: the owned cars join it with the default gun, as HeaderInit adds new ones.
		foreach (CsGlobals.Car car in CsGlobals.carList)
			if (me.Items[car.name] > 0 && !CsGlobals.myCarList.Exists(x => x.nameCar == car.name))
				CsGlobals.myCarList.Add(new CsGlobals.MyCar(car.name, "GunMK1", string.Empty));
		MultiplayerConnector.Instance.Connect();
	}
}
