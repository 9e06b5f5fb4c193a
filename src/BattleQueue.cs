using System.Collections;
using UnityEngine;

/// <summary>
/// The menu's battle button: queues for a room of the current game mode, and when the wait ends
/// with the room not full, the battle starts on a location that allows bots.
/// </summary>
public class BattleQueue : MonoBehaviour
{
	public float waitTime = 10f;

	void OnClick()
	{
		if (PhotonNetwork.room != null)
			return;
		MultiplayerConnector.Instance.enterBattleQueue();
		// The server's room for this battle's results; ChoiceOfLoaction hands its id to the map.
		SocialManager.Instance.RoomData("create");
		StopAllCoroutines(); // a wait from an earlier, left queue
		StartCoroutine(Wait());
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(waitTime);
		if (PhotonNetwork.room != null && PhotonNetwork.room.playerCount < PhotonNetwork.room.maxPlayers)
		{
			// The location is picked now, for the players who came, so a lone player gets bots.
			CsGlobals.nameCurLevel = string.Empty;
			MultiplayerConnector.Instance.StartBattleTimer();
		}
	}
}
