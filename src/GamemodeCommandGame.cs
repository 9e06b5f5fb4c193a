/*
 * Runs a timed team round that ends 300 seconds after its start. Only the master client records
 * the start time at setup, and the shared room property "ST" turns that start into elapsed time.
 * Team scores are kill totals summed over the cars tagged "Car", and these totals decide the
 * winner.
 */
using UnityEngine;

public class GamemodeCommandGame : GamemodeBase
{
    public const float TotalRoundTime = 300.0f;
    public Transform RedSpawnPoint;
    public Transform BlueSpawnPoint;

    public override void OnSetup()
    {
        if (PhotonNetwork.isMasterClient)
        {
            SetRoundStartTime();
        }
    }

    public override void OnTearDown()
    {
    }

    public override Gamemode GetGamemodeType()
    {
        return Gamemode.CommandGame;
    }

    public override bool IsRoundFinished()
    {
        // Holds elapsed seconds, not a start time. Without an "ST" room property it counts from
        // level load. Otherwise it is network time minus "ST": for example, ST 100 and time 400
        // give 300, so the round is finished.
        double startTime = Time.timeSinceLevelLoad;
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("ST"))
        {
            startTime = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties["ST"];
        }

        // In the level named "Test" the round never ends.
        if (Application.loadedLevelName == "Test") return false;

        return startTime >= TotalRoundTime;
    }

    public int GetTeamScore(Team team)
    {
        var cars = GameObject.FindGameObjectsWithTag("Car");
        var score = 0;
        foreach (var c in cars)
        {
            var car = c.GetComponent<Car>();
            if (car.Team == team)
            {
                // Bots add their BotKillCount and other cars add their KillCount.
                if (car.isBot)
                    score += car.BotKillCount;
                else
                    score += car.KillCount;
            }
        }
        return score;
    }

    public Team GetWinningTeam()
    {
        var blueScore = GetTeamScore(Team.Blue);
        var redScore = GetTeamScore(Team.Red);
        if (blueScore > redScore)
            return Team.Blue;
        if (redScore > blueScore)
            return Team.Red;
        // Equal scores, including 0 against 0, give no winner.
        return Team.None;
    }

    public override bool IsUsingTeams()
    {
        return true;
    }

    public override Transform GetSpawnPoint(Team team)
    {
        // Any team other than Blue, Team.None included, gets the red spawn point.
        if (team == Team.Blue)
            return BlueSpawnPoint;
        else
            return RedSpawnPoint;
    }
}
