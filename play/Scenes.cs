using UnityEngine;

/// <summary>The scene builders: each creates only what the scripts look up, with blank art.</summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("Menu", MenuScene.Build);
		foreach (CsGlobals.BattleArea area in CsGlobals.battleAreaList)
			if (area.name != "Tutorial") Engine.RegisterScene(area.name, MapScene.Build);
		Engine.RegisterScene("Tutorial", TutorialScene.Build);
		// A map played with no server, as the editor plays a scene: OfflineMode drives the current (or first) car.
		Engine.RegisterScene("OfflineMode", () =>
		{
			if (CsGlobals.myCurrentCar == null) CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar(CsGlobals.carList[0].name);
			MapScene.Build();
		});
		Prefabs.Register();
	}

	static void MainMenu()
	{
		// The server objects and the connector are kept across scenes; a return to MainMenu reuses them.
		if (GameObject.Find("SocialManager") == null)
		{
			var social = new GameObject("SocialManager");
			social.AddComponent<SocialManager>();
			NetworkApi api = social.AddComponent<NetworkApi>();
			api.serverUrl = Host.Current.ServerUrl;
			api.actionsUrl = Host.Current.ServerUrl;
			api.app_id = "cars";
			new GameObject("MultiplayerConnector").AddComponent<MultiplayerConnector>();
			var dev = new GameObject("TestApi");
			dev.transform.SetParent(social.transform, false);
			dev.AddComponent<TestApi>();
		}
		new GameObject("MainMenu").AddComponent<MainMenuLogin>();
	}
}
