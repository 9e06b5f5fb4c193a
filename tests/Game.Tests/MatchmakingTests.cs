/*
 * Plays matchmaking through the UI as a player would: from the start scene to the menu, queueing
 * for a mode, the training room, and dev mode. Clicks and frame steps go through Session.Run, and
 * the results are read from PhotonNetwork's room and the CsGlobals tables.
 */
using Xunit;

/// <summary>The start, the battle queue and training, as a player clicks them.</summary>
public class MatchmakingTests
{
	/// <summary>
	/// The "scene" command answers "scene " followed by the level name; this trims the output and
	/// strips that prefix.
	/// </summary>
	static string Scene(Session s) { return s.Run("scene").Trim().Substring("scene ".Length); }

	[Fact]
	public void TheStartLogsInConnectsAndOpensTheMenuUnderTheNickname()
	{
		using (var s = new Session())
		{
			Assert.Equal("MainMenu", Scene(s));
			s.Run("frames 5");
			Assert.Equal("Menu", Scene(s));
			Assert.True(PhotonNetwork.connected);
			Assert.Equal(SocialManager.Instance.SocialData[SocialManager.Instance.UserId].NickName, PhotonNetwork.playerName);
		}
	}

	[Theory]
	[InlineData("Deathmatch")]
	[InlineData("TDM")]
	public void QueueingCreatesARoomOfTheModeAndLoadsAnAreaThatAllowsIt(string mode)
	{
		using (var s = new Session())
		{
			// The 40 frames let the menu load and the server answers arrive before the mode window
			// and the battle button are clicked.
			s.Run("frames 40", "click UIRoot/MainWnd/ModeWndButton", "click UIRoot/ModeWnd/" + mode + "Btn", "click UIRoot/BattleButton", "frames 3");
			Room room = PhotonNetwork.room;
			Assert.Equal(mode, room.customProperties[RoomProperty.Mode].ToString());
			CsGlobals.BattleArea area = CsGlobals.battleAreaList.Find(a => a.name == (string)room.customProperties[RoomProperty.Map]);
			Assert.Equal(area.maxPlayer, room.maxPlayers);
			string name = room.name;
			// A second click on the battle button keeps the same room instead of creating another.
			s.Run("click UIRoot/BattleButton", "frames 3");
			Assert.Equal(name, PhotonNetwork.room.name);
			s.Run("wait 10");
			// After 10 seconds the loaded scene is a battle area, looked up by name, whose modes
			// include the current one.
			CsGlobals.BattleArea map = CsGlobals.battleAreaList.Find(a => a.name == Scene(s));
			Assert.Contains(CsGlobals.myCurrentGameMode, map.availableGameModes);
			Assert.True(map.botsAvailable);
			Assert.Equal(true, PhotonNetwork.room.customProperties[RoomProperty.AddBots]);
		}
	}

	[Fact]
	public void TrainingIsAHiddenOnePlayerRoomOnTheTutorialMapLoadedAtOnce()
	{
		using (var s = new Session())
		{
			s.Run("frames 40", "click UIRoot/MainWnd/ModeWndButton", "click UIRoot/ModeWnd/TrainingBtn", "frames 3");
			Assert.Equal("Tutorial", Scene(s));
			Assert.False(PhotonNetwork.room.visible);
			Assert.Equal(1, PhotonNetwork.room.maxPlayers);
			Assert.Equal(CsGlobals.GameMode.Single, CsGlobals.myCurrentGameMode);
		}
	}

	[Fact]
	public void InDevModeTheRoomsMapLoadsAsSoonAsItIsJoined()
	{
		// The dev flag is given to the Session itself, before the game starts.
		using (var s = new Session(dev: true))
		{
			s.Run("frames 40", "click UIRoot/BattleButton", "frames 3");
			Assert.Equal(PhotonNetwork.room.customProperties[RoomProperty.GameCurMap], Scene(s));
		}
	}
}
