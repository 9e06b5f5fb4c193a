/*
 * Plays whole battles in each game mode: it enters them through Battle.Enter or Arms.Enter, drives
 * bots, kills and scores, and follows a round to its end. Helpers read kills and server stats and
 * set room custom properties. UntilMenu steps a session until the round's end has reloaded the
 * Menu. The round-end tests check that battles, wins, losses and kills reach the local user's
 * SocialData.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>The game modes as a player queues for them, and the round's end that takes the results to the server and the player back to the Menu.</summary>
public class ModeTests
{
	/// <summary>
	/// Clicks the mode window and the mode's button, then any further steps, all before the steps
	/// of Battle.Enter.
	/// </summary>
	static Session Enter(string mode, params string[] more) { return Battle.Enter(new[] { "click UIRoot/MainWnd/ModeWndButton", "click UIRoot/ModeWnd/" + mode + "Btn" }.Concat(more).ToArray()); }
	/// <summary>
	/// Bots keep kills in BotKillCount and the player in KillCount, so team sums must read the
	/// right one.
	/// </summary>
	static int Kills(Car c) { return c.isBot ? c.BotKillCount : c.KillCount; }
	static SocialData Stats { get { return SocialManager.Instance.SocialData[SocialManager.Instance.UserId]; } }
	/// <summary>
	/// Only the one key is sent, and the room's other properties are left as they are.
	/// </summary>
	static void SetRoom(string key, object value) { PhotonNetwork.room.SetCustomProperties(new Hashtable { { key, value } }); }

	/// <summary>Runs until the round's end has brought the Menu back and its statistics in.</summary>
	static void UntilMenu(Session s)
	{
		// Steps five frames at a time until the Menu is loaded, then two more so the results can
		// arrive.
		s.Until(() => Application.loadedLevelName == "Menu", "frames 5");
		s.Run("frames 2");
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void DeathmatchBotsDriveToPickupsShootThePlayerAndEachOtherFireUltimatesDieAndRespawn()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			Car[] bots = Battle.Bots;
			Vector3[] start = bots.Select(b => b.transform.position).ToArray();
			bool specFired = false, ultFired = false, botShotBot = false, botShotMe = false;
			var rounds = new System.Collections.Generic.Dictionary<WeaponSetup, float>();
			// This is polled after each simulated second until all four events are seen and the
			// player has taken damage.
			s.Until(() =>
			{
				foreach (WeaponSetup w in bots.Where(b => b.objSpecWeapon != null).Select(b => b.objSpecWeapon.GetComponent<WeaponSetup>()).Where(w => w != null))
				{
					// The first cartridge count seen for each spec weapon is kept, so a later
					// lower count means that weapon fired.
					if (!rounds.ContainsKey(w)) rounds[w] = w.m_numberRoundsCartridge;
					specFired |= w.m_numberRoundsCartridge < rounds[w];
				}
				ultFired |= bots.Any(b => b.GetComponent<CarUlt>().rechargeTime > 0f);
				botShotBot |= bots.Any(b => b.forwardTarget != null && b.forwardTarget.GetComponent<Car>().isBot);
				botShotMe |= bots.Any(b => b.forwardTarget == me.gameObject);
				return specFired && ultFired && botShotBot && botShotMe && me.DamageRecived > 0f;
			}, "wait 1");
			// At least 5 bots must end more than 20 units from where they started.
			Assert.True(Enumerable.Range(0, bots.Length).Count(i => Vector3.Distance(start[i], bots[i].transform.position) > 20f) >= 5);
			Assert.Contains(bots, b => b.SpecWeapon != TypeSpecWeapon.NONE);
			// A bot's deadly hit on another: the victim blows up, counts for the killer and drives again from a spawn point.
			Car killer = bots[0], victim = bots[1];
			int kills = killer.BotKillCount;
			// Ten times the victim's health is always a deadly hit.
			victim.DealDamage(victim.Health * 10f, Elements.Prime, killer, ClassWeapons.Firearms, killer.objBaseWeapon.name);
			Assert.True(victim.isDead);
			Assert.Equal(kills + 1, killer.BotKillCount);
			Assert.Contains(victim.NickName + " was killed by " + killer.NickName, Battle.Feed);
			s.Until(() => !victim.isDead, "frames 2");
			Assert.Equal(victim.MaxHealth, victim.Health);
			// The victim respawns at full health, exactly on one of the spawner's NoneSpawns
			// points.
			Assert.Contains(Object.FindObjectOfType<PlayerSpawner>().NoneSpawns, p => p.position == victim.transform.position);
			s.Run("wait 1");
			// A second after respawning, the victim is moving again.
			Assert.NotEqual(Vector3.zero, victim.GetComponent<Rigidbody>().velocity);
		}
	}

	[Fact]
	public void ABotWhoseTargetIsGoneTakesTheNearestCarLeftThoughItIsFartherAway()
	{
		using (Session s = Arms.Enter())
		{
			// The chosen bot has no target yet; the other one is moved 6 units to its right.
			Car bot = Battle.Bots.First(b => b.GetComponent<BotMoveAI>().curentTarget == null), near = Battle.Bots.First(b => b != bot);
			BotMoveAI ai = bot.GetComponent<BotMoveAI>();
			near.transform.position = bot.transform.position + bot.transform.right * 6f;
			// Getting a homing missile makes the bot pick a target, and with the car close by that
			// target is it.
			bot.SendWeapon(TypeSpecWeapon.HomingMissile, 5, PhotonNetwork.time);
			s.Run("frames 2");
			Assert.Same(near.gameObject, ai.curentTarget);
			PhotonNetwork.Destroy(near.gameObject);
			s.Run("frames 2");
			// The new target is the closest car left, compared by distance to the bot; Unity's ==
			// is used because the target may be a destroyed object.
			GameObject nearest = Object.FindObjectsOfType<Car>().Where(c => c != bot).OrderBy(c => Vector3.Distance(c.transform.position, bot.transform.position)).First().gameObject;
			Assert.True(ai.curentTarget == nearest);
		}
	}

	[Fact]
	public void ABotOnItsRandomPointGoalDrivesToOnePointUntilItIsThere()
	{
		using (Session s = Arms.Enter())
		{
			Car bot = Battle.Bots[0];
			NavMeshAgent agent = bot.GetComponentInChildren<NavMeshAgent>();
			// The goal is estimated as the agent's position moved along its desired direction by
			// its remaining distance.
			System.Func<Vector3> goal = () => agent.transform.position + agent.desiredVelocity.normalized * agent.remainingDistance;
			// Held still far behind the player, with no health kits to go for (as on the training ground): after 60 s with a spec weapon its goal is a random point.
			foreach (Car b in Battle.Bots) b.SendStunOn(90f);
			bot.transform.position = Battle.Me.transform.position - Battle.Me.transform.forward * 300f;
			bot.GetComponent<BotMoveAI>().HealthPickups = new System.Collections.Generic.List<GameObject>();
			bot.SendWeapon(TypeSpecWeapon.HomingMissile, 5, PhotonNetwork.time);
			// 61 seconds goes past the 60 s after which the goal turns into a random point.
			s.Run("wait 61");
			Vector3 first = goal();
			s.Run("frames 10");
			// Ten frames later the goal has moved less than 0.1, so the bot keeps to one point and
			// does not pick another.
			Assert.True(Vector3.Distance(first, goal()) < 0.1f);
		}
	}

	[Fact]
	public void TheTeamGameSplitsTheRoomIntoTwoTeamsAtTheirSpawnPointsShowsThePingAndScoresTheKills()
	{
		using (Session s = Enter("TDM"))
		{
			Car[] cars = Object.FindObjectsOfType<Car>();
			PlayerSpawner spawner = Object.FindObjectOfType<PlayerSpawner>();
			GamemodeCommandGame mode = (GamemodeCommandGame)GamemodeManager.CurrentGamemode;
			Assert.Equal("City", Application.loadedLevelName);
			// Eight cars split 4 and 4, and each one is within 50 units of its own team's spawn
			// root.
			Assert.Equal(4, cars.Count(c => c.Team == Team.Red));
			Assert.Equal(4, cars.Count(c => c.Team == Team.Blue));
			Assert.All(cars, c => Assert.True(Vector3.Distance(c.transform.position, (c.Team == Team.Red ? spawner.RedSpawn : spawner.BlueSpawn).transform.position) < 50f));
			Assert.Contains("  Ping: 30", GUI.lines);
			Car me = Battle.Me, red = Battle.Bots.First(b => b.Team == Team.Red), blue = Battle.Bots.First(b => b.Team == Team.Blue);
			int redScore = mode.GetTeamScore(Team.Red), blueScore = mode.GetTeamScore(Team.Blue);
			// Deadly hits: a red bot's on a blue one, then the player's on it again once it is back.
			blue.DealDamage(blue.Health * 10f, Elements.Prime, red, ClassWeapons.Firearms, red.objBaseWeapon.name);
			// The red bot's kill adds 1 to red, and the player's kill after the respawn makes it
			// 2, so the player is on red.
			Assert.Equal(redScore + 1, mode.GetTeamScore(Team.Red));
			s.Until(() => !blue.isDead, "frames 5");
			blue.DealDamage(blue.Health * 10f, Elements.Prime, me, ClassWeapons.Firearms, me.objBaseWeapon.name);
			Assert.Equal(redScore + 2, mode.GetTeamScore(Team.Red));
			Assert.Equal(blueScore, mode.GetTeamScore(Team.Blue));
			// Each team's score equals the sum of its cars' kills, counted as Kills counts them.
			foreach (Team team in new[] { Team.Red, Team.Blue })
				Assert.Equal(cars.Where(c => c.Team == team).Sum(c => Kills(c)), mode.GetTeamScore(team));
		}
	}

	[Fact]
	public void InTheTeamGameABotDoesNotAimThroughATeammateAtTheEnemyBehindIt()
	{
		using (Session s = Enter("TDM"))
		{
			Car bot = Battle.Bots.First(b => b.Team == Team.Red), mate = Battle.Bots.First(b => b.Team == Team.Red && b != bot), enemy = Battle.Bots.First(b => b.Team == Team.Blue);
			Vector3 at = bot.transform.position, ahead = bot.transform.forward;
			// Every car is stunned and stopped, and all but the aiming bot are moved 200 units
			// behind it.
			foreach (Car car in Object.FindObjectsOfType<Car>())
			{
				car.SendStunOn(30f);
				car.GetComponent<Rigidbody>().velocity = Vector3.zero;
				if (car != bot) car.transform.position = at - ahead * 200f;
			}
			mate.transform.position = at + ahead * 10f;
			// The teammate 10 units ahead and the enemy 40 units ahead stand on one line, so the
			// enemy is hidden behind the teammate.
			enemy.transform.position = at + ahead * 40f;
			s.Run("frames 2");
			// With the teammate in the way, the bot has no aim target.
			Assert.True(bot.autocannonAimTarget == null);
			// Moving the teammate 10 units aside clears the line, and the enemy becomes the
			// target.
			mate.transform.position += bot.transform.right * 10f;
			s.Run("frames 2");
			Assert.Same(enemy.gameObject, bot.autocannonAimTarget);
		}
	}

	[Fact]
	public void TheTeamWithMoreKillsWinsAndTheTeamRoundEndsAtItsTimeWithTheWinOnTheServer()
	{
		using (Session s = Enter("TDM"))
		{
			GamemodeCommandGame mode = (GamemodeCommandGame)GamemodeManager.CurrentGamemode;
			Car me = Battle.Me, red = Battle.Bots.First(b => b.Team == Team.Red), blue = Battle.Bots.First(b => b.Team == Team.Blue);
			me.KillCount = 2;
			red.BotKillCount = 1;
			blue.BotKillCount = 3;
			// Red's 2 + 1 = 3 against blue's 3 gives no winner; blue's 4 wins; then the player's
			// 40 gives red 41.
			Assert.Equal(Team.None, mode.GetWinningTeam());
			blue.BotKillCount = 4;
			Assert.Equal(Team.Blue, mode.GetWinningTeam());
			me.KillCount = 40;
			Assert.Equal(Team.Red, mode.GetWinningTeam());
			// The room's start time as if the round began a second short of its time.
			SetRoom(RoomProperty.StartTime, PhotonNetwork.time - GamemodeCommandGame.TotalRoundTime + 1);
			s.Run("frames 2");
			// Two frames later the round, with one second left, is still running.
			Assert.False(mode.IsRoundFinished());
			UntilMenu(s);
			Assert.Equal(1, Stats.Battles);
			Assert.Equal(1, Stats.Wins);
			// The player's 40 kills, the battle and the red win reach the server stats.
			Assert.Equal(40, Stats.Kills);
		}
	}

	[Fact]
	public void CaptureTheFlagPlaysOnCanyonAndItsRoundEndsWhenATeamHasTheCapturesWithTheLossOnTheServer()
	{
		// The seeded queue gives City first; a second room of the team mode gets Canyon.
		using (Session s = Enter("TDM", "click UIRoot/BattleButton", "frames 3", "click UIRoot/LeaveQueueButton", "frames 3"))
		{
			Assert.Equal("Canyon", Application.loadedLevelName);
			Assert.NotNull(Object.FindObjectOfType<CaptureTheFlagGamemode>());
			Assert.True(GamemodeManager.CurrentGamemode.IsUsingTeams());
			Assert.Equal(Team.Red, Battle.Me.Team);
			// One capture short of the total keeps the round going, so the scene is still Canyon.
			SetRoom(RoomProperty.BlueScore, CaptureTheFlagGamemode.TotalFlagCaptures - 1);
			s.Run("frames 5");
			Assert.Equal("Canyon", Application.loadedLevelName);
			SetRoom(RoomProperty.BlueScore, CaptureTheFlagGamemode.TotalFlagCaptures);
			UntilMenu(s);
			// Once back in the Menu, time runs at normal speed again and the red loss is counted
			// in Lesions.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, Stats.Battles);
			Assert.Equal(1, Stats.Lesions);
		}
	}

	[Fact]
	public void TheMasterRestartsTheEndedCaptureTheFlagRoundWithAKeyAndEveryCarDrivesAgainFromItsSpawnPoints()
	{
		using (Session s = Enter("TDM", "click UIRoot/BattleButton", "frames 3", "click UIRoot/LeaveQueueButton", "frames 3"))
		{
			// The manager's own round end takes the player back to the Menu; without it the round waits for the master's key.
			Object.FindObjectOfType<GamemodeManager>().enabled = false;
			PlayerSpawner spawner = Object.FindObjectOfType<PlayerSpawner>();
			Car me = Battle.Me;
			// The player is moved away from the red spawn points so the restart can be seen to
			// bring the car back.
			me.transform.position = new Vector3(0f, 0.5f, 300f);
			SetRoom(RoomProperty.BlueScore, CaptureTheFlagGamemode.TotalFlagCaptures);
			s.Run("frames 110");
			// After 110 frames the ended round has paused time, with timeScale at 0.
			Assert.Equal(0f, Time.timeScale);
			s.Run("key Space");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, PhotonNetwork.room.customProperties[RoomProperty.BlueScore]);
			// Space resumes time, sets the blue score back to 0 and puts the player within 1 unit
			// of a red spawn point.
			Assert.Contains(spawner.RedSpawns, p => Vector3.Distance(p.position, me.transform.position) < 1f);
		}
	}

	[Theory]
	[InlineData(5, 0, 0, true, Team.Blue)]
	[InlineData(0, 5, 0, true, Team.Red)]
	[InlineData(5, 5, 0, true, Team.Blue)]
	[InlineData(4, 1, 0, false, Team.None)]
	[InlineData(1, 4, 300, true, Team.Red)]
	[InlineData(2, 2, 300, true, Team.None)]
	public void CaptureTheFlagEndsAtItsCapturesOrItsTimeAndTheTeamWithMoreCapturesWins(int blue, int red, double elapsed, bool finished, Team winner)
	{
		using (var s = new Session())
		{
			// As in the component tests, the reset clears the started game before a one-player
			// room carries the scores and a start time moved back by the elapsed seconds.
			Engine.Reset();
			PhotonNetwork.ResetServer();
			PhotonNetwork.ConnectUsingSettings("1");
			s.Run("frames 2");
			PhotonNetwork.CreateRoom(null, new RoomOptions { maxPlayers = 1, customRoomProperties = new Hashtable { { RoomProperty.BlueScore, blue }, { RoomProperty.RedScore, red }, { RoomProperty.StartTime, PhotonNetwork.time - elapsed } } }, null);
			s.Run("frames 2");
			// The mode reads its scores and start time from the room's properties at once, with no
			// frame run.
			CaptureTheFlagGamemode flags = new GameObject("Mode").AddComponent<CaptureTheFlagGamemode>();
			Assert.Equal(finished, flags.IsRoundFinished());
			Assert.Equal(winner, flags.GetWinningTeam());
		}
	}

	[Fact]
	public void TheDeathmatchRoundEndsAtItsTimeAndThePlayersKillsAndWinReachTheServerBackInTheMenu()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me, bot = Battle.Bots[0];
			string gun = me.objBaseWeapon.name;
			bot.DealDamage(bot.Health * 10f, Elements.Prime, me, ClassWeapons.Firearms, gun);
			// One deadly hit from the player counts one kill for the player.
			Assert.Equal(1, me.KillCount);
			// A 2-second round ends soon, and the battle's result goes to the server.
			GamemodeManager.CurrentGamemode.RoundTime = 2f;
			UntilMenu(s);
			Assert.Equal(1, Stats.Battles);
			Assert.Equal(1, Stats.Kills);
			// The kill is also counted under the player's weapon name in WeaponsKills.
			Assert.Equal(1, Stats.WeaponsKills[gun]);
			// No car has more kills than the player's one.
			Assert.Equal(1, Stats.Wins);
			// The header's level label shows the server's PlayerLevel padded to two digits.
			Assert.Equal(Stats.PlayerLevel.ToString("00"), s.Text("UIRoot/HeaderPanel/Header/USER/USER/UserLevel"));
		}
	}
}
