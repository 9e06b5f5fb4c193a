using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// The scene's game mode. This plain one plays a deathmatch without teams; a round lasts
/// RoundTime seconds from the room's start time ("ST"). Team modes override it.
/// </summary>
public class GamemodeBase : MonoBehaviour
{
	public float RoundTime = 300f;

	public virtual void OnSetup()
	{
		if (PhotonNetwork.isMasterClient)
		{
			SetRoundStartTime();
		}
	}

	public virtual void OnTearDown()
	{
	}

	public virtual Gamemode GetGamemodeType()
	{
		return Gamemode.deathmatch;
	}

	public virtual bool IsRoundFinished()
	{
		double elapsed = Time.timeSinceLevelLoad;
		if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey(RoomProperty.StartTime))
		{
			elapsed = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties[RoomProperty.StartTime];
		}
		return elapsed >= RoundTime;
	}

	public virtual bool IsUsingTeams()
	{
		return false;
	}

	/// <summary>Every car is an enemy, so any free point of the spawner's no-team points does.</summary>
	public virtual Transform GetSpawnPoint(Team team)
	{
		return GameObject.Find("PlayerSpawner").GetComponent<PlayerSpawner>().FindSpawnPoint(Team.None);
	}

	protected void SetRoundStartTime()
	{
		if (PhotonNetwork.room != null)
			PhotonNetwork.room.SetCustomProperties(new Hashtable() { { RoomProperty.StartTime, PhotonNetwork.time } });
	}
}
