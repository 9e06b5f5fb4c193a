using UnityEngine;

/// <summary>What the game modes and the bots look up in a battle map: the ping label on the camera and (but in the training map) the repair kits the bots drive to.</summary>
public static class ModeObjects
{
	/// <summary>The repair kits' places, off the lines from the spawn points to the middle.</summary>
	static readonly Vector3[] kits = { new Vector3(60f, 0.5f, 25f), new Vector3(-60f, 0.5f, -25f) };

	public static void Build(GameObject camera)
	{
		camera.AddComponent<OnCameraJoin>();
		if (Application.loadedLevelName == "Tutorial") return;
		for (int i = 0; i < kits.Length; i++)
		{
			GameObject kit = Prefabs.Node("HealthPickups/Kit" + i, null, typeof(PhotonView), typeof(SphereCollider), typeof(PickupHealth));
			kit.tag = "PickUp";
			kit.transform.position = kits[i];
			kit.GetComponent<PhotonView>().viewID = 910 + i;
			kit.GetComponent<SphereCollider>().isTrigger = true;
			kit.GetComponent<SphereCollider>().radius = 1.5f;
		}
	}
}
