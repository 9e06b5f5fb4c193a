/*
 * Drives the game through a Session and checks a match from the player's side. The Battle helpers
 * start each match: a fresh Session, optional Menu commands, the battle button, then the queue's
 * wait. They also look up the player's car, the bots, the kill feed and the spawn points. Each
 * test runs inside a using block, so its Session is disposed when the test ends. The test steps
 * mix Session commands (clicks, axes, waits) with direct calls on the game objects, and then read
 * the results back from the objects or through Session.Get.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A match as the player reaches it: the Menu's battle button queues alone into the deathmatch map, where bots fill the room.</summary>
public static class Battle
{
	/// <summary>
	/// Respawn resolves to "UIRootArea/Header/Right/RespawnButton".
	/// </summary>
	public const string Hud = "UIRootArea/", Respawn = Hud + "Header/Right/RespawnButton";

	/// <summary>A fresh start in the Menu, the given menu commands, then the battle button and the queue's wait.</summary>
	public static Session Enter(params string[] menu)
	{
		var s = new Session();
		s.Run("frames 40");
		s.Run(menu);
		s.Run("click UIRoot/BattleButton", "wait 11", "frames 2");
		return s;
	}

	public static Car Me { get { return Car.LocalPlayer; } }
	/// <summary>
	/// Runs the search again on each read, so Bots[0] is whichever car the search lists first at
	/// that moment.
	/// </summary>
	public static Car[] Bots { get { return UnityEngine.Object.FindObjectsOfType<Car>().Where(c => c.isBot).ToArray(); } }
	public static string[] Feed { get { return Host.Find("LogTextContainer/LogText").GetComponent<HUDText>().entries.Select(e => e.text).ToArray(); } }
	/// <summary>
	/// Compares positions exactly, so this is true only before the car has moved off the point.
	/// </summary>
	public static bool AtASpawnPoint(Car car) { return UnityEngine.Object.FindObjectOfType<PlayerSpawner>().NoneSpawns.Any(p => p.position == car.transform.position); }

	/// <summary>Runs steps of the game (half seconds unless given) until the condition holds, 120 steps at most.</summary>
	public static void Until(this Session s, Func<bool> done, string step = "wait 0.5")
	{
		// The condition is checked before each step, so no step runs if it already holds. If it
		// still fails after 120 steps, the Assert fails the test.
		for (int i = 0; i < 120 && !done(); i++) s.Run(step);
		Assert.True(done());
	}

	/// <summary>The level the experience table gives: the last row whose experience was passed.</summary>
	public static int TableLevel(int exp) { return CsGlobals.myExpInBattleList.Where(r => exp > r.exp).Select(r => r.level).LastOrDefault(); }
}

public class BattleTests
{
	const string Store = "UIRoot/Store/", Hud = Battle.Hud, Panel = Hud + "Settings/";

	[Fact]
	public void TheCarSpawnsAtASpawnPointWithTheGaragesItemsAndTheCameraOnIt()
	{
		// Two of each, as joining the room uses one up.
		const string Consumable = "click " + Store + "ConsumableWikiPanel/", UltUp = "click " + Store + "UltUpWikiPanel/";
		// Gold first, then GunMK2 is bought and mounted. DeadeyeStd and the UltUp item are each
		// bought twice and mounted, and Back returns to the Menu before the battle button.
		using (Session s = Battle.Enter("send SocialManager/TestApi GoldData", "click UIRoot/MainWnd/Equipment/Slot2/Sprite/StoreBtn", "frames 2",
			"click " + Store + "Tabs/Weapons", "click " + Store + "ScrollView/WeaponsGrid/GunMK2", "click " + Store + "WeaponWikiPanel/BUYButton",
			"frames 2", "click " + Store + "WeaponWikiPanel/MountButton", "click " + Store + "Tabs/Consumable", "click " + Store + "ScrollView/ConsumableGrid/DeadeyeStd",
			Consumable + "BUYButton", "frames 2", Consumable + "BUYButton", "frames 2", Consumable + "MountButton",
			"click " + Store + "Tabs/UltUp", UltUp + "BUYButton", "frames 2", UltUp + "BUYButton", "frames 2", UltUp + "MountButton",
			"click UIRoot/HeaderPanel/Header/Back"))
		{
			Car me = Battle.Me;
			Assert.Equal("Desert", Application.loadedLevelName);
			Assert.True(Battle.AtASpawnPoint(me));
			Assert.Equal(BaseWeapons.GunMK2, me.BaseWeapons);
			Assert.Equal("DeadeyeStd", me.mountedConsumable.name);
			Assert.Equal("UltUpStd", me.mountedUltUp.name);
			Assert.Same(me.transform, Camera.main.GetComponent<RCCCarCamera>().playerCar);
			Assert.All(Battle.Bots, b => Assert.Equal(b.NickName, b.transform.Find("NamePlayer").GetComponent<TextMesh>().text));
			// Seven bots with a non-empty nickname fill the room.
			Assert.Equal(7, Battle.Bots.Count(b => b.NickName != ""));
			Assert.Equal(1f, (float)s.Get(Hud + "Header/Left/HealthBar", "UISlider", "value"));
		}
	}

	[Fact]
	public void TheCarDrivesBrakesAndTurnsInPlace()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			RCCCarControllerV2 rcc = me.GetComponent<RCCCarControllerV2>();
			Vector3 start = me.transform.position, ahead = me.transform.forward;
			s.Run("axis Vertical 1", "wait 1");
			// The dot product keeps only the travel along the starting forward direction, which
			// must exceed 3 units after one second of full throttle.
			Assert.True(Vector3.Dot(me.transform.position - start, ahead) > 3f);
			float speed = rcc.speed;
			s.Run("press " + Hud + "CarBreakButton", "wait 0.5");
			Assert.True(rcc.speed < speed);
			s.Run("release " + Hud + "CarBreakButton", "axis Vertical 0", "click " + Hud + "TurnButtonLeft", "wait 1");
			// An angle above 160° means the car ends up nearly facing back.
			Assert.True(Vector3.Angle(ahead, me.transform.forward) > 160f);
		}
	}

	[Fact]
	public void TheBaseGunAimsAtTheBotAheadAndFiresAndItsHealthFalls()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			s.Run("wait 0.5");
			// The target is read after half a second, and its health and the player's experience
			// are captured before the one-second wait that the asserts measure.
			Car bot = me.forwardTarget.GetComponent<Car>();
			float health = bot.Health;
			int exp = me.m_Exp;
			s.Run("wait 1");
			Assert.True(bot.isBot);
			Assert.NotNull(me.autocannonAimTarget);
			Assert.True(me.objBaseWeapon.GetComponentInChildren<ParticleSystem>().isPlaying);
			Assert.True(bot.Health < health);
			Assert.True(me.m_Exp > exp);
		}
	}

	[Fact]
	public void AKillBlowsTheCarUpAndCountsInTheFeedAndForTheKiller()
	{
		using (Session s = Battle.Enter())
		{
			// The bots drive for the map's weapon pickups first, so the kill is the player's deadly hit on one.
			Car killer = Battle.Me, victim = Battle.Bots[0];
			// Ten times the current health makes the hit deadly whatever the armor and resist.
			victim.DealDamage(victim.Health * 10f, Elements.Prime, killer, ClassWeapons.Firearms);
			Assert.Equal(1, killer.KillCount);
			Assert.NotNull(GameObject.Find("Explosion(Clone)"));
			Assert.Contains(Battle.Feed, t => t.EndsWith(" was killed by " + killer.NickName));
			Assert.True(killer.m_Exp > 0);
			// Bots and the player keep their battle levels in different fields.
			Assert.True((killer.isBot ? killer.BotLevelInBattle : killer.LevelInBattle) >= 1);
		}
	}

	[Fact]
	public void TheRespawnButtonArmsOnTheFirstClickAndBlowsTheCarUpOnTheSecond()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			s.Run("click " + Battle.Respawn);
			Assert.False(me.isDead);
			s.Run("click " + Battle.Respawn);
			Assert.True(me.isDead);
			Assert.Equal(1, me.SuicideCount);
			Assert.Contains("Player Player killed himself", Battle.Feed);
		}
	}

	[Fact]
	public void TheRespawnButtonsTimerShowsAfterAHitAndHidesOnceThePlayersCarsAreGone()
	{
		using (Session s = Battle.Enter())
		{
			// The hit comes before the click, as the test's name asks for the timer after a hit.
			Battle.Me.DealDamage(1f, Elements.Prime, Battle.Bots[0], ClassWeapons.Firearms);
			s.Run("click " + Battle.Respawn);
			GameObject timer = Host.Find(Battle.Respawn + "/Timer");
			Assert.True(timer.activeSelf);
			// Every car of this client (the player's and the bots it runs) is destroyed while the timer shows.
			foreach (Car car in UnityEngine.Object.FindObjectsOfType<Car>()) PhotonNetwork.Destroy(car.gameObject);
			// The log of these frames must not name CarRespawnButton.Update, so that Update runs
			// with no car left.
			string log = s.Run("frames 3");
			Assert.DoesNotContain("CarRespawnButton.Update", log);
			Assert.False(timer.activeSelf);
		}
	}

	[Fact]
	public void TheMouseInputsSpecialWeaponButtonStillReachesTheCarOnceThePlayersCarIsGone()
	{
		using (Session s = Battle.Enter())
		{
			Car bot = Battle.Bots[0];
			bot.gameObject.AddComponent<CarMouseInput>();
			PhotonNetwork.Destroy(Battle.Me.gameObject);
			// One frame passes with the player's car gone before Fire2 is held for two frames.
			string log = s.Run("frames 1", "hold Fire2", "frames 2");
			Assert.DoesNotContain("CarMouseInput.UpdateIsShooting", log);
			Assert.True(bot.GetComponent<CarShootingSpecWeapon>().IsShooting);
		}
	}

	[Fact]
	public void SpawnPointsAreTheGroupsPointsAndACarGetsOneEvenWhenEveryPointIsTaken()
	{
		using (Session s = Battle.Enter())
		{
			PlayerSpawner spawner = UnityEngine.Object.FindObjectOfType<PlayerSpawner>();
			Assert.DoesNotContain(spawner.NoneSpawn.transform, spawner.NoneSpawns);
			Assert.All(spawner.NoneSpawns, p => Assert.Same(spawner.NoneSpawn.transform, p.parent));
			// Every point taken: a spawn radius of 100 (squared at Start) reaches a car from each.
			spawner.spawnDistance = 100 * 100;
			// Run on a task with a 5-second limit, so a search that never returns fails the test
			// instead of hanging it.
			var spawn = System.Threading.Tasks.Task.Run(() => spawner.FindSpawnPoint(Team.None));
			Assert.True(spawn.Wait(5000));
			Assert.Contains(spawn.Result, spawner.NoneSpawns);
		}
	}

	[Fact]
	public void TheDeadCarRespawnsAtASpawnPointWithFullHealthAfterTheDelay()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			s.Run("click " + Battle.Respawn, "click " + Battle.Respawn);
			float died = Time.time;
			// Two frames per step (0.04 s), so the respawn is caught within one step.
			s.Until(() => !me.isDead, "frames 2");
			// Precision 1 compares to one decimal place, so anything from 2.95 to 3.05 s passes.
			Assert.Equal(3f, Time.time - died, 1);
			Assert.Equal(me.MaxHealth, me.Health);
			Assert.True(Battle.AtASpawnPoint(me));
		}
	}

	[Fact]
	public void TheHudShowsTheCarsHealthAndLevelInBattle()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			s.Until(() => me.LevelInBattle >= 1);
			s.Run("frames 1");
			// The level is shown as two digits: level 12 gives "1" here and "2" below.
			Assert.Equal((me.LevelInBattle / 10).ToString(), s.Get(Hud + "Header/Left/Level1Sprite", "UILabel", "text"));
			Assert.Equal((me.LevelInBattle % 10).ToString(), s.Get(Hud + "Header/Left/Level2Sprite", "UILabel", "text"));
			Assert.Equal(me.Health / me.MaxHealth, (float)s.Get(Hud + "Header/Left/HealthBar", "UISlider", "value"), 3);
			// The armed bots keep hitting the car, which locks the respawn button: the car blows up as the button does it.
			me.DealDamage(me.Health * 2, Elements.None, null, ClassWeapons.cannon);
			s.Run("frames 1");
			Assert.Equal(0f, (float)s.Get(Hud + "Header/Left/HealthBar", "UISlider", "value"));
		}
	}

	[Fact]
	public void TheTuningPanelReadsTheCarsValuesAndWritesThemBack()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me;
			s.Run("click " + Panel + "InitSettings");
			Assert.Equal(0.4f, (float)s.Get(Panel + "mass", "UISlider", "value"), 3);
			// The slider value 0.4 shows 1500 and 0.8 applies 2500; both pairs fit mass = 500 +
			// 2500 × value.
			Assert.Equal("1500", s.Get(Panel + "mass/Thumb", "UILabel", "text"));
			Assert.Equal("120", s.Get(Panel + "maxSpeed/Thumb", "UILabel", "text"));
			Assert.Equal("10", s.Get(Panel + "gearShiftRate/Thumb", "UILabel", "text"));
			Assert.Equal("RWD", s.Get(Panel + "wheelTypeChoise", "UIPopupList", "value"));
			Host.Find(Panel + "mass").GetComponent<UISlider>().value = 0.8f;
			Host.Find(Panel + "wheelTypeChoise").GetComponent<UIPopupList>().value = "FWD";
			s.Run("click " + Panel + "ApplySettings");
			Assert.Equal(2500f, me.GetComponent<Rigidbody>().mass);
			Assert.Equal(RCCCarControllerV2.WheelType.FWD, me.GetComponent<RCCCarControllerV2>()._wheelTypeChoise);
			// maxSpeed was not touched, so applying must keep it at 120.
			Assert.Equal(120f, me.GetComponent<RCCCarControllerV2>().maxspeed);
		}
	}

	[Fact]
	public void OfflineModeDrivesTheMapsCarWithNoServer()
	{
		using (Session s = new Session(scene: "OfflineMode"))
		{
			s.Run("frames 2");
			Car car = UnityEngine.Object.FindObjectOfType<Car>();
			Transform camera = Camera.main.transform;
			// The camera's starting z: after one second of driving, both the car and the camera
			// must have moved more than 3 units forward along z.
			float behind = camera.position.z;
			Assert.True(PhotonNetwork.offlineMode);
			Assert.Same(car, camera.GetComponent<CameraCarFollow>().GetTarget());
			s.Run("axis Vertical 1", "wait 1", "axis Vertical 0");
			Assert.True(car.transform.position.z > 3f);
			Assert.True(camera.position.z > behind + 3f);
		}
	}

	[Fact]
	public void DamageGrowsWithTheDealersLevelAndShrinksByArmorAndTheElementsResist()
	{
		using (Session s = Battle.Enter())
		{
			Car dealer = Battle.Bots[0], victim = Battle.Bots[1];
			dealer.AddExp(2000);
			victim.AddExp(2000);
			CsGlobals.Car data = CsGlobals.carList.Find(c => victim.name == c.name + "(Clone)");
			float max = CsGlobals.maxLevelInBattle, level = victim.BotLevelInBattle;
			// The dealer's level raises the base 100. With a koef damage of 20, level 5 and max
			// 20, this gives 100 × (1 + 20 × 5 / 20 / 100) = 105.
			float damage = 100f * (1 + CsGlobals.levelCarsKoefList.Find(k => dealer.name == k.nameCar + "(Clone)").damage * dealer.BotLevelInBattle / max / 100);
			// The car's own fire resist plus a share of the rest that grows with level: at level 0
			// the exponent term is 0 and only the car's own value counts.
			float resist = data.resistFire + (100 - data.resistFire) * CsGlobals.resistKoeffA * (1 - Mathf.Exp(-CsGlobals.resistLambda * level / max));
			float health = victim.Health;
			victim.DealDamage(100f, Elements.Fire, dealer, ClassWeapons.Firearms);
			// 2000 experience must bring the dealer bot to level 5.
			Assert.Equal(5, dealer.BotLevelInBattle);
			// The armor factor armor / (armor + 45 × damage) shrinks as the hit grows, then resist
			// takes its percentage off.
			Assert.Equal(damage * (1 - data.armor / (data.armor + 45 * damage)) * (1 - resist / 100), health - victim.Health, 3);
		}
	}

	[Theory]
	[InlineData("Snake")]
	[InlineData("Claw")]
	public void EachElementsHitIsResistedByTheCarsResistOfThatElement(string name)
	{
		using (Session s = Arms.Enter(name))
		{
			Car me = Battle.Me;
			CsGlobals.Car data = CsGlobals.carList.Find(c => c.name == name);
			float level = me.LevelInBattle, max = CsGlobals.maxLevelInBattle;
			foreach (Elements element in new[] { Elements.Water, Elements.Acid, Elements.Air, Elements.Ether })
			{
				// Reads the field named "resist" plus the element, such as resistWater.
				float own = (float)typeof(CsGlobals.Car).GetField("resist" + element).GetValue(data);
				float resist = own + (100 - own) * CsGlobals.resistKoeffA * (1 - Mathf.Exp(-CsGlobals.resistLambda * level / max));
				float health = me.Health;
				me.DealDamage(100f, element, null, ClassWeapons.Other);
				// With no dealer the damage stays 100, so 45 × 100 gives the 4500.
				Assert.Equal(100f * (1 - data.armor / (data.armor + 4500f)) * (1 - resist / 100), health - me.Health, 3);
			}
		}
	}

	[Fact]
	public void LevelInBattleIsTheLastRowOfTheExperienceTableThatWasPassed()
	{
		using (Session s = Battle.Enter())
		{
			Car me = Battle.Me, bot = Battle.Bots[0];
			foreach (int exp in new[] { 150, 400, 1000, 100000 })
			{
				// AddExp adds up, so the totals grow as 150, 550, 1550 and 101550 on top of any
				// experience already earned.
				me.AddExp(exp);
				bot.AddExp(exp);
				// Min caps the expected level at maxLevelInBattle once the table row passes it.
				Assert.Equal(Math.Min(Battle.TableLevel(me.m_Exp), CsGlobals.maxLevelInBattle), me.LevelInBattle);
				Assert.Equal(Math.Min(Battle.TableLevel(bot.m_Exp), CsGlobals.maxLevelInBattle), bot.BotLevelInBattle);
			}
		}
	}
}
