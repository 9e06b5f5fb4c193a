using UnityEngine;

/// <summary>The "Menu" scene: the garage, store, wiki and option windows, and the battle button.</summary>
public static class MenuScene
{
	public static void Build()
	{
		var root = new GameObject("UIRoot");
		Button(root, "BattleButton").AddComponent<BattleQueue>();
		Button(root, "TrainingButton").AddComponent<ClickCreateTrainig>();
	}

	static GameObject Button(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<UIButton>();
		return go;
	}
}
