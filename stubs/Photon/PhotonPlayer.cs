// Stand-in for Photon PUN classic: PhotonPlayer, here only the local player (actor 1) with its custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public readonly int ID = 1;
	public readonly bool isLocal = true;
	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer() { customProperties = new Hashtable(); }

	public string name { get { return PhotonNetwork.playerName; } }
	public bool isMasterClient { get { return PhotonNetwork.isMasterClient; } }

	/// <summary>Merges string keys (a null value removes the key); in a room sends OnPhotonPlayerPropertiesChanged(object[] { player, changed }).</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Hashtable changed = Room.Merge(customProperties, propertiesToSet);
		if (changed != null) PhotonNetwork.RoomCallback("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'" + (isMasterClient ? "(master)" : ""); }
}
