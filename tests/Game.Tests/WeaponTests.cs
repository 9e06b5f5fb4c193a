/*
 * Battle tests for spec weapons and ultimates. Arms supplies the shared steps. Enter puts the
 * player's car into the battle with the bots held back. Pick drives the car over a pickup. Ahead
 * places stunned bots in front of the car. Flight counts frames while a projectile is away from
 * its car. WeaponTests press the HUD's fire and ult buttons through Session commands. They then
 * read health, speed, damage, charges, effect objects and HUD state against waits. The last tests
 * build bare WeaponSetup and TriggerManager objects to check gun mounting and trail placement
 * apart from a battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle's spec weapons and ultimates as the player uses them: the map's pickups, the fire and ult buttons; the bots hold back their own ultimates and spec weapons and stand still.</summary>
public static class Arms
{
	/// <summary>
	/// HUD paths built on Battle.Hud, shared by the tests for pressing and reading the buttons.
	/// </summary>
	public const string Fire = Battle.Hud + "FireButton", Ult = Battle.Hud + "UltraButton", Bar = Battle.Hud + "FireProgressbar";

	/// <summary>Into the deathmatch map in this car, owned with the first gun.</summary>
	public static Session Enter(string car = "Snake")
	{
		var s = new Session();
		s.Run("frames 40");
		// The car is added, owned with GunMK1, only when the list lacks it, so repeated entries do
		// not duplicate it.
		if (!CsGlobals.myCarList.Exists(c => c.nameCar == car)) CsGlobals.myCarList.Add(new CsGlobals.MyCar(car, "GunMK1", string.Empty));
		CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar(car);
		s.Run("click UIRoot/BattleButton", "wait 11", "frames 2");
		// Each bot loses its ult shots and its spec weapon and is stunned for 60 seconds, so only
		// the player's actions change health in the tests.
		foreach (Car bot in Battle.Bots)
		{
			bot.GetComponent<BotShoot>().isUltShoot = false;
			bot.GetComponent<CarShootingSpecWeapon>().enabled = false;
			bot.SendStunOn(60f); // nor drive over the pickups or up to the player
		}
		return s;
	}

	public static PickupWeapon Pickup(TypeSpecWeapon type) { return Host.Find("WeaponPickups/" + type).GetComponent<PickupWeapon>(); }

	/// <summary>Drives the player's car over the map's pickup of this weapon.</summary>
	public static void Pick(this Session s, TypeSpecWeapon type) { s.Pick(Pickup(type)); }

	/// <summary>Drives the player's car over the pickup, set down a few metres ahead of it (and put back after).</summary>
	public static void Pick(this Session s, PickupWeapon pickup)
	{
		Car me = Battle.Me;
		// Waits until the pickup can be taken by the player, for example after an earlier pickup
		// of it has come back.
		s.Until(() => pickup.CanBePickedUpBy(me));
		Vector3 at = pickup.transform.position;
		// The pickup is moved six metres ahead, and holding the Vertical axis drives the car onto
		// it.
		pickup.transform.position = me.transform.position + me.transform.forward * 6f;
		s.Run("axis Vertical 1");
		s.Until(() => me.SpecWeapon == pickup.typeSpecWeapon, "frames 2");
		s.Run("axis Vertical 0");
		// Putting it back keeps later checks on this pickup at its map position.
		pickup.transform.position = at;
	}

	/// <summary>Bots set down still (stunned) this far ahead of the player's car, and aside, facing its way; then the guns take aim.</summary>
	public static Car[] Ahead(this Session s, params float[] metresAside)
	{
		Transform me = Battle.Me.transform;
		// The arguments come in pairs of forward and aside metres. Ahead(20, 0, 20, 4, 40, 20)
		// sets three bots at (20, 0), (20, 4) and (40, 20). An odd last value is dropped by the
		// integer division.
		Car[] bots = Battle.Bots.Take(metresAside.Length / 2).ToArray();
		for (int i = 0; i < bots.Length; i++)
		{
			bots[i].transform.position = me.position + me.forward * metresAside[2 * i] + me.right * metresAside[2 * i + 1];
			bots[i].transform.rotation = me.rotation;
			bots[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
			bots[i].SendStunOn(30f);
		}
		// After 0.6 seconds the car's aim must be on the first bot; the tests use bots[0] as the
		// aimed one.
		s.Run("wait 0.6");
		Assert.Same(bots[0].gameObject, Battle.Me.autocannonAimTarget);
		return bots;
	}

	/// <summary>Runs frames until the projectile is back on its car; the cars' healths just before it hit.</summary>
	public static float[] Flight(this Session s, Transform projectile, params Car[] cars)
	{
		float[] before = null;
		// Healths are recorded before each frame runs. When the loop stops, they are the values
		// from just before the frame in which the projectile came back. The first pass always runs
		// because before starts null. After 200 frames the NotNull assertion fails.
		for (int i = 0; i < 200 && (before == null || projectile.parent == null); i++)
		{
			before = cars.Select(c => c.Health).ToArray();
			s.Run("frames 1");
		}
		Assert.NotNull(projectile.parent);
		return before;
	}

	public static bool Active(this Car car, string path) { return car.transform.Find(path).gameObject.activeSelf; }
}

public class WeaponTests
{
	[Fact]
	public void APickedUpFlamethrowerShowsOnTheHudHitsTheAimedBotReloadsItsMagazineAndThePickupComesBack()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			PickupWeapon pickup = Arms.Pickup(TypeSpecWeapon.Flamethrower);
			s.Pick(TypeSpecWeapon.Flamethrower);
			// Kept so the end of the test can show that the pickup's return took over five
			// seconds.
			float picked = Time.time;
			Assert.Equal(5, me.NumberChargesSpecWeapon);
			Assert.Equal("Flamethrower", s.Get(Battle.Hud + "SpecWeaponIcon", "UISprite", "spriteName"));
			Assert.False(pickup.GetComponentInChildren<Renderer>().enabled);
			Car bot = s.Ahead(15f, 0f)[0];
			WeaponSetup gun = me.objSpecWeapon.GetComponent<WeaponSetup>();
			// The fire bar reads 0.95, compared to three decimals.
			Assert.Equal(0.95f, (float)s.Get(Arms.Bar, "UISlider", "value"), 3);
			float health = bot.Health;
			s.Run("press " + Arms.Fire, "wait 1");
			Assert.True(bot.Health < health - 50f);
			Assert.Contains(gun.gunShotEffectsList, fx => fx.GetComponent<ParticleSystem>().isPlaying);
			Assert.Contains(bot.GetComponentsInChildren<Transform>(), t => t.name == "SpecImpact(Clone)");
			Assert.Contains(gun.gunShotEffectsList, fx => fx.transform.parent == null);
			// Fire stays pressed until the magazine is empty. After 1.5 seconds of reload the
			// button is off and the bar reads between 0.6 and 0.9. The magazine then refills to 50
			// and the button comes back on.
			s.Until(() => gun.m_numberRoundsCartridge == 0, "frames 5");
			s.Run("wait 1.5");
			Assert.False(Host.Find(Arms.Fire).GetComponent<UIButton>().isEnabled);
			Assert.InRange((float)s.Get(Arms.Bar, "UISlider", "value"), 0.6f, 0.9f);
			s.Until(() => gun.m_numberRoundsCartridge == 50, "frames 5");
			Assert.True(Host.Find(Arms.Fire).GetComponent<UIButton>().isEnabled);
			Assert.True(pickup.CanBePickedUpBy(me) && pickup.GetComponentInChildren<Renderer>().enabled);
			// The impact object must end up under PoolController; the true argument includes
			// inactive children.
			Assert.Contains(Host.Find("PoolController").GetComponentsInChildren<Transform>(true), t => t.name == "SpecImpact(Clone)");
			Assert.True(Time.time - picked > 5f);
		}
	}

	[Fact]
	public void AHomingMissileFliesToTheAimedBotHitsItAndTheCarsAroundAndShowsItsHit()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			s.Pick(TypeSpecWeapon.HomingMissile);
			// The first bot takes the direct hit and the second, four metres aside, the splash.
			// The third, at 40 ahead and 20 aside, must keep its health.
			Car[] bots = s.Ahead(20f, 0f, 20f, 4f, 40f, 20f);
			Transform missile = me.transform.Find("Chassis/SpecWeapons/HomingMissile(Clone)");
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			// Firing detaches the missile from the car, so Flight can wait for it to come back.
			Assert.Null(missile.parent);
			float[] before = s.Flight(missile, bots);
			Assert.True(before[0] - bots[0].Health > 150f);
			Assert.True(before[1] - bots[1].Health > 50f);
			Assert.Equal(before[2], bots[2].Health);
			Assert.True(Vector3.Distance(GameObject.Find("MissileHit(Clone)").transform.position, bots[0].transform.position) < 4f);
		}
	}

	[Fact]
	public void ABotWithTheBotSpecWeaponScriptFiresItsOwnMissileAtItsAimAndSpendsItsOwnCharge()
	{
		using (Session s = Arms.Enter())
		{
			// The bot script in place of the car script, which would answer the same shot messages; another bot still ahead and aside.
			Car bot = Battle.Bots[0], aimed = Battle.Bots[1];
			// Destroy takes effect at the end of the frame, before the frames the test runs after
			// it.
			UnityEngine.Object.Destroy(bot.GetComponent<CarShootingSpecWeapon>());
			BotShootingSpecWeapon spec = bot.gameObject.AddComponent<BotShootingSpecWeapon>();
			aimed.transform.position = bot.transform.position + bot.transform.forward * 20f + bot.transform.right * 8f;
			aimed.transform.rotation = bot.transform.rotation;
			// The bot gets five missile charges, so one shot must leave four.
			bot.SendWeapon(TypeSpecWeapon.HomingMissile, 5, PhotonNetwork.time);
			s.Run("frames 2");
			Assert.Same(aimed.gameObject, bot.autocannonAimTarget);
			Transform missile = bot.transform.Find("Chassis/SpecWeapons/HomingMissile(Clone)");
			spec.IsShooting = true;
			s.Run("frames 1");
			Assert.Null(missile.parent);
			Assert.Equal(4, bot.NumberChargesSpecWeapon);
			Assert.Equal(TypeSpecWeapon.HomingMissile, bot.SpecWeapon);
			Assert.True(Vector3.Distance(missile.position, bot.transform.position) < 5f);
			// The missile must leave within 5 degrees of the line to the aimed bot.
			Assert.True(Vector3.Angle(missile.forward, aimed.transform.position - missile.position) < 5f);
		}
	}

	[Fact]
	public void AMissileThatTouchesACarBeforeItsRayHasFoundAnythingHitsIt()
	{
		using (Session s = Arms.Enter())
		{
			s.Pick(TypeSpecWeapon.HomingMissile);
			Car bot = s.Ahead(9f, 3.2f)[0]; // aside: the missile's ray ahead passes it while the missile turns and touches it
			float health = bot.Health;
			s.Run("press " + Arms.Fire, "release " + Arms.Fire, "wait 1");
			Assert.True(health - bot.Health > 150f);
		}
	}

	[Fact]
	public void EachMissileSpendsAChargeAndAfterTheLastTheIconGoesAndNoneIsFired()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			s.Pick(TypeSpecWeapon.HomingMissile);
			// Five missiles from five charges leave counts of 4 down to 0, with 3.5 seconds
			// between shots.
			for (int left = 4; left >= 0; left--)
			{
				s.Run("press " + Arms.Fire, "release " + Arms.Fire);
				Assert.Equal(left, me.NumberChargesSpecWeapon);
				s.Run("wait 3.5");
			}
			Assert.False((bool)s.Get(Battle.Hud + "SpecWeaponIcon", "UISprite", "enabled"));
			// After the last charge a press must fire nothing, leaving the missile on the car.
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			Assert.NotNull(me.transform.Find("Chassis/SpecWeapons/HomingMissile(Clone)"));
		}
	}

	[Fact]
	public void TheShieldTurboAndX2WorkOnTheCarAndTheOilSprayerFreezesTheAimedBotEachForItsTime()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			Rigidbody body = me.GetComponent<Rigidbody>();
			CarShooting gun = me.GetComponent<CarShooting>();
			float damage = gun.damage;
			s.Pick(TypeSpecWeapon.supershield);
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			Assert.True(me.GetComponent<CarVisuals>().OnShield && me.Active("Effects/Shield"));
			float health = me.Health;
			// With the shield on, 100 damage must leave health unchanged.
			me.DealDamage(100f, Elements.Fire, Battle.Bots[0], ClassWeapons.Firearms);
			Assert.Equal(health, me.Health);
			// One second of driving from a standstill gives the normal speed. Under turbo, the
			// same drive must beat 1.5 times that speed.
			body.velocity = Vector3.zero;
			s.Run("axis Vertical 1", "wait 1", "axis Vertical 0");
			float normal = body.velocity.magnitude;
			s.Pick(TypeSpecWeapon.Turbo);
			body.velocity = Vector3.zero;
			s.Run("press " + Arms.Fire, "release " + Arms.Fire, "axis Vertical 1", "wait 1", "axis Vertical 0");
			Assert.True(me.onTurbo && body.velocity.magnitude > normal * 1.5f);
			s.Pick(TypeSpecWeapon.X2);
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			// X2 doubles the gun's damage. After five seconds the shield, turbo and X2 are all off
			// and the damage is back.
			Assert.Equal(damage * 2f, gun.damage);
			s.Run("wait 5");
			Assert.False(me.GetComponent<CarVisuals>().OnShield || me.Active("Effects/Shield") || me.onTurbo || me.onX2);
			Assert.Equal(damage, gun.damage);

			s.Pick(TypeSpecWeapon.oilSprayer);
			RCCCarControllerV2 bot = s.Ahead(10f, 0f)[0].GetComponent<RCCCarControllerV2>();
			float speed = bot.maxspeed;
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			// The oil sets the aimed bot's maximum speed to 20, and it returns to the saved value
			// within 2.6 seconds.
			Assert.Equal(20f, bot.maxspeed);
			s.Run("wait 2.6");
			Assert.Equal(speed, bot.maxspeed);
		}
	}

	/// <summary>What each ult projectile leaves on the bot it hits, for the car's time of effect.</summary>
	static readonly Dictionary<string, Func<Car, bool>> ultEffects = new Dictionary<string, Func<Car, bool>>
	{
		{ "Snake", c => c.GetComponent<RCCCarControllerV2>().maxspeed == 20f },
		{ "Claw", c => c.onBable && c.Active("Effects/WaterShieldMobile") && c.Active("Effects/RocketJump/Jets") },
		{ "Spider", c => !c.GetComponent<CarShooting>().enabled && !c.GetComponent<CarShootingSpecWeapon>().enabled },
	};

	[Theory]
	[InlineData("Snake")]
	[InlineData("Claw")]
	[InlineData("Spider")]
	public void TheChargedUltimateFliesToTheAimedBotHitsItAndItsEffectWearsOff(string car)
	{
		using (Session s = Arms.Enter(car))
		{
			Car me = Battle.Me, bot = s.Ahead(20f, 0f)[0];
			Transform ult = me.transform.Find("Effects/UltEffect");
			// One frame after the click, the ult projectile is detached, the ult button is off and
			// its timer shows.
			s.Run("click " + Arms.Ult, "frames 1");
			Assert.Null(ult.parent);
			Assert.False(Host.Find(Arms.Ult).GetComponent<UIButton>().isEnabled);
			Assert.True(Host.Find(Arms.Ult + "/Timer").activeSelf);
			// The health just before impact must exceed the health after it by over 50.
			float health = s.Flight(ult, bot)[0];
			Assert.True(health - bot.Health > 50f);
			s.Run("wait 1");
			Assert.True(ultEffects[car](bot));
			// After the first second, a further timeDoT minus 1 seconds brings the total to
			// timeDoT. For a timeDoT of 4, that is 1 + 3 seconds, after which the effect must be
			// gone.
			s.Run("wait " + (CsGlobals.carList.Find(c => c.name == car).timeDoT - 1f));
			Assert.False(ultEffects[car](bot));
			s.Run("wait 3");
			Assert.InRange(bot.transform.position.y, 0f, 1f); // back on the ground
		}
	}

	[Fact]
	public void BuffalosUltimateBlowsItUpWithTheBotsInRangeAfterFiveSeconds()
	{
		using (Session s = Arms.Enter("Buffalo"))
		{
			Car me = Battle.Me;
			// The bot eight metres ahead is in the blast's range and the one at 40 is not.
			Car[] bots = s.Ahead(8f, 0f, 40f, 0f);
			s.Run("click " + Arms.Ult);
			Assert.True(me.Active("Effects/ExplosionRadius"));
			// At 4.8 seconds both are alive; by 5.1 the car and the near bot are dead.
			s.Run("wait 4.8");
			Assert.False(me.isDead || bots[0].isDead);
			s.Run("wait 0.3");
			Assert.True(me.isDead && bots[0].isDead);
			Assert.False(bots[1].isDead);
		}
	}

	[Fact]
	public void BigTricesUltimateShieldsAndHealsItStillAndHurtsTheBotItTouches()
	{
		using (Session s = Arms.Enter("BigTrice"))
		{
			Car me = Battle.Me, bot = s.Ahead(7f, 0f)[0];
			float health = bot.Health, mine = me.Health;
			// A single frame after the click, the touched bot must have lost over 40 health.
			s.Run("click " + Arms.Ult, "frames 1");
			Assert.True(health - bot.Health > 40f);
			Assert.True(me.GetComponent<CarVisuals>().OnShield);
			Assert.False(Host.Find(Arms.Fire).GetComponent<CarSpecShootingButton>().enabled);
			// Two seconds of forward input must leave the car almost still while its health rises.
			s.Run("axis Vertical 1", "wait 2", "axis Vertical 0");
			Assert.True(me.Health > mine);
			Assert.True(me.GetComponent<Rigidbody>().velocity.magnitude < 1f);
			s.Run("wait 3.5");
			Assert.False(me.GetComponent<CarVisuals>().OnShield);
			Assert.True(Host.Find(Arms.Fire).GetComponent<CarSpecShootingButton>().enabled);
		}
	}

	[Fact]
	public void BarakudasUltimateFiresItsGunsFasterForFiveSeconds()
	{
		using (Session s = Arms.Enter("Barakuda"))
		{
			Car me = Battle.Me;
			s.Pick(TypeSpecWeapon.Flamethrower);
			CarShooting gun = me.GetComponent<CarShooting>();
			WeaponSetup spec = me.objSpecWeapon.GetComponent<WeaponSetup>();
			float delay = gun.ShootDelay, specDelay = spec.shootDelay;
			s.Run("click " + Arms.Ult);
			// Both delays drop to 0.8 of their values, compared to four decimals, and return after
			// 5.1 seconds.
			Assert.Equal(delay * 0.8f, gun.ShootDelay, 4);
			Assert.Equal(specDelay * 0.8f, spec.shootDelay, 4);
			s.Run("wait 5.1");
			Assert.Equal(delay, gun.ShootDelay);
			Assert.Equal(specDelay, spec.shootDelay);
		}
	}

	[Fact]
	public void ARespawnWithNoBubbleBeforeKeepsTheUltsDamage()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			float percent = me.GetComponent<CarUlt>().damageUltPercent;
			// Two Respawn clicks, then frames until the car is alive and two more before the ult
			// percent is compared.
			s.Run("click " + Battle.Respawn, "click " + Battle.Respawn);
			s.Until(() => !me.isDead, "frames 2");
			s.Run("frames 2");
			Assert.Equal(percent, me.GetComponent<CarUlt>().damageUltPercent);
		}
	}

	[Fact]
	public void ABurnTakenWhileTheX2BoostRunsLeavesTheGunsDamageToComeBack()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me, bot = Battle.Bots[0];
			CarShooting gun = me.GetComponent<CarShooting>();
			s.Pick(TypeSpecWeapon.X2);
			gun.enabled = false; // its shots would set its damage anew
			float damage = gun.damage;
			s.Run("press " + Arms.Fire, "release " + Arms.Fire);
			Assert.True(me.onX2);
			// As a Drako's or Snake's ult projectile sends it.
			me.PhotonView.RPC("PeriodicDamage", PhotonTargets.All, 2f, 15f, false, (int)Elements.Fire, bot.PhotonView.viewID);
			// 5.5 seconds outlast both the X2 boost and the two-second burn.
			s.Run("wait 5.5");
			Assert.False(me.onX2);
			Assert.Equal(damage, gun.damage);
		}
	}

	[Fact]
	public void ABotsBigTriceShieldLeavesThePlayersFireButtonOn()
	{
		using (Session s = Arms.Enter())
		{
			Car bot = Battle.Bots[0];
			// As a BigTrice bot's ult sends it.
			bot.PhotonView.RPC("BigTriceUltFx", PhotonTargets.All, bot.PhotonView.viewID);
			s.Run("frames 1");
			Assert.True(Host.Find(Arms.Fire).GetComponent<CarSpecShootingButton>().enabled);
		}
	}

	[Fact]
	public void DrakosUltimateSetsTheBotAheadBurningUntilItsTime()
	{
		using (Session s = Arms.Enter("Drako"))
		{
			Car me = Battle.Me, bot = s.Ahead(8f, 0f)[0];
			float health = bot.Health;
			s.Run("click " + Arms.Ult, "frames 1");
			Assert.True(bot.onDrakoUlt && bot.Active("Effects/BigBang/BurningCar"));
			s.Run("wait 2");
			Assert.True(bot.Health < health);
			s.Run("wait 2.1");
			Assert.False(bot.onDrakoUlt || bot.Active("Effects/BigBang/BurningCar"));
		}
	}

	/// <summary>A gun on a car with both side gun points: a WeaponSetup mounting this model (itself when null) at this seat.</summary>
	static WeaponSetup SideGun(SeatMountWeapons seat, GameObject model)
	{
		// The root gets left and right gun points at (-1, 1, 0) and (1, 1, 0). The gun node is
		// placed under it with a WeaponSetup component.
		Transform car = new GameObject("Car").transform;
		Prefabs.Node("Chassis/Gun_point_left_01", car).transform.localPosition = new Vector3(-1f, 1f, 0f);
		Prefabs.Node("Chassis/Gun_point_right_01", car).transform.localPosition = new Vector3(1f, 1f, 0f);
		WeaponSetup setup = Prefabs.Node("Weapons/Gun", car, typeof(WeaponSetup)).GetComponent<WeaponSetup>();
		setup.seatMount = seat;
		setup.weaponPrefab = model;
		return setup;
	}

	[Fact]
	public void ASideMountWithNoGunModelMountsTheWeaponItself()
	{
		using (Session s = new Session())
		{
			WeaponSetup setup = SideGun(SeatMountWeapons.Sides, null);
			Prefabs.Node("join_weapon_left", setup.transform);
			Prefabs.Node("join_weapon_right", setup.transform);
			// Setting onMountFlag and running a frame makes the setup mount.
			setup.onMountFlag = true;
			s.Run("frames 1");
			// With no model, the list holds the setup's own object, its name stays Gun and it sits
			// on the right point.
			Assert.Equal(new[] { setup.gameObject }, setup.weaponsList);
			Assert.Equal("Gun", setup.name);
			Assert.Equal(setup.transform.root.Find("Chassis/Gun_point_right_01").position, setup.transform.position);
		}
	}

	[Fact]
	public void BothGunsOfATopSidesMountSitOnTheirPointsByTheModelsJoint()
	{
		using (Session s = new Session())
		{
			GameObject model = new GameObject("GunModel");
			// The model's joint is 0.2 above its origin, so each gun lands at 1 - 0.2 = 0.8 above
			// the car, on its side point.
			Prefabs.Node("join_weapon_up", model.transform).transform.localPosition = new Vector3(0f, 0.2f, 0f);
			Prefabs.Node("join_weapon_left/GUN_left_mounting", model.transform);
			Prefabs.Node("join_weapon_right/GUN_right_mounting", model.transform);
			WeaponSetup setup = SideGun(SeatMountWeapons.SidesTop, model);
			setup.onMountFlag = true;
			s.Run("frames 1");
			Transform car = setup.transform.root, left = setup.weaponsList[0].transform, right = setup.weaponsList[1].transform;
			Assert.Equal(new Vector3(-1f, 0.8f, 0f), left.position - car.position);
			Assert.Equal(new Vector3(1f, 0.8f, 0f), right.position - car.position);
		}
	}

	[Fact]
	public void TheWeaponsRotatingBaseTurnsTowardTheCarByItsSpeedEvenLateInTheMatch()
	{
		using (Session s = new Session())
		{
			// The scene is emptied, then 1001 seconds are waited, so game time runs past 1000
			// before the call.
			Engine.Reset(); // an empty scene, for the long wait
			s.Run("wait 1001");
			WeaponSetup setup = new GameObject("Gun", typeof(WeaponSetup)).GetComponent<WeaponSetup>();
			Transform baza = Prefabs.Node("join_weapon_rotation_baza", setup.transform).transform;
			// Even this late, a step toward 90 degrees of yaw at speed 0.001 must keep the base
			// within one degree of where it started.
			setup.RotationBase(Quaternion.Euler(0f, 90f, 0f), 0.001f);
			Assert.True(Quaternion.Angle(Quaternion.identity, baza.rotation) < 1f);
		}
	}

	[Fact]
	public void AMissileOfACarWithoutAnUltimateHitsWithoutAnError()
	{
		using (Session s = Arms.Enter())
		{
			Car me = Battle.Me;
			// Removed at once, so the missile's hit runs on a car with no CarUlt.
			UnityEngine.Object.DestroyImmediate(me.GetComponent<CarUlt>());
			s.Pick(TypeSpecWeapon.HomingMissile);
			Car bot = s.Ahead(20f, 0f)[0];
			float health = bot.Health;
			string log = s.Run("press " + Arms.Fire, "release " + Arms.Fire, "wait 1");
			Assert.True(health - bot.Health > 150f);
			// Run returns the log of these commands, which must hold no NullReferenceException.
			Assert.DoesNotContain("NullReferenceException", log);
		}
	}

	[Fact]
	public void ABotsMissileSpendsAChargeOfItsOwnWeapon()
	{
		using (Session s = Arms.Enter())
		{
			Car bot = Battle.Bots[0];
			bot.SendWeapon(TypeSpecWeapon.HomingMissile, 5, PhotonNetwork.time);
			s.Run("frames 1");
			// OnShoot is sent straight to the bot, with no button press, and must take its charges
			// from 5 to 4.
			bot.GetComponent<PhotonView>().RPC("OnShoot", PhotonTargets.All, (int)TypeSpecWeapon.HomingMissile, bot.transform.position, bot.transform.rotation, 1);
			Assert.Equal(TypeSpecWeapon.HomingMissile, bot.SpecWeapon);
			Assert.Equal(4, bot.NumberChargesSpecWeapon);
		}
	}

	[Fact]
	public void ABurningTrailDropsItsTriggersOnTheTerrainUnderItsGenerator()
	{
		using (Session s = Arms.Enter())
		{
			// The ground box is one unit thick with its centre at -0.5, so its top is at y 0; it
			// carries the terrain tag and layer 10.
			GameObject ground = new GameObject("TrailGround", typeof(BoxCollider)) { tag = "terrain", layer = 10 };
			ground.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
			ground.transform.position = new Vector3(500f, -0.5f, 500f);
			// The awning at y 2 lies between the generator at y 4 and the ground.
			GameObject roof = new GameObject("Awning", typeof(BoxCollider));
			roof.GetComponent<BoxCollider>().size = new Vector3(10f, 0.2f, 10f);
			roof.transform.position = new Vector3(500f, 2f, 500f);
			TriggerManager trail = new GameObject("Trail", typeof(PhotonView), typeof(TriggerManager)).GetComponent<TriggerManager>();
			trail.GetComponent<PhotonView>().viewID = 990;
			trail.deadlyPath = new GameObject("Path", typeof(ParticleSystem));
			trail.deadlyPath.GetComponent<ParticleSystem>().enableEmission = true;
			trail.burningTrigger = new GameObject("Burning");
			trail.generateTrigger = new GameObject("Generator");
			trail.generateTrigger.transform.position = new Vector3(500f, 4f, 500f);
			trail.timeToOff = 5f;
			s.Run("frames 2");
			GameObject dropped = GameObject.Find("Burning(Clone)");
			Assert.NotNull(dropped);
			// The dropped trigger must lie on the ground's top, directly under the generator, and
			// not on the awning.
			Assert.Equal(new Vector3(500f, 0f, 500f), dropped.transform.position);
		}
	}
}
