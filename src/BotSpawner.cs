using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on "PlayerSpawner". When the room's AddBots flag is set, the master fills the room's free
/// places with bot cars at free spawn points. It keeps the lists the bots drive to: the weapon and
/// health pickups, and every car as a target.
/// </summary>
public class BotSpawner : MonoBehaviour
{
	public List<GameObject> WeaponPickups = new List<GameObject>();
	public List<GameObject> HealthPickups = new List<GameObject>();
	public List<GameObject> Targets = new List<GameObject>();

	PlayerSpawner spawner;

	IEnumerator Start()
	{
		spawner = GetComponent<PlayerSpawner>();
		foreach (GameObject pickup in GameObject.FindGameObjectsWithTag("PickUp"))
		{
			if (pickup.GetComponent<PickupWeapon>() != null)
				WeaponPickups.Add(pickup);
			if (pickup.GetComponent<PickupHealth>() != null)
				HealthPickups.Add(pickup);
		}
		// One frame later, so PlayerSpawner has gathered its spawn points.
		yield return null;
		Room room = PhotonNetwork.room;
		if (room == null || !PhotonNetwork.isMasterClient || !(room.customProperties[RoomProperty.AddBots] is bool addBots && addBots))
			yield break;
		bool teams = GamemodeManager.CurrentGamemode != null && GamemodeManager.CurrentGamemode.IsUsingTeams();
		for (int i = room.playerCount; i < room.maxPlayers; i++)
		{
			SpawnBot(teams ? (i % 2 == 0 ? Team.Red : Team.Blue) : Team.None);
		}
	}

	void Update()
	{
		Targets.Clear();
		Targets.AddRange(GameObject.FindGameObjectsWithTag("Car"));
	}

	void SpawnBot(Team team)
	{
		string carName = CsGlobals.carList[Random.Range(0, CsGlobals.carList.Count)].name;
		Transform point = spawner.FindSpawnPoint(team);
		object[] data = new object[] { (int)team, (int)BaseWeapons.GunMK1, 0, string.Empty, string.Empty, false, string.Empty };
		GameObject bot = PhotonNetwork.Instantiate(carName, point.position, point.rotation, 0, data);
		Car car = bot.GetComponent<Car>();
		car.isBot = true;
		bot.AddComponent<BotMoveAI>();
		bot.AddComponent<BotShoot>();
		bot.AddComponent<BotNameGenerate>();
		car.SetTeam(team);
		car.SendBaseWeapon(BaseWeapons.GunMK1);
	}

	/// <summary>Puts a dead bot, still, at a free spawn point of its team; the caller hides it and it shows again 3 s later.</summary>
	public void GetNewPosition(GameObject bot)
	{
		Transform point = spawner.FindSpawnPoint(bot.GetComponent<Car>().Team);
		bot.transform.position = point.position;
		bot.transform.rotation = point.rotation;
		bot.GetComponent<Rigidbody>().velocity = Vector3.zero;
		bot.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		StartCoroutine(Show(bot));
	}

	IEnumerator Show(GameObject bot)
	{
		yield return new WaitForSeconds(3f);
		bot.SetActive(true);
	}
}
