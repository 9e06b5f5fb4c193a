using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the scene's game mode: the team game for a team match (CsGlobals.myCurrentGameMode TDM),
/// else the plain deathmatch, taken from this object or added to it. It is set up on Start and torn
/// down when the scene goes. A frame after the setup, once PlayerSpawner has gathered its spawn
/// points, the local player's car is spawned: no team in a deathmatch, else red or blue by join
/// order, as BotSpawner deals the bots. Offline (OfflineMode) the scene's own car is driven instead.
/// Canyon adds capture the flag. At the round's end the results go to the server and the room is left.
/// </summary>
public class GamemodeManager : MonoBehaviour
{
	public static GamemodeBase CurrentGamemode;

	bool roundOver;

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
		if (Application.loadedLevelName == "Canyon")
		{
			gameObject.AddComponent<CaptureTheFlagGamemode>();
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

	void Update()
	{
		CaptureTheFlagGamemode flags = GetComponent<CaptureTheFlagGamemode>();
		Car me = Car.LocalPlayer;
		if (roundOver || me == null || PhotonNetwork.offlineMode || Application.loadedLevelName == "Tutorial" || !(flags != null ? flags.IsRoundFinished() : CurrentGamemode.IsRoundFinished()))
		{
			return;
		}
		roundOver = true;
		GamemodeCommandGame teams = CurrentGamemode as GamemodeCommandGame;
		Team winner = flags != null ? flags.GetWinningTeam() : teams != null ? teams.GetWinningTeam() : Team.None;
		// 1 a win, 0 a loss, -1 a draw; without teams the most kills win.
		int win = teams == null ? (FindObjectsOfType<Car>().Any(c => (c.isBot ? c.BotKillCount : c.KillCount) > me.KillCount) ? 0 : 1) : winner == Team.None ? -1 : winner == me.Team ? 1 : 0;
		int heroic = CsGlobals.HeroicMode ? 1 : 0;
		Dictionary<string, string> user = new Dictionary<string, string>()
		{
			{ "user_login_room", SocialManager.Instance.UserLoginRoom }, { "win", win.ToString() }, { "kills", me.KillCount.ToString() },
			{ "losses", me.DeadCount.ToString() }, { "damage", me.Exp.ToString() }, { "experience", me.Exp.ToString() },
			{ "damage_recived", ((int)me.DamageRecived).ToString() }, { "suicide", me.SuicideCount.ToString() },
			{ "heroic", heroic.ToString() }, { "heroic_win", (win > 0 ? heroic : 0).ToString() }
		};
		Dictionary<string, Dictionary<string, string>> weapons = new Dictionary<string, Dictionary<string, string>>();
		foreach (KeyValuePair<string, int> kills in me.weaponKills)
		{
			weapons.Add(kills.Key, new Dictionary<string, string>() { { "weapon", kills.Key }, { "kills", kills.Value.ToString() } });
		}
		Debug.Log("Round over: win " + win + ", kills " + me.KillCount + ", losses " + me.DeadCount + (teams != null ? ", red " + teams.GetTeamScore(Team.Red) + " : blue " + teams.GetTeamScore(Team.Blue) : string.Empty));
		SocialManager.Instance.RoomData("room_users", new Dictionary<string, Dictionary<string, string>>() { { "0", user } });
		SocialManager.Instance.RoomData("weapons_user", weapons);
		PhotonNetwork.LeaveRoom();
	}

	void OnDestroy()
	{
		// CaptureTheFlagGamemode stops time at its round's end.
		Time.timeScale = 1f;
		if (CurrentGamemode != null)
		{
			CurrentGamemode.OnTearDown();
		}
		CurrentGamemode = null;
	}
}
