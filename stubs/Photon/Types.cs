// Stand-in for Photon PUN classic: the small types (states, targets, lobbies, room and event options, [PunRPC], message info, serialization stream).
using System;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

/// <summary>PhotonNetwork.connectionStateDetailed.</summary>
public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }

/// <summary>
/// Only two causes are defined here, while PUN's DisconnectCause has many more, such as client and
/// server timeouts.
/// </summary>
public enum DisconnectCause { ExceptionOnConnect = 1023, Exception = 1026 }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum LobbyType : byte { Default = 0, SqlLobby = 2 }

public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
	public static readonly TypedLobby Default = new TypedLobby();

	public TypedLobby() { Name = string.Empty; Type = LobbyType.Default; }
	public TypedLobby(string name, LobbyType type) { Name = name ?? string.Empty; Type = type; }
	internal bool Same(TypedLobby other) { return other != null && (Name ?? "") == (other.Name ?? "") && Type == other.Type; }
	public override string ToString() { return string.Format("lobby '{0}'[{1}]", Name, Type); }
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>
/// Only the receiver group is kept here, while PUN's RaiseEventOptions also carries caching,
/// interest group and target actor options.
/// </summary>
public class RaiseEventOptions
{
	public ReceiverGroup Receivers;
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	readonly double stamp;

	internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; stamp = timestamp; photonView = view; }
	public double timestamp { get { return stamp; } }
	public override string ToString() { return string.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", timestamp, sender); }
}

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int next;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }

	public void SendNext(object obj)
	{
		if (!write) { Debug.LogError("Error: you cannot write/send to a stream that is in \"reading\" mode!"); return; }
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream for data, it's in \"writing\" mode!"); return null; }
		return next < data.Count ? data[next++] : null;
	}
}
