/*
 * On click, joins or creates a hidden Photon room for the battle area named "Tutorial", sized to
 * its player limit and seeded with start time, zero scores, map, mode and class settings; if no
 * such area is listed, it does nothing.
 */
using UnityEngine;
using System.Collections;

public class ClickCreateTrainig : MonoBehaviour
{
    void OnClick()
    {
        CsGlobals.BattleArea curentBattle = CsGlobals.battleAreaList.Find(x=>x.name=="Tutorial");
        if(curentBattle==null)
            return;
        RoomOptions options = new RoomOptions();
        options.maxPlayers = curentBattle.maxPlayer;
        options.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
        options.customRoomProperties.Add("ST", PhotonNetwork.time); // Start Time
        options.customRoomProperties.Add("RS", 0); // Red Score
        options.customRoomProperties.Add("BS", 0); // Blue Score
        options.customRoomProperties.Add("MP", "Tutorial"); // Map
        options.customRoomProperties.Add("MD", (int)CsGlobals.myCurrentGameMode); // Game Mode
        options.customRoomProperties.Add("AB", false); // Add Bots
        options.customRoomProperties.Add("DM", 1); // Class Mode
        options.isVisible = false;
        options.customRoomPropertiesForLobby = new string[2] { "MP", "MD" };
        // The room name joins the player name and the current level name, so the same player and
        // level land in one room.
        PhotonNetwork.JoinOrCreateRoom(PhotonNetwork.playerName + "~Server~" + CsGlobals.nameCurLevel, options, TypedLobby.Default);
    }
}
