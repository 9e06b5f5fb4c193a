// Stand-in for Photon PUN classic: Room, a room of the in-process server (the same object the server keeps) with its custom properties.
using System.Linq;
using ExitGames.Client.Photon;

public class Room
{
	internal readonly TypedLobby lobby;
	internal readonly string[] lobbyProperties;
	internal readonly bool offline;
	internal int players;

	internal Room(string name, RoomOptions options, TypedLobby lobby, bool offline)
	{
		options = options ?? new RoomOptions();
		this.name = name;
		this.lobby = lobby ?? TypedLobby.Default;
		this.offline = offline;
		open = options.isOpen;
		visible = options.isVisible;
		maxPlayers = options.maxPlayers;
		customProperties = new Hashtable();
		Merge(customProperties, options.customRoomProperties);
		lobbyProperties = options.customRoomPropertiesForLobby ?? new string[0];
	}

	public string name { get; private set; }
	public bool open { get; set; }
	public bool visible { get; set; }
	public int maxPlayers { get; private set; }
	public int playerCount { get { return players; } }
	public Hashtable customProperties { get; private set; }

	internal bool IsFull { get { return maxPlayers > 0 && players >= maxPlayers; } }
	/// <summary>A property as the lobby sees it: only keys listed in customRoomPropertiesForLobby.</summary>
	internal object LobbyValue(string key) { return lobbyProperties.Contains(key) ? customProperties[key] : null; }

	/// <summary>Merges; sends OnPhotonCustomRoomPropertiesChanged(changed) while the client is in this room.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Hashtable changed = Merge(customProperties, propertiesToSet);
		if (changed != null && PhotonNetwork.room == this) PhotonNetwork.RoomCallback("OnPhotonCustomRoomPropertiesChanged", changed);
	}

	/// <summary>Photon's merge of custom properties: string keys only, a null value removes the key. Returns what was set, or null.</summary>
	internal static Hashtable Merge(Hashtable target, Hashtable source)
	{
		if (source == null) return null;
		var changed = new Hashtable();
		foreach (var pair in source)
		{
			if (!(pair.Key is string)) continue;
			if (pair.Value == null) target.Remove(pair.Key); else target[pair.Key] = pair.Value;
			changed[pair.Key] = pair.Value;
		}
		return changed;
	}

	public override string ToString()
	{
		return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", name, visible ? "visible" : "hidden", open ? "open" : "closed", maxPlayers, playerCount);
	}
}
