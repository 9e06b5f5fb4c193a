/*
 * Handles the Photon connection and matchmaking, from connecting through to loading the battle
 * map. Connect reaches the server and joins the lobby. enterBattleQueue joins a random room in a
 * SQL lobby filtered by game mode, and when that fails OnPhotonRandomJoinFailed creates a room for
 * a random battle area. When the room fills, the master client closes it, picks a map if none is
 * set, raises startBattleEvent and calls StartBattle. Other clients get StartBattle through
 * OnEvent. The parts share state through static CsGlobals fields and the room's custom properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerConnector : MonoBehaviour
{
	static public bool QuitOnLogout = false;

	/// <summary>
	/// When true, the connect, room-failure and connection-failure callbacks return early.
	/// </summary>
	public static bool IsHost = false;
	/// <summary>
	/// The same lobby name is used for joining and for creating rooms, so the rooms created here
	/// are the ones the random-join search looks through.
	/// </summary>
	private string lobbyName = "sqlLobby";
	/// <summary>
	/// Event code the master raises when the room is full. OnEvent matches it on every other
	/// client.
	/// </summary>
	public static byte startBattleEvent = 0;
	SocialManager SM { get { return SocialManager.Instance; } }

	/// <summary>
	/// Offline mode counts as not connected even when the connection state reads Connected.
	/// </summary>
	public static bool IsConnected
	{
		get
		{
			return !PhotonNetwork.offlineMode && PhotonNetwork.connectionState == ConnectionState.Connected;
		}
	}

	void Start()
	{
		// Subscribing here lets every client receive startBattleEvent. DontDestroyOnLoad keeps
		// this object and its subscription alive across the scene loads that a battle start
		// causes.
		PhotonNetwork.OnEventCall += this.OnEvent;
		DontDestroyOnLoad(this.gameObject);
	}

	public void Connect()
	{
		// Runs only from the Disconnected state, so a second call while connecting or connected
		// does nothing.
		if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
			return;
		// In dev mode the other clients follow the master's PhotonNetwork.LoadLevel. Outside it,
		// each client loads the map itself through StartBattle.
		if (CsGlobals.isDevMode)
		{
			PhotonNetwork.automaticallySyncScene = true;   
		}
		else
		{
			PhotonNetwork.automaticallySyncScene = false;  
		}
		PhotonNetwork.autoJoinLobby = true;              
		try
		{
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
		catch
		{
			Debug.LogWarning ("Couldn't connect to server");
		}
	}

	// This is event from PUN network
	void OnConnectedToPhoton()
	{
		// Connecting from MainMenu moves on to the Menu scene. Connecting from any other scene
		// disconnects and returns to MainMenu.
		if(IsHost)
			return;
		if (Application.loadedLevelName == "MainMenu")
			Application.LoadLevel("Menu");
		else
		{
			PhotonNetwork.Disconnect();
			Application.LoadLevel("MainMenu");
		}
	}

	// This is event from PUN network
	void OnLeftRoom () 
	{
		if (Application.loadedLevelName!="Menu")
			Application.LoadLevel("Menu");
	}

	void OnPhotonCreateRoomFailed()
	{
		if (IsHost)
			return;
	}

	void OnPhotonJoinRoomFailed()
	{
		if(IsHost)
			return;
	}

	void OnJoinedRoom()
	{
        // "MP" is the same key as RoomProperty.GameCurMap, so a joining client takes the map the
        // room already holds.
        if (PhotonNetwork.room.customProperties.ContainsKey("MP"))
        {
			CsGlobals.nameCurLevel = (string)PhotonNetwork.room.customProperties["MP"];
		 }

		Debug.Log ("Ye! we create a new one! or joined to someone...");

		// Если игроков в игре уже достаточно - дожидаемся нового матча (Это если вдруг начали входить одновременно в одну комнату)
		if(PhotonNetwork.room.playerCount > PhotonNetwork.room.maxPlayers)
		{
			// A room with more players than its maximum is left, and outside dev mode the player
			// queues again.
			PhotonNetwork.LeaveRoom ();
            if(!CsGlobals.isDevMode)
			    enterBattleQueue();
		}
	
		// In dev mode every client loads the level directly. It uses the map from "MP" and the
		// mode from "MD" (GameCurMode) when they are set. Otherwise it uses the room name with
		// "Tutorial" removed, so a room named "TutorialDesert" loads "Desert".
		if (CsGlobals.isDevMode)
		{

            if (PhotonNetwork.room.customProperties.ContainsKey("MP"))
            {
                CsGlobals.nameCurLevel = (string)PhotonNetwork.room.customProperties["MP"];
                CsGlobals.myCurrentGameMode = (CsGlobals.GameMode)(int)PhotonNetwork.room.customProperties["MD"];

            }
            else
            {
                // this needs for debug - player could test any map
                CsGlobals.nameCurLevel = PhotonNetwork.room.name.Replace("Tutorial", string.Empty);
                              
            }
            Debug.Log("CsGlobals.nameCurLevel" + CsGlobals.nameCurLevel);
            PhotonNetwork.LoadLevel(CsGlobals.nameCurLevel);
		}

        // LastRoomPlayer makes consumables charge once per room, so joining a room with the same
        // name again takes nothing.
        if (PhotonNetwork.room.name != CsGlobals.LastRoomPlayer)
        {
            // One mounted consumable is deducted from the user's items. If the count was 1, or no
            // items were left, it is also unmounted from the current car. A count of 3 drops to 2
            // and stays mounted, while a count of 1 is deducted and unmounted.
            if (CsGlobals.myCurrentCar.MountedConsumableName != string.Empty)
            {

                int count = SM.SocialData[SM.UserId].Items[CsGlobals.myCurrentCar.MountedConsumableName];
                if (count > 0)
                {

                    SM.UpdateData(CsGlobals.myCurrentCar.MountedConsumableName, -1);
                    if (count == 1)
                        CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.current).mountedConsumableName = string.Empty;
                }
                else
                    CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.current).mountedConsumableName = string.Empty;
            }

            // The mounted ult-up follows the same rule as the consumable above.
            if (CsGlobals.myCurrentCar.MountedUltUpName != string.Empty)
            {
                int count = SM.SocialData[SM.UserId].Items[CsGlobals.myCurrentCar.MountedUltUpName];
                if (count > 0)
                {
                    
                    SM.UpdateData(CsGlobals.myCurrentCar.MountedUltUpName, -1);
                    if (count == 1)
                        CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.current).mountedUltUpName = string.Empty;
                }
                else
                    CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.current).mountedUltUpName = string.Empty;
            }
            // The car list is saved only after both unmount checks, and the room name is then
            // recorded so the next join into this room skips charging.
            CsGlobals.SaveBoughtCars();
            CsGlobals.LastRoomPlayer = PhotonNetwork.room.name;
        }
	}

	void OnCreatedRoom()
	{

		Debug.Log("OnCreatedRoom");
        // A one-player room outside dev mode is hidden and closed so no one else can find it. It
        // is set to Single mode and loads its "MP" map at once.
        if (!CsGlobals.isDevMode&&PhotonNetwork.room.maxPlayers==1)
        {
			PhotonNetwork.room.visible = false;
			PhotonNetwork.room.open = false;
            CsGlobals.myCurrentGameMode = CsGlobals.GameMode.Single;
            PhotonNetwork.LoadLevel((PhotonNetwork.room.customProperties["MP"]).ToString());

        }
		// The master restamps StartTime with the server time when it creates the room.
		if (PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{RoomProperty.StartTime,PhotonNetwork.time}});
		}

	}


	void OnLevelWasLoaded(int level)
	{
		// PUN's LoadLevel pauses the message queue while the scene loads. This resumes it once the
		// new level is ready.
		PhotonNetwork.isMessageQueueRunning = true;
	}

	void OnDisconnectedFromPhoton()
	{
		Debug.Log ("something disconected us...");
		// Any disconnect outside MainMenu sends the player back to it.
		if (Application.loadedLevelName!="MainMenu")
			Application.LoadLevel("MainMenu");

	}

	// This's event from Photon Network
	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		if(IsHost)
			return;
		Debug.LogWarning("OnFailedToConnectToPhoton: " + cause);
	}

	// This's event from Photon Network
	void OnConnectionFail(DisconnectCause cause)
	{
		if(IsHost)
			return;
		Debug.LogWarning("OnConnectionFail: " + cause);
	}

	void OnPhotonPlayerConnected()
	{
		// Outside dev mode, only the master client reacts to arrivals.
		if(!CsGlobals.isDevMode)
		{

			Debug.Log("new player connected and here " + PhotonNetwork.room.playerCount + " players...");

			if (PhotonNetwork.isMasterClient)
			{
				
				// start battle on full room
				if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
				{
					PhotonNetwork.room.open = false;
					PhotonNetwork.room.visible = false;
					// A room that fills before its map is chosen below gets one now, before the start.
					if ((string)PhotonNetwork.room.customProperties[RoomProperty.GameCurMap] == string.Empty)
						ChoiceOfLoaction ();
					// The event reaches the other clients, so the master also calls StartBattle
					// itself.
					PhotonNetwork.RaiseEvent (MultiplayerConnector.startBattleEvent, null, true, null);
					Debug.Log("should start...");
					StartBattle ();
				}

				// select a random map
				if (PhotonNetwork.room.playerCount > 1 && CsGlobals.nameCurLevel == string.Empty)
				{
					ChoiceOfLoaction ();
				}
			}

		}
	}

	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{

        if (PhotonNetwork.room.customProperties.ContainsKey("MP"))
        {
			CsGlobals.nameCurLevel = (string)PhotonNetwork.room.customProperties["MP"];
		 }

	}
		
	/// <summary>
	/// Creates a room when no open room for the current mode exists. At least one battle area must
	/// support that mode, because the area is indexed from the filtered list.
	/// </summary>
	void OnPhotonRandomJoinFailed (){
		Debug.Log ("create own room on fail");
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();

        List<CsGlobals.BattleArea> mList = CsGlobals.battleAreaList.FindAll(x => x.availableGameModes.Contains(CsGlobals.myCurrentGameMode)  );

		// Random.Range with int bounds excludes the maximum, so with 4 areas it picks index 0 to
		// 3.
		CsGlobals.BattleArea cBA = mList[Random.Range(0,mList.Count)];

        CsGlobals.nameCurLevel = cBA.name;
        roomOptions.maxPlayers = cBA.maxPlayer;

		roomOptions.isOpen = true;
		roomOptions.isVisible = true;
		Debug.Log("PhotonNetwork.time start " + PhotonNetwork.time);
		roomOptions.customRoomProperties.Add(RoomProperty.StartTime, PhotonNetwork.time);
		roomOptions.customRoomProperties.Add(RoomProperty.RedScore, 0);
		roomOptions.customRoomProperties.Add(RoomProperty.BlueScore, 0);
        // Deathmatch fixes the map and EASY difficulty at creation. Other modes leave GameCurMap
        // empty so that ChoiceOfLoaction chooses the map and difficulty later.
        if (CsGlobals.myCurrentGameMode == CsGlobals.GameMode.Deathmatch)
        {
            roomOptions.customRoomProperties.Add(RoomProperty.GameCurMap, CsGlobals.nameCurLevel);
            roomOptions.customRoomProperties.Add(RoomProperty.Difficult, (int)CsGlobals.DMode.EASY);
        }
        else
        {
            roomOptions.customRoomProperties.Add(RoomProperty.GameCurMap, string.Empty);
            roomOptions.customRoomProperties.Add(RoomProperty.Difficult, (int)CsGlobals.DMode.HARD);
        }
		roomOptions.customRoomProperties.Add(RoomProperty.GameCurMode, CsGlobals.myCurrentGameMode);
        // Only Mode (C1) is exposed to the lobby, which matches the "C1 = mode" filter built in
        // enterBattleQueue.
        roomOptions.customRoomProperties.Add(RoomProperty.Map, CsGlobals.nameCurLevel);
		roomOptions.customRoomProperties.Add(RoomProperty.Mode, CsGlobals.myCurrentGameMode);
		roomOptions.customRoomProperties.Add(RoomProperty.AddBots, false);
		roomOptions.customRoomPropertiesForLobby = new string[1]{RoomProperty.Mode};
		TypedLobby SqlLobby = new TypedLobby (lobbyName, LobbyType.SqlLobby);
		// A null name lets the server assign the room name.
		PhotonNetwork.CreateRoom(null, roomOptions,SqlLobby);
	}


	public static MultiplayerConnector instance;

	public static MultiplayerConnector Instance
	{
		get
		{
			// The first access creates or finds the connector object.
			if (instance == null) CreateInstance();

			return instance;
		}
	}

	public static void CreateInstance()
	{
		if (instance == null)
		{
			// An existing object named MultiplayerConnector is reused before a new one is created.
			GameObject go = GameObject.Find("MultiplayerConnector");
			if (go == null)
			{
				go = new GameObject("MultiplayerConnector");
				go.AddComponent<MultiplayerConnector>();
			}
			instance = go.GetComponent<MultiplayerConnector>();
		}
	}

	void OnEvent(byte eventcode,object content,int senderid)
	{
		// Only the battle-start code is handled, and the event content and sender are ignored.
		if (eventcode == startBattleEvent)
		{
			StartBattle ();
		}
	}

	/// <summary>
	/// Runs on the master only. With more players it chooses from every area for the mode. Alone,
	/// it chooses only from areas with bots and sets AddBots. It then writes the map, room id and
	/// difficulty as separate property updates.
	/// </summary>
	private void ChoiceOfLoaction()
	{
		if (PhotonNetwork.isMasterClient)
		{
           
			var battleArea = 
				(PhotonNetwork.room.playerCount > 1)
				? CsGlobals.battleAreaList.FindAll(p => p.availableGameModes.Contains(CsGlobals.myCurrentGameMode))              
				: CsGlobals.battleAreaList.FindAll(p => p.availableGameModes.Contains(CsGlobals.myCurrentGameMode) && p.botsAvailable == true);

			if (PhotonNetwork.room.playerCount <= 1)
				PhotonNetwork.room.SetCustomProperties (new ExitGames.Client.Photon.Hashtable(){{RoomProperty.AddBots, true}});
		  
	        var battle = battleArea[Random.Range(0, battleArea.Count)];
	        PhotonNetwork.room.SetCustomProperties (new ExitGames.Client.Photon.Hashtable(){{RoomProperty.GameCurMap,battle.name}});
			PhotonNetwork.room.SetCustomProperties (new ExitGames.Client.Photon.Hashtable(){{RoomProperty.IDRoom,SM.room}});

			var diff = 0;
			if(CsGlobals.HeroicMode)
				diff = (int)CsGlobals.DMode.HERO;
			else
			{
				// A difficulty outside EASY, MEDIUM and HARD leaves diff at 0. With more than one
				// player the difficulty is always HARD, so a solo EASY stays EASY but two players
				// get HARD.
				switch(CsGlobals.myOptions.ModeDifficult)
				{
				case CsGlobals.DMode.EASY:
					diff =(int)CsGlobals.DMode.EASY;
					break;
				case CsGlobals.DMode.MEDIUM:
					diff =(int)CsGlobals.DMode.MEDIUM;
					break; 
				case CsGlobals.DMode.HARD:
					diff =(int)CsGlobals.DMode.HARD;
					break; 
				}
			}
			if (PhotonNetwork.room.playerCount > 1)
				diff = (int)CsGlobals.DMode.HARD;

            PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { RoomProperty.Difficult, diff } });
			// Setting the local name keeps the empty-map check in OnPhotonPlayerConnected from
			// choosing a map again.
			CsGlobals.nameCurLevel = battle.name ;
			Debug.Log("should start...");
		}

	}

	public void StartBattleTimer()
	{
		PhotonNetwork.room.open = false;
		PhotonNetwork.room.visible = false;

		// The map is chosen only when none is known locally. The map is then read back from the
		// room property, not from the local name.
		if (CsGlobals.nameCurLevel == string.Empty)
			ChoiceOfLoaction ();
		
		CsGlobals.nameCurLevel = (string)PhotonNetwork.room.customProperties[RoomProperty.GameCurMap];

		Debug.Log("CsGlobals.nameCurLevel" + CsGlobals.nameCurLevel);
		PhotonNetwork.LoadLevel(CsGlobals.nameCurLevel);
	}

	public void StartBattle()
	{
		// Runs on the master directly and on other clients through OnEvent, and each loads the map
		// stored in GameCurMap.
		CsGlobals.nameCurLevel = (string)PhotonNetwork.room.customProperties[RoomProperty.GameCurMap];
		Debug.Log(" Current Map " + CsGlobals.nameCurLevel);
		PhotonNetwork.LoadLevel(CsGlobals.nameCurLevel);
	}

	public void enterBattleQueue()
	{
		Debug.Log("room?");
		// Does nothing while already in a room.
		if (PhotonNetwork.room != null)
			return;
		Debug.Log("no room...");
		string sqlLobbyFilter = string.Empty;
		
		
		TypedLobby SqlLobby = new TypedLobby (lobbyName, LobbyType.SqlLobby);
		// The filter compares the lobby column C1 with the mode as an int, so mode 2 gives "C1 =
		// 2".
		sqlLobbyFilter += "C1 = " + (int)CsGlobals.myCurrentGameMode;
		Debug.Log(sqlLobbyFilter);
		// The join is asynchronous. Success arrives in OnJoinedRoom and failure in
		// OnPhotonRandomJoinFailed, so the room logged next is still empty.
		PhotonNetwork.JoinRandomRoom(null, default(byte), default(MatchmakingMode), SqlLobby, sqlLobbyFilter);
		Debug.Log (PhotonNetwork.room);
	}

	void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}
	
}
