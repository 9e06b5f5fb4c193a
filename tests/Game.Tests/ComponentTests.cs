/*
 * Drives single game components in a started session whose menu objects and Photon server state
 * have been reset. Each test builds only the objects a component needs: game mode managers, a room
 * with spawners and car prefabs, or a training target. It then steps frames or seconds with
 * Session.Run and checks the outcome. CsGlobals.myCurrentGameMode is static, so a test that
 * changes it sets it back before leaving.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>A started game emptied of the menu's objects, with Photon back at its start.</summary>
	static Session Fresh()
	{
		// The Session is made first and reset afterwards, so the reset clears the objects that
		// starting the game created.
		var s = new Session();
		Engine.Reset();
		PhotonNetwork.ResetServer();
		return s;
	}

	[Fact]
	public void TheSceneModeIsAPlainDeathmatchUnlessTheMatchIsATeamGame()
	{
		using (var s = Fresh())
		{
			CsGlobals.myCurrentGameMode = CsGlobals.GameMode.Deathmatch;
			new GameObject("GamemodeManager").AddComponent<GamemodeManager>();
			GamemodeBase mode = GamemodeManager.CurrentGamemode;
			// With a one-second round, the round is not finished after one frame, and "wait 1"
			// brings it to its end.
			mode.RoundTime = 1f;
			s.Run("frames 1");
			Assert.Equal(Gamemode.deathmatch, mode.GetGamemodeType());
			Assert.False(mode.IsUsingTeams());
			Assert.False(mode.IsRoundFinished());
			s.Run("wait 1");
			Assert.True(mode.IsRoundFinished());

			CsGlobals.myCurrentGameMode = CsGlobals.GameMode.TDM;
			// A second manager, made while the global mode is TDM, replaces what CurrentGamemode
			// returns; the asserts read that new mode.
			new GameObject("TeamGame").AddComponent<GamemodeManager>();
			Assert.Equal(Gamemode.CommandGame, GamemodeManager.CurrentGamemode.GetGamemodeType());
			Assert.True(GamemodeManager.CurrentGamemode.IsUsingTeams());
			// The global mode is put back to Deathmatch so later tests in the same process start
			// from it.
			CsGlobals.myCurrentGameMode = CsGlobals.GameMode.Deathmatch;
		}
	}

	/// <summary>
	/// The room holds 3 players and the local player takes one seat, so with the flag set the bots
	/// fill the other 3 - 1 = 2 seats. Without the flag, no bot is made.
	/// </summary>
	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 2)]
	public void BotsFillTheRoomOnlyWhenItsAddBotsFlagIsSet(bool addBots, int bots)
	{
		using (var s = Fresh())
		{
			PhotonNetwork.ConnectUsingSettings("1");
			// The two frames let the connection finish before the room is created.
			s.Run("frames 2");
			PhotonNetwork.CreateRoom(null, new RoomOptions { maxPlayers = 3, customRoomProperties = new Hashtable { { RoomProperty.AddBots, addBots } } }, null);
			s.Run("frames 2");
			// Each car name gets a factory, so spawning any car by name builds an object tagged
			// Car with the components the spawners read and a Weapons child.
			foreach (CsGlobals.Car car in CsGlobals.carList)
				Engine.RegisterPrefab(car.name, () =>
				{
					var go = new GameObject("Car", typeof(PhotonView), typeof(Rigidbody), typeof(RCCCarControllerV2), typeof(Car)) { tag = "Car" };
					new GameObject("Weapons").transform.parent = go.transform;
					return go;
				});
			new GameObject("GamemodeManager").AddComponent<GamemodeManager>();
			PlayerSpawner spawner = new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
			spawner.gameObject.AddComponent<BotSpawner>();
			// All three team spawn roots share one object, so cars use the same points whatever
			// team the mode gives them.
			spawner.RedSpawn = spawner.BlueSpawn = spawner.NoneSpawn = new GameObject("Spawns");
			for (int i = 1; i <= 4; i++)
				new GameObject("Spawn").transform.parent = spawner.NoneSpawn.transform;
			// This places the four points at x = 50, 100, 150 and 200, which is more points than
			// the room's 3 cars need.
			for (int i = 0; i < 4; i++)
				spawner.NoneSpawn.transform.GetChild(i).position = new Vector3(50f * (i + 1), 0f, 0f);
			s.Run("frames 3");
			Assert.Equal(bots, Object.FindObjectsOfType<BotMoveAI>().Length);
			// Bots are counted two ways: by their BotMoveAI components and by the cars flagged
			// isBot in the spawner's Targets list.
			Assert.Equal(bots, spawner.GetComponent<BotSpawner>().Targets.FindAll(t => t.GetComponent<Car>().isBot).Count);
		}
	}

	[Fact]
	public void ATrainingTargetDrivesOnToTheNextSpawnPointUntilItIsHit()
	{
		using (var s = Fresh())
		{
			TargetControl control = new GameObject("TargetSpawner").AddComponent<TargetControl>();
			// The control is disabled so it does not run on its own, and the target only reads its
			// spawn points.
			control.enabled = false;
			control.spawnPoints = new[] { new GameObject("A").transform, new GameObject("B").transform };
			control.spawnPoints[1].position = new Vector3(10f, 0f, 0f);
			TargetMover target = new GameObject("Target").AddComponent<TargetMover>();
			s.Run("wait 1");
			// After one second the target is at x = 5, halfway from A at 0 to B at 10, checked to
			// one decimal place.
			Assert.Equal(5f, target.transform.position.x, 1);
			target.needMove = false;
			s.Run("wait 1");
			// Once needMove is cleared, another second leaves the target at x = 5.
			Assert.Equal(5f, target.transform.position.x, 1);
		}
	}
}
