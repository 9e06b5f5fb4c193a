// Stand-in for Photon PUN classic: PhotonNetwork, the static client API, for one local client (actor 1, the master client) of the in-process server; answers arrive a frame later through PhotonMono, offline mode answers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	internal const int MaxViewIds = 1000;
	static ClientState state = ClientState.PeerCreated;
	static bool offline, inLobby;
	static Room current;
	static TypedLobby lobby = TypedLobby.Default;
	static int session, lastSubId;

	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
	public static EventCallback OnEventCall;
	public static bool autoJoinLobby { get; set; } = true;
	/// <summary>
	/// Only stored, and nothing here reads it, whereas in PUN, when it is set, LoadLevel called on
	/// the master client also makes the other clients in the room load that scene.
	/// </summary>
	public static bool automaticallySyncScene { get; set; }
	/// <summary>
	/// Only stored, because the queued answers in PhotonMono run whatever its value is, unlike PUN,
	/// where false pauses the dispatch of incoming events, RPCs and instantiations.
	/// </summary>
	public static bool isMessageQueueRunning { get; set; } = true;
	public static string playerName { get; set; } = "";
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();

	/// <summary>Clears the server (rooms), the connection, the queued answers, view ids and the prefab cache; the host and tests call it between runs.</summary>
	public static void ResetServer()
	{
		PhotonServer.rooms.Clear();
		PhotonMono.Clear();
		session++;
		state = ClientState.PeerCreated;
		offline = inLobby = false;
		current = null;
		lobby = TypedLobby.Default;
		lastSubId = 0;
		PrefabCache.Clear();
		OnEventCall = null;
		autoJoinLobby = true;
		automaticallySyncScene = false;
		isMessageQueueRunning = true;
		playerName = "";
		player = new PhotonPlayer();
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			session++;
			state = ClientState.PeerCreated;
			current = null;
			offline = value;
			if (value) Send("OnConnectedToMaster");
		}
	}

	public static ConnectionState connectionState
	{
		get
		{
			if (offline) return ConnectionState.Connected;
			switch (state)
			{
				case ClientState.PeerCreated: case ClientState.Disconnected: return ConnectionState.Disconnected;
				case ClientState.ConnectingToMasterserver: return ConnectionState.Connecting;
				case ClientState.Disconnecting: return ConnectionState.Disconnecting;
				default: return ConnectionState.Connected;
			}
		}
	}
	public static ClientState connectionStateDetailed
	{
		get { return offline ? (current != null ? ClientState.Joined : ClientState.ConnectedToMaster) : state; }
	}
	public static bool connected { get { return offline || connectionState == ConnectionState.Connected; } }
	public static bool insideLobby { get { return !offline && inLobby; } }
	public static bool inRoom { get { return current != null; } }
	public static Room room { get { return current; } }
	public static bool isMasterClient { get { return offline || current != null; } }
	public static bool isNonMasterClientInRoom { get { return !isMasterClient && current != null; } }
	/// <summary>Simulated seconds, to the millisecond as Photon's server time.</summary>
	public static double time { get { return Math.Round(Time.time * 1000.0) / 1000.0; } }
	/// <summary>
	/// A fixed 30 ms while connected, where PUN reports the measured round-trip time to the server.
	/// </summary>
	public static int GetPing() { return offline || !connected ? 0 : 30; }

	// ---- connection

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline) { Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); offlineMode = false; }
		if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		state = ClientState.ConnectingToMasterserver;
		Later(() =>
		{
			state = ClientState.ConnectedToMaster;
			Send("OnConnectedToPhoton");
			OnMaster();
		});
		return true;
	}

	/// <summary>On the master server: OnConnectedToMaster, then (autoJoinLobby) the default lobby and OnJoinedLobby, unless a callback moved on.</summary>
	static void OnMaster()
	{
		if (state != ClientState.ConnectedToMaster) return;
		Send("OnConnectedToMaster");
		if (!autoJoinLobby || state != ClientState.ConnectedToMaster) return;
		state = ClientState.JoinedLobby;
		inLobby = true;
		lobby = TypedLobby.Default;
		Send("OnJoinedLobby");
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false;
			LeftRoomCleanup();
			state = ClientState.Disconnected;
			Send("OnDisconnectedFromPhoton");
			return;
		}
		if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting) return;
		session++;
		LeftRoomCleanup();
		inLobby = false;
		state = ClientState.Disconnecting;
		Later(() =>
		{
			state = ClientState.Disconnected;
			Send("OnDisconnectedFromPhoton");
		});
	}

	// ---- matchmaking

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOffline("CreateRoom", roomName, roomOptions);
		if (!Ready("CreateRoom")) return false;
		TypedLobby where = typedLobby ?? lobby;
		Pending((back) =>
		{
			if (roomName != null && PhotonServer.Find(roomName) != null)
				Failed(back, "OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
			else Enter(PhotonServer.Create(roomName, roomOptions, where), true);
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		if (offline) return EnterOffline("JoinRandomRoom", "offline room", null);
		if (!Ready("JoinRandomRoom")) return false;
		TypedLobby where = typedLobby ?? lobby;
		Pending((back) =>
		{
			Room r = PhotonServer.Match(expectedCustomRoomProperties, expectedMaxPlayers, where, sqlLobbyFilter);
			if (r == null) Failed(back, "OnPhotonRandomJoinFailed", 32760, "No match found");
			else Enter(r, false);
		});
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOffline("JoinOrCreateRoom", roomName, roomOptions);
		if (!Ready("JoinOrCreateRoom")) return false;
		if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?"); return false; }
		TypedLobby where = typedLobby ?? lobby;
		Pending((back) =>
		{
			Room r = PhotonServer.Find(roomName);
			if (r == null) Enter(PhotonServer.Create(roomName, roomOptions, where), true);
			else if (!r.open) Failed(back, "OnPhotonJoinRoomFailed", 32764, "Game closed");
			else if (r.IsFull) Failed(back, "OnPhotonJoinRoomFailed", 32765, "Game full");
			else Enter(r, false);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (offline)
		{
			if (current == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed); return false; }
			LeftRoomCleanup();
			Send("OnLeftRoom");
			return true;
		}
		if (current == null || state != ClientState.Joined)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed);
			return false;
		}
		state = ClientState.Leaving;
		Later(() =>
		{
			LeftRoomCleanup();
			state = ClientState.ConnectedToMaster;
			Send("OnLeftRoom");
			OnMaster();
		});
		return true;
	}

	static bool Ready(string operation)
	{
		if (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby) return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	/// <summary>A matchmaking request: Joining now, the answer next frame; a failure goes back to the state before.</summary>
	static void Pending(Action<ClientState> answer)
	{
		ClientState back = state;
		state = ClientState.Joining;
		Later(() => answer(back));
	}

	static void Failed(ClientState back, string callback, short code, string message)
	{
		state = back;
		Send(callback, new object[] { code, message });
	}

	static void Enter(Room r, bool created)
	{
		PhotonServer.Join(r);
		current = r;
		inLobby = false;
		state = ClientState.Joined;
		if (created) Send("OnCreatedRoom");
		if (current == r) Send("OnJoinedRoom");
	}

	static bool EnterOffline(string operation, string roomName, RoomOptions options)
	{
		if (current != null) { Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another."); return false; }
		var r = new Room(roomName, options, null, true);
		r.players = 1;
		current = r;
		Send("OnCreatedRoom");
		if (current == r) Send("OnJoinedRoom");
		return true;
	}

	/// <summary>Leaving a room: the server drops the player, and the objects this client instantiated are destroyed (PUN's autoCleanUpPlayerObjects).</summary>
	static void LeftRoomCleanup()
	{
		Room r = current;
		if (r == null) return;
		current = null;
		if (!r.offline) PhotonServer.Leave(r);
		var gos = new HashSet<GameObject>();
		foreach (GameObject go in Engine.AllGameObjects())
			foreach (PhotonView view in go.GetComponents<PhotonView>())
				if (view.instantiationId > 0) gos.Add(go);
		foreach (GameObject go in gos) UnityEngine.Object.Destroy(go);
		lastSubId = 0;
	}

	// ---- callbacks

	static void Send(string callback, object arg = null) { PhotonMono.Broadcast(callback, arg); }

	/// <summary>Queues an answer of the server for the next frame; a disconnect or reset drops it.</summary>
	static void Later(Action action)
	{
		int s = session;
		PhotonMono.Enqueue(() => { if (s == session) action(); });
	}

	/// <summary>A room event (properties changed, raised event): at once offline, else next frame if still in that room.</summary>
	internal static void RoomCallback(string callback, object arg) { InRoom(() => Send(callback, arg)); }

	static void InRoom(Action action)
	{
		Room r = current;
		if (r == null) return;
		if (offline) action();
		else Later(() => { if (current == r) action(); });
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (current == null || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
			return false;
		}
		if ((options == null ? ReceiverGroup.Others : options.Receivers) != ReceiverGroup.Others)
			InRoom(() => { if (OnEventCall != null) OnEventCall(eventCode, eventContent, player.ID); });
		return true;
	}

	// ---- objects and RPCs

	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	/// <summary>Clones Resources/prefabName with fresh view ids (actor 1: 1001, 1002, ...), owner 1 and the data, then sends OnPhotonInstantiate to the clone.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!connected || current == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
			return null;
		}
		GameObject prefab;
		if (!PrefabCache.TryGetValue(prefabName, out prefab))
		{
			prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
			if (prefab != null) PrefabCache.Add(prefabName, prefab);
		}
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null)
		{
			Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
			return null;
		}
		// PUN sets the ids on the prefab's views around the clone, so that Awake already sees them.
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		var saved = views.Select(v => new object[] { v.viewID, v.ownerId, v.instantiationId, v.instantiationDataField }).ToArray();
		GameObject go;
		try
		{
			int first = 0;
			foreach (PhotonView v in views)
			{
				v.viewID = AllocateViewID();
				if (first == 0) first = v.viewID;
				v.instantiationId = first;
				v.instantiationDataField = data;
			}
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		}
		finally
		{
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = (int)saved[i][0];
				views[i].ownerId = (int)saved[i][1];
				views[i].instantiationId = (int)saved[i][2];
				views[i].instantiationDataField = (object[])saved[i][3];
			}
		}
		Engine.Dispatch(go, "OnPhotonInstantiate", new PhotonMessageInfo(player, time, go.GetComponent<PhotonView>()));
		return go;
	}

	static int AllocateViewID()
	{
		for (int i = 1; i < MaxViewIds; i++)
		{
			lastSubId = lastSubId % (MaxViewIds - 1) + 1;
			int id = player.ID * MaxViewIds + lastSubId;
			if (PhotonView.Find(id) == null) return id;
		}
		throw new Exception("AllocateViewID() failed. User " + player.ID + " is out of subIds, as all viewIDs are used.");
	}

	/// <summary>Destroys a network-instantiated object (in a room only the owner or master may, and only instantiated ones).</summary>
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) { Debug.LogError("Failed to 'network-remove' GameObject because it's null."); return; }
		PhotonView view = targetGo.GetComponentsInChildren<PhotonView>(true).FirstOrDefault();
		if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo); return; }
		if (current != null)
		{
			if (!view.isMine) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view); return; }
			if (view.instantiationId < 1) { Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + view + ". Not Destroying GameObject or PhotonViews!"); return; }
		}
		UnityEngine.Object.Destroy(targetGo);
	}

	/// <summary>All, AllViaServer, AllBuffered(ViaServer) and MasterClient run here at once (this client is the master and the only one); Others reach no one.</summary>
	internal static void Rpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
		if (current == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
		if (view.viewID < 1) { Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name); return; }
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
		view.ExecuteRpc(methodName, parameters ?? new object[0]);
	}
}
