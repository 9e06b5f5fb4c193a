using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the scene's game mode: the team game for a team match (CsGlobals.myCurrentGameMode TDM),
/// else the plain deathmatch, taken from this object or added to it. It is set up on Start and torn
/// down when the scene goes. A frame after the setup, once PlayerSpawner has gathered its spawn
/// points, the local player's car is spawned: no team in a deathmatch, else red or blue by join
/// order, as BotSpawner deals the bots. Offline (OfflineMode) the scene's own car is driven instead.
/// </summary>
public class GamemodeManager : MonoBehaviour
{
	public static GamemodeBase CurrentGamemode;

	void Awake()
	{
		bool teams = CsGlobals.myCurrentGameMode == CsGlobals.GameMode.TDM;
		CurrentGamemode = null;
		foreach (GamemodeBase mode in GetComponents<GamemodeBase>())
		{
			if ((mode is GamemodeCommandGame) == teams)
			{
				CurrentGamemode = mode;
			}
		}
		if (CurrentGamemode == null)
		{
			CurrentGamemode = teams ? gameObject.AddComponent<GamemodeCommandGame>() : gameObject.AddComponent<GamemodeBase>();
		}
	}

	IEnumerator Start()
	{
		CurrentGamemode.OnSetup();
		yield return null;
		if (PhotonNetwork.offlineMode)
		{
			yield break;
		}
		Team team = CurrentGamemode.IsUsingTeams() ? (PhotonNetwork.room.playerCount % 2 == 1 ? Team.Red : Team.Blue) : Team.None;
		GameObject.Find("PlayerSpawner").GetComponent<PlayerSpawner>().CreateLocalPlayer(team);
	}

	void OnDestroy()
	{
		if (CurrentGamemode != null)
		{
			CurrentGamemode.OnTearDown();
		}
		CurrentGamemode = null;
	}
}
