/*
 * Builds a battle area entirely from code. When Photon is not connected, Build first drops the
 * current car at the centre as view 1001. It then makes the ground, the camera rig, mode and
 * weapon objects, the HUD under UIRootArea from the hud table, the tuning panel from the sliders
 * and inputs tables, the turn buttons, the game mode manager and a player spawner whose three
 * spawn groups come from Spawns. The loaded level's name switches two things for Tutorial:
 * friendly fire on both aim widgets, and no BotSpawner. OfflineMode goes onto the camera last,
 * again only without a connection.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>A battle area (every area of the data file but Tutorial): ground, camera, spawn points, the game mode, the spawners and the HUD the car scripts look up; opened with no server, OfflineMode drives a car placed in it.</summary>
public static class MapScene
{
	/// <summary>HUD objects under UIRootArea (path, components).</summary>
	static readonly object[][] hud =
	{
		new object[] { "Camera", typeof(Camera) },
		new object[] { "AutocannonAIM", typeof(UITexture), typeof(CarAim) },
		new object[] { "ForwardTarget", typeof(UITexture), typeof(CarForwardTarget) },
		new object[] { "Header/Left/AvatarRank", typeof(UISprite) },
		new object[] { "Header/Left/Level1Sprite", typeof(UILabel) },
		new object[] { "Header/Left/Level2Sprite", typeof(UILabel) },
		new object[] { "Header/Left/HealthBar", typeof(UISlider), typeof(CarHealthBar) },
		new object[] { "Header/Right/RespawnButton/Timer", typeof(UILabel) },
		new object[] { "Header/Right/RespawnButton", typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(CarRespawnButton) },
		new object[] { "FireButton", typeof(UISprite), typeof(UIButton), typeof(CarSpecShootingButton) },
		new object[] { "FireProgressbar", typeof(UISlider) },
		new object[] { "UltraButton/Timer", typeof(UILabel) },
		new object[] { "UltraButton", typeof(UISprite), typeof(UIButton), typeof(CarShootingUltButton) },
		new object[] { "UltraProgressbar", typeof(UISlider) },
		new object[] { "SpecButton", typeof(UISprite), typeof(UIButton) },
		new object[] { "SpecWeaponIcon", typeof(UISprite) },
		new object[] { "SpecWeaponCountLabel", typeof(UILabel) },
		new object[] { "CarBreakButton", typeof(UISprite), typeof(CarBreakButton) },
		new object[] { "TurnButtonLeft", typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(CarTurnButton) },
		new object[] { "TurnButtonRight", typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(CarTurnButton) },
		new object[] { "Settings/InitSettings", typeof(UIButton), typeof(InitSettings) },
		new object[] { "Settings/ApplySettings", typeof(UIButton), typeof(ApplySettings) },
		new object[] { "Settings/wheelTypeChoise", typeof(UIPopupList) },
		new object[] { "Settings/demoGUI", typeof(UIToggle) },
	};
	/// <summary>The tuning panel's sliders (name, min, max, round) and number fields.</summary>
	static readonly object[][] sliders =
	{
		new object[] { "mass", 500f, 3000f, 0 }, new object[] { "maxSpeed", 50f, 300f, 0 }, new object[] { "engineTorque", 500f, 5000f, 0 },
		new object[] { "brake", 500f, 5000f, 0 }, new object[] { "totalGears", 1f, 10f, 0 }, new object[] { "gearShiftRate", 1f, 100f, 0 },
		new object[] { "steerAngle", 10f, 60f, 0 }, new object[] { "antiRoll", 0f, 10000f, 0 },
	};
	/// <summary>
	/// The panel's number fields. These names, the slider names and the Settings rows of hud double
	/// as field names: every public GameObject field of InitSettings and ApplySettings is filled
	/// from the panel child of the same name, and a missing child makes Find return null and the
	/// .gameObject read throw.
	/// </summary>
	static readonly string[] inputs = { "CentreOfMassX", "CentreOfMassY", "CentreOfMassZ", "forwardExtremumValue", "forwardAsymptoteValue", "sidewaysExtremumValue", "sidewaysAsymptoteValue" };

	/// <summary>
	/// The offline car is made before any other scene object; the hud rows exist before the lines
	/// that look them up; the spawn groups are assigned before OfflineMode is added.
	/// </summary>
	public static void Build()
	{
		if (!PhotonNetwork.connected)
		{
			// Opened with no server (as a test scene): the current car stands at the middle, owned by this player (view 1001).
			GameObject car = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(CsGlobals.myCurrentCar.current), new Vector3(0f, 0.5f, 0f), Quaternion.identity);
			// Named after its resource path, so it can be found under that name rather than by the
			// name a copy gets.
			car.name = CsGlobals.myCurrentCar.current;
			car.GetComponent<PhotonView>().viewID = 1001;
		}
		new GameObject("gl").AddComponent<InitArea>();
		// A 2000 by 2000 box, 2 high and centred 1 below the origin, so it spans y −2 to 0. Its
		// top is at 0, just under the 0.5 at which the car and every spawn point stand.
		GameObject ground = Prefabs.Node("Terrain", null, typeof(BoxCollider));
		ground.tag = "terrain";
		ground.GetComponent<BoxCollider>().size = new Vector3(2000f, 2f, 2000f);
		ground.GetComponent<BoxCollider>().center = new Vector3(0f, -1f, 0f);
		Transform balancer = Prefabs.Node("CameraBalancer", null, typeof(CameraBalancerScript)).transform;
		GameObject camera = Prefabs.Node("MainCamera", balancer, typeof(Camera), typeof(RCCCarCamera), typeof(RCCCameraOrbit), typeof(CameraCarFollow));
		// Tagged MainCamera so Camera.main finds it.
		camera.tag = "MainCamera";
		camera.GetComponent<RCCCarCamera>().enabled = false;
		ModeObjects.Build(camera);
		WeaponPrefabs.Place(camera.transform);
		Prefabs.Node("HUD", null);
		Prefabs.Node("LogTextContainer/LogText", null, typeof(HUDText));
		Prefabs.Node("LogDamageContainer/logoutDamageText", null, typeof(HUDText));
		Prefabs.Node("EffectsPack", null, typeof(EffectsPack));
		Prefabs.Node("Radar", null, typeof(Radar));
		// Each hud row is a path under UIRootArea followed by its component types; Prefabs.Types
		// reads the types from index 1 on.
		Transform ui = Prefabs.Node("UIRootArea", null).transform;
		foreach (object[] row in hud) Prefabs.Node((string)row[0], ui, Prefabs.Types(row, 1));
		// The training ground's aim takes any car: its targets and bot are Blue, the player in no team.
		ui.Find("AutocannonAIM").GetComponent<CarAim>().friendlyFire = ui.Find("ForwardTarget").GetComponent<CarForwardTarget>().friendlyFire = Application.loadedLevelName == "Tutorial";
		Transform panel = ui.Find("Settings");
		foreach (object[] row in sliders)
		{
			// Each slider row unboxes as float, float, int, so min and max must be written as
			// float literals and round as an int; a boxed int read as float would throw
			// InvalidCastException. Mass, for example, runs from 500 to 3000 with round 0.
			SliderHandler handler = Prefabs.Node((string)row[0], panel, typeof(UISlider), typeof(SliderHandler)).GetComponent<SliderHandler>();
			handler.slider = handler.GetComponent<UISlider>();
			handler.thumbLabel = Prefabs.Node("Thumb", handler.transform, typeof(UILabel)).GetComponent<UILabel>();
			handler.minValue = (float)row[1];
			handler.maxValue = (float)row[2];
			handler.round = (int)row[3];
			// A slider change calls the handler's OnValueChange by name.
			handler.slider.onChange.Add(new EventDelegate(handler, "OnValueChange"));
		}
		foreach (string name in inputs) Prefabs.Node(name, panel, typeof(UIInput));
		// The wheel type choices are the names of RCCCarControllerV2.WheelType, in declaration
		// order.
		panel.Find("wheelTypeChoise").GetComponent<UIPopupList>().items.AddRange(Enum.GetNames(typeof(RCCCarControllerV2.WheelType)));
		foreach (MonoBehaviour settings in new MonoBehaviour[] { panel.GetComponentInChildren<InitSettings>(), panel.GetComponentInChildren<ApplySettings>() })
			foreach (FieldInfo field in settings.GetType().GetFields())
				if (field.FieldType == typeof(GameObject)) field.SetValue(settings, panel.Find(field.Name).gameObject);
		// Left gets direction −1 and Right +1; a click on either calls InPlaceRevers on its
		// CarTurnButton.
		foreach (string side in new[] { "Left", "Right" })
		{
			CarTurnButton turn = ui.Find("TurnButton" + side).GetComponent<CarTurnButton>();
			turn.direction = side == "Left" ? -1 : 1;
			turn.GetComponent<UIButton>().onClick.Add(new EventDelegate(turn, "InPlaceRevers"));
		}
		Prefabs.Node("GamemodeManager", null, typeof(GamemodeManager));
		PlayerSpawner spawner = Prefabs.Node("PlayerSpawner", null, typeof(PlayerSpawner)).GetComponent<PlayerSpawner>();
		if (Application.loadedLevelName != "Tutorial") spawner.gameObject.AddComponent<BotSpawner>(); // the training bot drives to TrainingPickups instead
		// Red spawns 200 to one side of the centre, Blue 200 to the other, and the no-team group
		// at the centre, all 0.5 above the ground top.
		spawner.RedSpawn = Spawns(spawner.transform, "RedSpawn", new Vector3(-200f, 0.5f, 0f));
		spawner.BlueSpawn = Spawns(spawner.transform, "BlueSpawn", new Vector3(200f, 0.5f, 0f));
		spawner.NoneSpawn = Spawns(spawner.transform, "NoneSpawn", new Vector3(0f, 0.5f, 0f));
		// Added after the spawner and its groups exist.
		if (!PhotonNetwork.connected) camera.AddComponent<OfflineMode>();
	}

	/// <summary>A team's spawn points: one on the group's own place and eight around it, 40 apart from the middle and 30 from each other, facing the middle.</summary>
	static GameObject Spawns(Transform spawner, string name, Vector3 middle)
	{
		GameObject group = Prefabs.Node(name, spawner);
		group.transform.position = middle;
		// SpawnMiddle and the group share the centre.
		Prefabs.Node("SpawnMiddle", group.transform).transform.position = middle;
		for (int i = 0; i < 8; i++)
		{
			Transform point = Prefabs.Node("Spawn" + i, group.transform).transform;
			// Point i sits at 45·i degrees around the vertical axis, 40 from the centre: Spawn0 at
			// middle + (0, 0, 40), Spawn2 at middle + (40, 0, 0). Neighbours are 2·40·sin 22.5° ≈
			// 30.6 apart.
			point.position = middle + Quaternion.Euler(0f, 45f * i, 0f) * Vector3.forward * 40f;
			// Turns each point to face the centre.
			point.LookAt(middle);
		}
		// The group object is what the spawner's team field holds; its children are the points.
		return group;
	}
}
