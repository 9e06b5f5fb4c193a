/*
 * Round state for capture-the-flag, read from the Photon room properties BS and RS (blue and red
 * captures) and ST (the network time the round started). A round ends when either team reaches
 * TotalFlagCaptures or when TotalRoundTime seconds have passed since ST. While a round is
 * finished, Update freezes the game with timeScale 0. After more than two real seconds, the master
 * client can restart with any key. RestartRound zeroes both scores, stamps a new start time and
 * respawns every car.
 */
using UnityEngine;
using System.Collections;

public class CaptureTheFlagGamemode : MonoBehaviour
{

    public const float TotalRoundTime = 300.0f;
    public const int TotalFlagCaptures = 5;

    /// <summary>
    /// Unscaled seconds spent in the finished state. Real time is used because scaled time stops
    /// once timeScale is 0.
    /// </summary>
    private float m_EndRoundTime;
    private float m_LastRealTime;

    private void Update()
    {
        if (IsRoundFinished())
        {
            Time.timeScale = 0;
            // Time.deltaTime would be 0 here, so the real-time delta since the previous frame is
            // added instead. For example, 120 frames at 60 fps add about 2 seconds.
            m_EndRoundTime += Time.realtimeSinceStartup - m_LastRealTime;

            if (PhotonNetwork.isMasterClient && Input.anyKeyDown && m_EndRoundTime > 2)
            {
                RestartRound();
            }
        }
        else
        {
            Time.timeScale = 1;
            m_EndRoundTime = 0;
        }

        // Stored in both branches, so the first finished frame adds only one frame's delta.
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    private void RestartRound()
    {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        properties.Add("BS", 0);
        properties.Add("RS", 0);
        // Writing the current network time into ST restarts the clock that IsRoundFinished reads,
        // so elapsed time drops back to about zero.
        properties.Add("ST", PhotonNetwork.time);
        PhotonNetwork.room.SetCustomProperties(properties);

        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
        for (int i = 0; i < cars.Length; ++i)
        {
            Car car = cars[i].GetComponent<Car>();
            if (car != null)
                car.SendRespawn();
        }
    }

    public float GetEndRoundTime()
    {
        return m_EndRoundTime;
    }

    public bool IsRoundFinished()
    {
        int FlagsCapturedByBlue = 0;
        int FlagsCapturedByRed = 0;
        // Without a room or an ST property, elapsed time falls back to seconds since the level
        // loaded.
        double GameStartTime = Time.timeSinceLevelLoad;

        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey("BS"))
                FlagsCapturedByBlue = (int)PhotonNetwork.room.customProperties["BS"];
            if (PhotonNetwork.room.customProperties.ContainsKey("RS"))
                FlagsCapturedByRed = (int)PhotonNetwork.room.customProperties["RS"];
            if (PhotonNetwork.room.customProperties.ContainsKey("ST"))
                GameStartTime = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties["ST"];
        }

        return FlagsCapturedByBlue >= TotalFlagCaptures || FlagsCapturedByRed >= TotalFlagCaptures || GameStartTime >= TotalRoundTime;
    }

    public Team GetWinningTeam()
    {
        int FlagsCapturedByBlue = 0;
        int FlagsCapturedByRed = 0;
        double GameStartTime = Time.timeSinceLevelLoad;

        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey("BS"))
                FlagsCapturedByBlue = (int)PhotonNetwork.room.customProperties["BS"];
            if (PhotonNetwork.room.customProperties.ContainsKey("RS"))
                FlagsCapturedByRed = (int)PhotonNetwork.room.customProperties["RS"];
            if (PhotonNetwork.room.customProperties.ContainsKey("ST"))
                GameStartTime = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties["ST"];
        }

        // The capture limit is checked before the time limit. At time-out, equal scores fall
        // through to Team.None.
        if (FlagsCapturedByBlue >= TotalFlagCaptures)
        {
            return Team.Blue;
        }
        else if (FlagsCapturedByRed >= TotalFlagCaptures)
        {
            return Team.Red;
        }
        else if (GameStartTime >= TotalRoundTime)
        {
            if (FlagsCapturedByBlue > FlagsCapturedByRed)
            {
                return Team.Blue;
            }
            else if (FlagsCapturedByRed > FlagsCapturedByBlue)
            {
                return Team.Red;
            }
        }

        return Team.None;
    }

}
