using ExitGames.Client.Photon;
using UnityEngine;


/// <summary>
/// Spawns the local player's car over the network, puts it at a free spawn point of its team, and
/// points the follow camera at it.
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
	public GameObject RedSpawn;
	public Transform[] RedSpawns;

	public GameObject BlueSpawn;
	public Transform[] BlueSpawns;

	public GameObject NoneSpawn;
	public Transform[] NoneSpawns;

    SocialManager SM { get { return SocialManager.Instance; } }     
	/// <summary>
	/// This is a radius in world units. Start squares it (10 becomes 100) so it can be compared
	/// with sqrMagnitude.
	/// </summary>
	public int spawnDistance = 10;

	void Start()
	{
		if (!PhotonNetwork.connected)
		{
			Debug.Log ("  LoadLevel MainMenu");
			Application.LoadLevel ("MainMenu");
			return;
		}
		// Переведем наши точки респавна в массив
		RedSpawns = System.Array.FindAll(RedSpawn.GetComponentsInChildren<Transform>(), t => t != RedSpawn.transform);
		BlueSpawns = System.Array.FindAll(BlueSpawn.GetComponentsInChildren<Transform>(), t => t != BlueSpawn.transform);
		NoneSpawns = System.Array.FindAll(NoneSpawn.GetComponentsInChildren<Transform>(), t => t != NoneSpawn.transform);
		// Возведем в квадрат дистанцию, чтобы корень каждый раз не высчитывался
		spawnDistance *= spawnDistance;
	}
	
	public void CreateLocalPlayer(Team team)
	{
		int weaponLvl = 0;
		// Mounted names must match enum member names exactly, or Enum.Parse throws. The level is
		// the enum's int value.
		if (!string.IsNullOrEmpty (CsGlobals.myCurrentCar.MountedWeaponName))
			weaponLvl = (int)(BaseWeapons)System.Enum.Parse (typeof(BaseWeapons), CsGlobals.myCurrentCar.MountedWeaponName);
		int ramLvl = 0;
		if (!string.IsNullOrEmpty (CsGlobals.myCurrentCar.MountedRamName))
			ramLvl = (int)(RamWeapons)System.Enum.Parse (typeof(RamWeapons), CsGlobals.myCurrentCar.MountedRamName);
		// Receivers read the instantiation data by index, so the order (team, weapon, ram,
		// consumable, ult-up, premium, name) must stay fixed.
		object[] data = new object[] {
			(int)team, 
            weaponLvl, 
            ramLvl,
            CsGlobals.myCurrentCar.MountedConsumableName,
            CsGlobals.myCurrentCar.MountedUltUpName,
            CsGlobals.IsPrem,
            PhotonNetwork.playerName
		};

		// Создадим префаб машины из папки Resources
		string curr = CsGlobals.myCurrentCar.current;
		// The car name is the prefab name under Resources. The car spawns at the origin and is
		// moved right after.
		var car = PhotonNetwork.Instantiate(curr, Vector3.zero, Quaternion.identity, 0, data);

		// Выберем респавн-поинт и поместим туда машину
		Transform sp = FindSpawnPoint(team);
		car.transform.position = sp.transform.position;
		car.transform.rotation = sp.transform.rotation;

		var effector = car.GetComponent<Car>();
		effector.ads = SM.ads;

        // The room must already hold IDRoom, which ChoiceOfLoaction sets.
        SM.room = (string)PhotonNetwork.room.customProperties[RoomProperty.IDRoom];
		SM.UserLoginRoom = car.GetComponent<PhotonView> ().ownerId.ToString();
		SM.RoomData ("add_user", null);
		car.GetComponent<RCCCarControllerV2>().maxspeed= CsGlobals.myCurrentCar.CurrentCar.speed;
		effector.SetTeam(team);
		effector.OnBaseWeaponChanged((BaseWeapons)weaponLvl);
		effector.OnRamWeaponChanged((RamWeapons)ramLvl);
		effector.OnConsumableChanged(CsGlobals.myCurrentCar.MountedConsumableName);
		effector.OnUltUpChanged(CsGlobals.myCurrentCar.MountedUltUpName);
		effector.premiumOn = CsGlobals.IsPrem;
		effector.NickName = car.GetComponent<PhotonView>().owner.name;
		if (effector.premiumOn)
		{
			// A premium percent of 20 gives a factor of 1.2.
			effector.premiumKoeff= 1f + CsGlobals.consumableList.Find (x => x.typeConsumable == TypeConsumable.PremiumAccount).percent/100f;
		}


		// Поставим камеру за машину
		RCCCarCamera CarCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCarCamera>();
		CarCamera.playerCar = car.transform;
		CarCamera.directionGravity = car.transform.Find("Effects/DirectionGravity");
		float CarCamera_distance = car.GetComponent<RCCCarCameraConfig>().distance;
		float CarCamera_height = car.GetComponent<RCCCarCameraConfig>().height;
		CarCamera.distance = CarCamera_distance;
		CarCamera.height = CarCamera_height;
		
		
		RCCCameraOrbit CarCameraOrbit = CarCamera.GetComponent<RCCCameraOrbit>();
		CarCameraOrbit.target = car.transform;
		CarCameraOrbit.distance = CarCamera_distance;
		// The camera is enabled only after its target, distance and height are set.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCarCamera>().enabled = true;
	}

	/// <summary>
	/// Выбирает ближайший в команде пустой респавн-поинт
	/// </summary>
	public Transform FindSpawnPoint(Team playerTeam)
	{ 
		Transform[] selectedSpawns;
		Transform bestSpawn = null;

		if (playerTeam == Team.Red)
		{
			selectedSpawns = RedSpawns; // Если это первый игрок - выбираем красные респавн поинты
		}
		else if(playerTeam == Team.Blue)
		{
			selectedSpawns = BlueSpawns; // Еесли второй - синие
		}
		else
		{
			selectedSpawns = NoneSpawns; // Если без команды - нейтральные респавн поинты


		}

		// выбирем наудачу один из точек респавна
		Transform testSpawn = selectedSpawns[UnityEngine.Random.Range(0, selectedSpawns.Length)];
		bestSpawn = testSpawn;

		// проверяем на наличие поблизости машинок
		// At most ten draws per point; when every draw was taken, the last one drawn is used.
		int draws = 10 * selectedSpawns.Length;
		while (!CheckEmptySpawnPoint(testSpawn.position,testSpawn) && --draws > 0)
		{
			testSpawn = selectedSpawns[UnityEngine.Random.Range(0, selectedSpawns.Length)];
			bestSpawn = testSpawn;
			
		} // если машина поблизости нашлась выбираем другой респавн поинт

	
		return bestSpawn;
	}

	/// <summary>
	/// Проверка на пустовату - используем на районе "точки" целого квадрата, простенько но работает =)
	/// </summary>
	bool CheckEmptySpawnPoint(Vector3 point, Transform sp)
	{
		GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
		foreach (var car in cars)
			if ( (car.transform.position-point).sqrMagnitude < spawnDistance)
				return false;
		return true;
	}
}
