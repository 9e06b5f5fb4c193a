using UnityEngine;

/// <summary>The scene builders: each creates only what the scripts look up, with blank art.</summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
	}

	static void MainMenu()
	{
	}
}
