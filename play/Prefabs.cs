using System;
using UnityEngine;

/// <summary>The prefab builders: every car of the data file, the base guns, the HUD text and the effects, with blank art; WeaponPrefabs adds the spec weapons and ults.</summary>
public static class Prefabs
{
	/// <summary>The car's children (path, components), as Car and its scripts look them up; wheels are added apart.</summary>
	static readonly object[][] carParts =
	{
		new object[] { "Effects", new Vector3(0f, 0.5f, 0f) },
		new object[] { "Effects/target", new Vector3(0f, 2f, 0f) },
		new object[] { "Effects/DirectionGravity", Vector3.zero },
		new object[] { "Effects/DirectionFire", Vector3.zero },
		new object[] { "Effects/UltEffect", Vector3.zero },
		new object[] { "Effects/ExplosionRadius", Vector3.zero },
		new object[] { "Effects/WaterShieldMobile", Vector3.zero },
		new object[] { "Effects/BigBang/BurningCar", Vector3.zero, typeof(ParticleSystem) },
		new object[] { "Weapons", Vector3.zero, typeof(AudioSource) },
		new object[] { "Chassis/SpecWeapons", new Vector3(0f, 0.3f, 0f) },
		new object[] { "Chassis/Gun_point_up", new Vector3(0f, 1f, 0f) },
		new object[] { "COM", Vector3.zero },
		new object[] { "NamePlayer", new Vector3(0f, 2.5f, 0f), typeof(TextMesh) },
		new object[] { "NamePlayer/Sight", Vector3.zero },
		new object[] { "NamePlayer/CanvasSliderHP/HealthBar/HealthBG/HealthFG", Vector3.zero, typeof(UnityEngine.UI.Image) },
		new object[] { "Shadow", Vector3.zero, typeof(FS_ShadowSimple) },
	};
	/// <summary>The effects (name, components): the car's explosion and burning wheels, the guns' shots, muzzle flash and hits, the projectiles' hit, the screen fire, Buffalo's blast and Claw's bubble.</summary>
	static readonly object[][] effects =
	{
		new object[] { "Explosion", typeof(ParticleSystem), typeof(DestroyByTimer) },
		new object[] { "FireWheel", typeof(ParticleSystem), typeof(Rigidbody) },
		new object[] { "GunShot", typeof(ParticleSystem) },
		new object[] { "Impact", typeof(ParticleSystem), typeof(DestroyByTimer) },
		new object[] { "SpecShot", typeof(ParticleSystem), typeof(GunParticles), typeof(LaunchTrail), typeof(TrailRenderer) },
		new object[] { "Muzzle", typeof(ParticleSystem), typeof(EnableDeactiveFX) },
		new object[] { "SpecImpact", typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken) },
		new object[] { "MissileHit", typeof(ParticleSystem), typeof(DestroyWhenParticlesAreDone) },
		new object[] { "ScreenFire", typeof(ParticleSystem) },
		new object[] { "BuffaloBlast", typeof(DistortionCoreMove), typeof(DestroyByTimer) },
		new object[] { "Bubble", typeof(SphereCollider), typeof(BableTouch) },
	};
	static readonly string[] wheels = { "FL", "FR", "RL", "RR" };

	public static void Register()
	{
		foreach (CsGlobals.Car car in CsGlobals.carList)
			Engine.RegisterPrefab(car.name, () => Car(car));
		foreach (CsGlobals.Weapon weapon in CsGlobals.weaponList)
			Engine.RegisterPrefab("Weapons/" + weapon.name, () => Gun("GunShot", "Impact"));
		Engine.RegisterPrefab("Prefabs/GUI/HUDText", () => Node("HUDText", null, typeof(HUDText)));
		foreach (object[] effect in effects)
			Engine.RegisterPrefab("Effects/" + effect[0], () => Effect(effect));
		WeaponPrefabs.Register();
	}

	/// <summary>An effect of the table; a trail that flies to the hit starts with an empty speed curve (full speed), a collider is a trigger.</summary>
	static GameObject Effect(object[] row)
	{
		GameObject go = Node((string)row[0], null, Types(row, 1));
		if (go.GetComponent<LaunchTrail>()) go.GetComponent<LaunchTrail>().Acceleration = new AnimationCurve();
		return go.GetComponent<Collider>() ? WeaponPrefabs.Trigger(go, 3f) : go;
	}

	/// <summary>The object at a path under a parent (a root without one), made with the missing objects on the way, given these components.</summary>
	public static GameObject Node(string path, Transform parent, params Type[] components)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent != null ? parent.Find(name) : null;
			if (t == null)
			{
				t = new GameObject(name).transform;
				t.SetParent(parent, false);
			}
			parent = t;
		}
		foreach (Type type in components) parent.gameObject.AddComponent(type);
		return parent.gameObject;
	}

	/// <summary>The types of a table row from an index on.</summary>
	public static Type[] Types(object[] row, int from)
	{
		Type[] types = new Type[row.Length - from];
		Array.Copy(row, from, types, 0, types.Length);
		return types;
	}

	/// <summary>A car: body, wheels, the scripts Car needs, its effects and name plate; speed from the data file.</summary>
	static GameObject Car(CsGlobals.Car data)
	{
		GameObject go = Node(data.name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView), typeof(RCCCarControllerV2), typeof(RCCCarCameraConfig),
			typeof(ConstantForce), typeof(GravityController), typeof(Car), typeof(CarVisuals), typeof(CarMovement), typeof(CarInput), typeof(CarShooting),
			typeof(CarShootingSpecWeapon), typeof(CarUlt), typeof(ControllerOnOff));
		go.tag = "Car";
		go.GetComponent<Rigidbody>().mass = 1500f;
		go.GetComponent<Rigidbody>().angularDrag = 20f;
		go.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
		go.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
		foreach (object[] part in carParts)
			Node((string)part[0], go.transform, Types(part, 2)).transform.localPosition = (Vector3)part[1];
		RCCCarControllerV2 rcc = go.GetComponent<RCCCarControllerV2>();
		rcc.maxspeed = data.speed;
		rcc.COM = go.transform.Find("COM");
		WheelCollider[] colliders = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0f, i < 2 ? 1.3f : -1.3f);
			colliders[i] = Node("Wheel Colliders/" + wheels[i], go.transform, typeof(WheelCollider)).GetComponent<WheelCollider>();
			colliders[i].radius = 0.4f;
			colliders[i].transform.localPosition = at;
			Node("Wheel Transforms/" + wheels[i], go.transform, typeof(MeshRenderer)).transform.localPosition = at;
		}
		rcc.FrontLeftWheelCollider = colliders[0];
		rcc.FrontRightWheelCollider = colliders[1];
		rcc.RearLeftWheelCollider = colliders[2];
		rcc.RearRightWheelCollider = colliders[3];
		Car car = go.GetComponent<Car>();
		car.ExplosionPrefab = (GameObject)Resources.Load("Effects/Explosion");
		car.mountedConsumable = new CsGlobals.Consumable();
		car.mountedUltUp = new CsGlobals.Consumable();
		BigExplosionCar bang = go.transform.Find("Effects/BigBang").gameObject.AddComponent<BigExplosionCar>();
		bang.fireWheel = (GameObject)Resources.Load("Effects/FireWheel");
		bang.wheelsTransform = go.transform.Find("Wheel Transforms").gameObject;
		bang.burningCar = go.transform.Find("Effects/BigBang/BurningCar").gameObject;
		foreach (string off in new[] { "Effects/ExplosionRadius", "Effects/WaterShieldMobile", "Effects/BigBang/BurningCar" })
			go.transform.Find(off).gameObject.SetActive(false);
		WeaponPrefabs.Ult(go, data);
		return go;
	}

	/// <summary>A gun: a WeaponSetup that mounts a blank gun model on top of the car, with these shot and hit effects.</summary>
	public static GameObject Gun(string shot, string impact)
	{
		GameObject model = Node("GunModel", null);
		Node("join_weapon_up", model.transform);
		Node("join_fire_smoke_point", model.transform).transform.localPosition = new Vector3(-1f, 0.3f, 0f);
		WeaponSetup setup = Node("Gun", null, typeof(WeaponSetup)).GetComponent<WeaponSetup>();
		setup.classWeapons = ClassWeapons.Main;
		setup.seatMount = SeatMountWeapons.Top;
		setup.OnAutoTarget = true;
		setup.weaponPrefab = model;
		setup.gunShotEffect = (GameObject)Resources.Load("Effects/" + shot);
		setup.BImpactFXCar = setup.BImpactFXGround = (GameObject)Resources.Load("Effects/" + impact);
		return setup.gameObject;
	}
}
