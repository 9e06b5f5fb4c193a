/*
 * Tests that drive SocialManager's TestApi buttons through typed commands in a Session, then read
 * what the server answers into the SocialManager singleton: user id, nickname, gold, item counts,
 * timers, room and statistics. Most tests start from LoggedIn, so each call runs against a
 * logged-in account. Two tests point the Session at a loopback port instead. One answers there
 * with a small HttpListener that replies only to new_level. The other leaves the port empty, so
 * values stay at their unset marks. The locale test switches CurrentCulture and puts it back in a
 * finally block.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>The server calls through TestApi's buttons, as `send SocialManager/TestApi METHOD` runs them.</summary>
public class ServerCallTests
{
	static SocialManager SM { get { return SocialManager.Instance; } }
	/// <summary>
	/// Indexed by the current UserId on every read, so after TransformUser it follows the account
	/// to its new id.
	/// </summary>
	static SocialData Me { get { return SM.SocialData[SM.UserId]; } }

	/// <summary>
	/// The returned Session is not disposed here; each caller owns it and disposes it in its using
	/// block.
	/// </summary>
	static Session LoggedIn()
	{
		var s = new Session();
		s.Run("frames 5", "send SocialManager/TestApi Login");
		return s;
	}

	/// <summary>A loopback port that nothing listens on now.</summary>
	static int FreePort()
	{
		// Port 0 lets the system pick a free ephemeral port. Stopping the probe releases it again
		// for the test to reuse.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void LoginBringsUidNicknameGoldAndItems()
	{
		using (var s = new Session())
		{
			// Read before Login so the test can prove the call replaced the id.
			string before = (string)s.Get("SocialManager", "SocialManager", "UserId");
			s.Run("frames 5", "send SocialManager/TestApi Login");
			Assert.NotEqual(before, SM.UserId);
			Assert.Equal("TestNick", Me.NickName);
			Assert.Equal(1000, SM.gold);
			Assert.Equal(1, Me.Items["Snake"]);
			Assert.True(SM.IsLogged);
		}
	}

	[Fact]
	public void BuyingChargesThePriceAndIsRefusedWhenGoldIsShort()
	{
		using (var s = LoggedIn())
		{
			// The price comes from the consumable list, not a literal. With a price of 100, for
			// example, gold must drop from 1000 to 900.
			int price = CsGlobals.consumableList.Find(c => c.name == "RepairKitStd").price;
			s.Run("send SocialManager/TestApi UpdateData");
			Assert.Equal(1000 - price, SM.gold);
			Assert.Equal(1, Me.Items["RepairKitStd"]);
			s.Run("send SocialManager/TestApi UpdateDataUse");
			Assert.Equal(0, Me.Items["RepairKitStd"]);
			while (SM.gold >= price) s.Run("send SocialManager/TestApi UpdateData");
			int count = Me.Items["RepairKitStd"], gold = SM.gold;
			s.Run("send SocialManager/TestApi UpdateData");
			Assert.Equal(count, Me.Items["RepairKitStd"]);
			Assert.Equal(gold, SM.gold);
		}
	}

	[Fact]
	public void PremiumIsBoughtAndItsTimerRead()
	{
		using (var s = LoggedIn())
		{
			s.Run("send SocialManager/TestApi UpdateDataPremium");
			Assert.Equal(1, Me.Items["Premium"]);
			// Set to -1 first, so a positive value afterwards can only come from PremiumData.
			SM.premium_timer = -1;
			s.Run("send SocialManager/TestApi PremiumData");
			Assert.True(SM.premium_timer > 0);
		}
	}

	[Fact]
	public void SelectDataReloadsGoldAndItems()
	{
		using (var s = LoggedIn())
		{
			// Only the local copy is zeroed, so a 1 afterwards must come back from the server.
			Me.Items["Snake"] = 0;
			s.Run("send SocialManager/TestApi SelectData");
			Assert.Equal(1000, SM.gold);
			Assert.Equal(1, Me.Items["Snake"]);
		}
	}

	[Fact]
	public void TrainingGoldIsGivenButAPurchaseStaysUnpaid()
	{
		using (var s = LoggedIn())
		{
			s.Run("send SocialManager/TestApi GoldData");
			int gold = SM.gold;
			Assert.True(gold > 1000);
			s.Run("send SocialManager/TestApi GoldDataPurchase");
			// A purchase call leaves the training gold unchanged.
			Assert.Equal(gold, SM.gold);
		}
	}

	[Fact]
	public void ActionTimerReadsBothActions()
	{
		using (var s = LoggedIn())
		{
			s.Run("send SocialManager/TestApi ActionTimer");
			Assert.NotEqual(-1, SM.action_timer);
			Assert.NotEqual(-1, SM.action_timer2);
			Assert.Equal("0", SM.ActionData["0"].Code);
		}
	}

	[Fact]
	public void TransformUserMovesTheAccountToTheNewId()
	{
		using (var s = LoggedIn())
		{
			s.Run("send SocialManager/TestApi TransformUser");
			Assert.Equal("1234567890", SM.UserId);
			Assert.Equal("TestNick", Me.NickName);
			Assert.True(SM.flagReconnect);
		}
	}

	[Fact]
	public void RoomResultsShowInStatisticsAndLeaderboard()
	{
		using (var s = LoggedIn())
		{
			s.Run("send SocialManager/TestApi RoomData");
			Assert.NotEqual("-1", SM.room);
			s.Run("send SocialManager/TestApi RoomDataAddUser", "send SocialManager/TestApi RoomDataWeaponsUser", "send SocialManager/TestApi RoomDataUsers");
			Assert.Equal("0", SM.room_users);
			Assert.Equal("0", SM.weapons_user);
			s.Run("send SocialManager/TestApi StatisticData");
			Assert.Equal(1, Me.Battles);
			Assert.Equal(10, Me.Kills);
			Assert.Equal("GunMK1", Me.FavoriteWeapon);
			// Run returns only what the host printed during these two commands, because the
			// Session clears its writer first. The leaderboard row must read id,nickname,10,5.
			string printed = s.Run("send SocialManager/TestApi LeaderboardDataTopAll", "frames 1");
			Assert.Contains(SM.UserId + ",TestNick,10,5", printed);
		}
	}

	[Fact]
	public void LoginReadsTheDottedPricesInACommaDecimalLocale()
	{
		// The caller's culture is kept so the finally block can restore it. Otherwise later tests
		// would parse under fr-FR.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			using (var s = LoggedIn())
			{
				Assert.True(SM.IsLogged);
				Assert.Equal(1000, SM.gold);
				// The server sends prices with a dot. Under fr-FR a culture-dependent parse would
				// expect a comma, so 0.99 proves the parse does not follow the locale.
				Assert.Equal(0.99f, SM.itemsPrice[0]);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ALevelUpWithAnEmptyItemsListStillGivesItsGold()
	{
		int port = FreePort();
		var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// A server that answers a level-up bringing gold and no items, and nothing else.
		new Thread(() =>
		{
			// GetContext throws once the listener is closed in the finally below; the catches then
			// end the loop. IsBackground keeps the thread from holding the process open.
			try
			{
				while (true)
				{
					HttpListenerContext c = server.GetContext();
					// Only the new_level method gets a body: gold 200, level 2 and an empty items
					// value. Every other request gets an empty reply.
					byte[] text = Encoding.UTF8.GetBytes(c.Request.QueryString["method"] == "new_level" ? "result=succes&gold=200&level=2&items=" : string.Empty);
					c.Response.OutputStream.Write(text, 0, text.Length);
					c.Response.Close();
				}
			}
			catch (HttpListenerException) { }
			catch (System.ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
		try
		{
			using (var s = new Session("127.0.0.1:" + port + "/api"))
			{
				// Sends New_Level to SocialManager itself rather than through TestApi.
				s.Run("frames 5", "send SocialManager New_Level", "frames 1");
				Assert.Equal(200, SM.goldReward);
				Assert.Equal(1, SM.newLevelAdd);
				// The empty items= value must leave newItems empty while the gold reward still
				// arrives.
				Assert.Empty(SM.newItems);
			}
		}
		finally
		{
			server.Close();
		}
	}

	[Fact]
	public void AnUnreachableServerLeavesTheValuePending()
	{
		int port = FreePort();
		using (var s = new Session("127.0.0.1:" + port + "/api"))
		{
			s.Run("frames 5", "send SocialManager/TestApi Login");
			Assert.False(SM.IsLogged);
			s.Run("send SocialManager/TestApi GoldData");
			// With no server answering, gold keeps its unset value of -1.
			Assert.Equal(-1, SM.gold);
			// The scene command's output is trimmed and its first six characters dropped, leaving
			// the scene name.
			Assert.Equal("MainMenu", s.Run("scene").Trim().Substring(6));
		}
	}
}
