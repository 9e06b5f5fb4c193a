using UnityEngine;

/// <summary>The "Tutorial" map: the battle map (its PlayerSpawner without BotSpawner), TargetSpawner and its points, TrainingPickups, the message and first-start screens, and the prefabs TargetControl loads.</summary>
public static class TutorialScene
{
	/// <summary>TargetSpawner's points, a square around the middle.</summary>
	static readonly Vector3[] points = { new Vector3(-12f, 0.5f, 12f), new Vector3(12f, 0.5f, 12f), new Vector3(12f, 0.5f, -12f), new Vector3(-12f, 0.5f, -12f) };
	/// <summary>The spec weapon of each element's pickup, by element (0 None, for the bot, ... 6 Ether): the data file's weapon of that element, else (any element takes Water down; Air is skipped) the homing missile.</summary>
	static readonly TypeSpecWeapon[] weapons = { TypeSpecWeapon.HomingMissile, TypeSpecWeapon.HomingMissile, TypeSpecWeapon.Flamethrower, TypeSpecWeapon.cannon, TypeSpecWeapon.plasmaGun, TypeSpecWeapon.HomingMissile, TypeSpecWeapon.laser };

	public static void Build()
	{
		Engine.RegisterPrefab("Prefabs/Target", Target);
		foreach (CsGlobals.Car car in CsGlobals.carList)
			Engine.RegisterPrefab("Prefabs/" + car.name, () => Bot(car.name));
		MapScene.Build();
		TargetControl control = Prefabs.Node("TargetSpawner", null, typeof(TargetControl)).GetComponent<TargetControl>();
		for (int i = 0; i < points.Length; i++) Prefabs.Node("Point" + i, control.transform).transform.position = points[i];
		// The pickups sit at TrainingPickups' place, which the bot drives to; TargetControl shows one at a time.
		Transform pickups = Prefabs.Node("TrainingPickups", null).transform;
		pickups.position = new Vector3(0f, 0.5f, 0f);
		control.weaponsPickups = new GameObject[weapons.Length];
		for (int i = 0; i < weapons.Length; i++)
		{
			GameObject pickup = control.weaponsPickups[i] = WeaponPrefabs.Pickup(((Elements)i).ToString(), pickups, 3f, i + 1, weapons[i], 10, 5f);
			pickup.SetActive(false);
		}
		// A second UIRootArea root: the scripts' path lookups search every object of that name.
		Transform ui = Prefabs.Node("UIRootArea", null).transform;
		control.trainingMessageWin = Prefabs.Node("TrainingMessage", ui, typeof(TrainingMessage));
		Prefabs.Node("Label", control.trainingMessageWin.transform, typeof(UILabel));
		control.trainingMessageWin.SetActive(false);
		Prefabs.Node("FirstStartScreen/Background", ui, typeof(UISprite)).GetComponent<UISprite>().enabled = false;
		ui.Find("FirstStartScreen").gameObject.AddComponent<Tutorial>();
	}

	/// <summary>A training target: a Car-tagged body with CarTraining (a Car, so the car controller its Update drives), CarUltTraining and TargetMover; its model carries TargetAnim.</summary>
	static GameObject Target()
	{
		GameObject target = Prefabs.Node("Target", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView), typeof(RCCCarControllerV2),
			typeof(CarTraining), typeof(CarUltTraining), typeof(TargetMover));
		target.tag = "Car";
		target.GetComponent<CarTraining>().mountedConsumable = new CsGlobals.Consumable();
		target.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
		target.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
		Prefabs.Node("Effects", target.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
		Prefabs.Node("Chassis/SpecWeapons", target.transform); // a pickup it runs over sends it a weapon, which CarTraining ignores
		Prefabs.Node("Model", target.transform, typeof(Animator), typeof(TargetAnim));
		return target;
	}

	/// <summary>A bot car: the car with isBot set and BotShoot, which CarUlt asks of bots.</summary>
	static GameObject Bot(string name)
	{
		GameObject bot = (GameObject)Object.Instantiate(Resources.Load(name));
		bot.GetComponent<Car>().isBot = true;
		bot.AddComponent<BotShoot>();
		return bot;
	}
}
