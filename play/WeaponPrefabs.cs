using System;
using UnityEngine;

/// <summary>The spec weapons, their projectiles and effects, each car's ult effects, and the map's weapon pickups, pool and hit-screen effect, with blank art.</summary>
public static class WeaponPrefabs
{
	/// <summary>Spec weapons that Car mounts as SpecWeapons/&lt;type&gt;, a WeaponSetup reading the data file, and those it launches: a projectile SpecWeapons/&lt;type&gt; and its &lt;type&gt;Launcher.</summary>
	static readonly TypeSpecWeapon[] mounted = { TypeSpecWeapon.Flamethrower, TypeSpecWeapon.oilSprayer, TypeSpecWeapon.laser, TypeSpecWeapon.plasmaGun, TypeSpecWeapon.cannon, TypeSpecWeapon.supershield, TypeSpecWeapon.Turbo, TypeSpecWeapon.X2 };
	static readonly TypeSpecWeapon[] launched = { TypeSpecWeapon.HomingMissile };
	/// <summary>The map's weapon pickups, 20 m from the middle between the spawn points' lines: the spec weapon each gives, its charges and respawn time.</summary>
	static readonly object[][] pickups =
	{
		new object[] { TypeSpecWeapon.supershield, 1, 5f }, new object[] { TypeSpecWeapon.Turbo, 1, 5f }, new object[] { TypeSpecWeapon.X2, 1, 5f },
		new object[] { TypeSpecWeapon.oilSprayer, 5, 5f }, new object[] { TypeSpecWeapon.HomingMissile, 5, 5f }, new object[] { TypeSpecWeapon.Flamethrower, 5, 5f },
	};
	/// <summary>Each car's ult under Effects/UltEffect: the projectile it launches, or the effect EffectTime shows for a while (its components).</summary>
	static readonly object[][] ults =
	{
		new object[] { "Snake", TypeSpecWeapon.SnakeUlt }, new object[] { "Claw", TypeSpecWeapon.ClawUlt }, new object[] { "Scorpio", TypeSpecWeapon.BinaryUlt },
		new object[] { "Spider", TypeSpecWeapon.FireUlt }, new object[] { "WildBoar", TypeSpecWeapon.GuepardUlt }, new object[] { "Buffalo", "BuffaloFireShield" },
		new object[] { "BigTrice", "BigTriceShield", typeof(SphereCollider), typeof(ShieldUlt) }, new object[] { "Barakuda", "BarakudaShield", typeof(SphereCollider), typeof(ShieldUlt) },
		new object[] { "Drako", "DrakoUlt", typeof(BoxCollider), typeof(DrakoFlameThrower) },
	};

	public static void Register()
	{
		foreach (TypeSpecWeapon type in mounted)
			Engine.RegisterPrefab("SpecWeapons/" + type, () => Setup(Prefabs.Gun("SpecShot", "SpecImpact"), type));
		foreach (TypeSpecWeapon type in launched)
		{
			Engine.RegisterPrefab("SpecWeapons/" + type, () => Projectile(Prefabs.Node(type.ToString(), null, typeof(PhotonView)), type));
			Engine.RegisterPrefab("SpecWeapons/" + type + "Launcher", () => Setup(Prefabs.Node("Launcher", null, typeof(WeaponSetup)), type));
		}
		Engine.RegisterPrefab("SpecWeapons/Oil_ground", () =>
		{
			GameObject oil = Trigger(Prefabs.Node("Oil_ground", null, typeof(PhotonView), typeof(SphereCollider), typeof(OilPuddle)), 2f);
			Prefabs.Node("BurningGround", oil.transform).SetActive(false);
			return oil;
		});
	}

	/// <summary>A spec weapon's WeaponSetup from the data file (fire delay, magazine, reload, element), aiming at the target, with a muzzle flash.</summary>
	static GameObject Setup(GameObject weapon, TypeSpecWeapon type)
	{
		CsGlobals.Weapon data = CsGlobals.specWeaponList.Find(w => w.name == type.ToString());
		WeaponSetup setup = weapon.GetComponent<WeaponSetup>();
		setup.shootDelay = data.rechange;
		setup.m_numberRoundsCartridge = data.numberRoundsCartridge;
		setup.m_rechangeTimeCartridge = data.rechangeTimeCartridge;
		setup.element = data.element;
		setup.OnAutoTarget = true;
		setup.gunMuzzleEffect = (GameObject)Resources.Load("Effects/Muzzle");
		return weapon;
	}

	/// <summary>A projectile (its ProjectileMissile off until launched): flight, life, damage from the table, trail, hit effect and what it leaves on the ground.</summary>
	static GameObject Projectile(GameObject go, TypeSpecWeapon type, GameObject ground = null)
	{
		foreach (Type t in new[] { typeof(SphereCollider), typeof(AudioSource), typeof(TrailRenderer), typeof(ProjectileMissile) })
			if (go.GetComponent(t) == null) go.AddComponent(t);
		go.GetComponent<SphereCollider>().enabled = false;
		go.GetComponent<SphereCollider>().radius = 0.3f;
		go.GetComponent<TrailRenderer>().enabled = false;
		ProjectileMissile missile = go.GetComponent<ProjectileMissile>();
		missile.enabled = false;
		missile.typeSpecWeapon = type;
		missile.Speed = 150f;
		missile.seekRate = 5f;
		missile.LifeTime = 2.5f;
		CsGlobals.Weapon data = CsGlobals.specWeaponList.Find(w => w.name == type.ToString());
		if (data != null) missile.damage = data.damage;
		missile.HitFX = (GameObject)Resources.Load("Effects/MissileHit");
		missile.GroundFX = ground;
		missile.effectsRoot = Prefabs.Node("Flame", go.transform, typeof(ParticleSystem));
		missile.effectsRoot.SetActive(false);
		return go;
	}

	/// <summary>Makes the object's collider a trigger of the given radius (a box: that half size across and up, ahead along the forward).</summary>
	public static GameObject Trigger(GameObject go, float size)
	{
		Collider collider = go.GetComponent<Collider>();
		collider.isTrigger = true;
		if (collider is SphereCollider sphere) sphere.radius = size;
		if (collider is BoxCollider box)
		{
			box.size = new Vector3(size, size, size * 3f);
			box.center = new Vector3(0f, 0f, size * 1.5f);
		}
		return go;
	}

	/// <summary>A car's ult: its CarUlt values, its shield, its jets while airborne, and under Effects/UltEffect the projectile or the timed effect of its row.</summary>
	public static void Ult(GameObject car, CsGlobals.Car data)
	{
		CarUlt ult = car.GetComponent<CarUlt>();
		ult.damageUltPercent = 30f;
		ult.range = 20f;
		ult.effectUltTime = ult.timeDotEffect = data.timeDoT;
		ult.damageDotEffect = data.damageDoT;
		ult.buffaloUltFxInv = (GameObject)Resources.Load("Effects/BuffaloBlast");
		car.GetComponent<Car>().forceCoef = 30000;
		(car.GetComponent<CarVisuals>().Shield = Prefabs.Node("Effects/Shield", car.transform)).SetActive(false);
		RocketJumpOnOff jump = Prefabs.Node("Effects/RocketJump", car.transform, typeof(RocketJumpOnOff)).GetComponent<RocketJumpOnOff>();
		(jump.effects = new[] { Prefabs.Node("Jets", jump.transform) })[0].SetActive(false);
		object[] row = Array.Find(ults, r => (string)r[0] == data.name);
		GameObject fx = car.transform.Find("Effects/UltEffect").gameObject;
		if (row[1] is TypeSpecWeapon type)
		{
			fx.AddComponent<PhotonView>();
			Projectile(fx, type, type == TypeSpecWeapon.ClawUlt ? (GameObject)Resources.Load("Effects/Bubble") : null);
			return;
		}
		EffectTime timed = Prefabs.Node((string)row[1], fx.transform, typeof(EffectTime)).GetComponent<EffectTime>();
		timed.disableGo = Prefabs.Node("FX", timed.transform, Prefabs.Types(row, 2));
		if (row.Length > 2) Trigger(timed.disableGo, 6f);
		timed.disableGo.SetActive(false);
	}

	/// <summary>The map's part: the effects pool, the hit-screen effect under the camera, and (but in the training map) the weapon pickups.</summary>
	public static void Place(Transform camera)
	{
		Prefabs.Node("PoolController", null, typeof(PoolController));
		Prefabs.Node("HitScreen", camera, typeof(HitScreenCamera)).GetComponent<HitScreenCamera>().fire = (GameObject)Resources.Load("Effects/ScreenFire");
		if (Application.loadedLevelName == "Tutorial") return;
		Transform parent = Prefabs.Node("WeaponPickups", null).transform;
		for (int i = 0; i < pickups.Length; i++)
		{
			object[] row = pickups[i];
			GameObject pickup = Pickup(row[0].ToString(), parent, 1.5f, 900 + i, (TypeSpecWeapon)row[0], (int)row[1], (float)row[2]);
			pickup.transform.position = Quaternion.Euler(0f, 45f * i + 22.5f, 0f) * Vector3.forward * 20f + new Vector3(0f, 0.5f, 0f);
		}
	}

	/// <summary>A weapon pickup (a PickUp-tagged trigger with its PhotonView) giving one spec weapon with its charges and respawn time.</summary>
	public static GameObject Pickup(string name, Transform parent, float size, int viewId, TypeSpecWeapon type, int charges, float respawn)
	{
		GameObject pickup = Trigger(Prefabs.Node(name, parent, typeof(PhotonView), typeof(SphereCollider), typeof(PickupWeapon)), size);
		pickup.tag = "PickUp";
		pickup.GetComponent<PhotonView>().viewID = viewId;
		PickupWeapon weapon = pickup.GetComponent<PickupWeapon>();
		weapon.freezeArray = true;
		weapon.weaponList = new[] { Engine.BuildAsset(() => Prefabs.Node(type.ToString(), null, typeof(MeshRenderer), typeof(WeaponPickupController))) };
		WeaponPickupController setup = weapon.weaponList[0].GetComponent<WeaponPickupController>();
		setup.typeSpecWeapon = type;
		setup.numberCharges = charges;
		setup.RespawnTime = respawn;
		return pickup;
	}
}
