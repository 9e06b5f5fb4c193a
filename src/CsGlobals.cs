/*
 * Holds the game's data tables, read from a JSON text resource, and the player's owned cars with
 * their mounted items, kept in PlayerPrefs. The static constructor runs LoadTables before
 * LoadBoughtCars, so the first use of any member fills the tables and then restores the saved
 * cars. LoadBoughtCars needs carList already filled to accept the saved current car. Ownership
 * questions read item counts from SocialManager's social data. Mounted item names live in
 * myCarList, and every mount writes through SaveBoughtCars before its event is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Game-wide tables and state. The tables come from the TextAsset "GameData" (src/Resources/GameData.json),
/// one JSON object whose values are arrays of objects with camelCase keys named after the fields below.
/// The player's own cars and their mounted items are kept in PlayerPrefs by SaveBoughtCars.
/// </summary>
public static class CsGlobals
{
	#region Enums

	/// <summary>
	/// Battle areas list these by member name, case-insensitive, or by int value, so renaming or
	/// renumbering a member stops matching rows in GameData from being read.
	/// </summary>
	public enum GameMode
	{
		Deathmatch = 0,
		TDM = 1,
		Training = 2,
		Single = 3
	}

	/// <summary>
	/// Difficulty. The int value is stored in the room property "DM".
	/// </summary>
	public enum DMode
	{
		EASY = 0,
		MEDIUM = 1,
		HARD = 2,
		HERO = 3
	}

	public enum GMode
	{
		Default = 0
	}

	#endregion

	#region Table rows

	/// <summary>
	/// Keys missing from a carList row leave 0 or an empty string, except scaleSpecWeaponMount,
	/// which defaults to 1; an unknown carElement falls back to Elements.None with a warning.
	/// </summary>
	public class Car
	{
		public string name = string.Empty;
		public string title = string.Empty;
		public int price;
		public float hp;
		public float armor;
		public float speed;
		public float damage;
		public Elements carElement;
		public float resistWater;
		public float resistFire;
		public float resistEarth;
		public float resistAcid;
		public float resistAir;
		public float resistEther;
		public float resistMetal;
		public float damageDoT;
		public float timeDoT;
		/// <summary>
		/// Read through GetInt, so a fractional value in the file is rounded to the nearest even
		/// integer, e.g. 12.5 becomes 12.
		/// </summary>
		public int probExplosion;
		public float rechargeTimeUlt;
		public float damage_from_ultimates;
		public float shieldUltDamage;
		public float scaleSpecWeaponMount = 1f;
	}

	/// <summary>
	/// A base gun (weaponList) or a special weapon (specWeaponList). A damage of 0 means the shot
	/// deals dps * rechange.
	/// </summary>
	public class Weapon
	{
		public string name = string.Empty;
		public string title = string.Empty;
		public int price;
		public float damage;
		public float dps;
		public float rechange;
		public float chanceToHit;
		public Elements element;
		public int numberRoundsCartridge;
		public float rechangeTimeCartridge;
		public float timeLife;
		public bool purchased;
	}

	/// <summary>
	/// A missing or unknown group defaults to Consumable, so such rows land in
	/// consumableConsumableList and mount into the consumable slot.
	/// </summary>
	public class Consumable
	{
		public string name = string.Empty;
		public string title = string.Empty;
		public GroupConsumable group;
		public TypeConsumable typeConsumable;
		public float percent;
		public int price;
		public int quantity;
		public bool flagVisInShop;
		public bool flagVisCenaNumber;
	}

	public class Ram
	{
		public string name = string.Empty;
		public int price;
	}

	public class BattleArea
	{
		public string name = string.Empty;
		public string note = string.Empty;
		public byte maxPlayer;
		/// <summary>
		/// Entries that name no GameMode are dropped with a warning; an area with no readable modes
		/// keeps an empty list.
		/// </summary>
		public List<GameMode> availableGameModes = new List<GameMode>();
		public bool botsAvailable;
	}

	/// <summary>
	/// Per-car growth with the level in battle: each value is the percent reached at
	/// maxLevelInBattle (chanceToHit is added to the hit chance as a fraction).
	/// </summary>
	public class LevelCarKoef
	{
		public string nameCar;
		public float hp;
		public float damage;
		public float resistWater;
		public float resistFire;
		public float resistEarth;
		public float resistAcid;
		public float resistAir;
		public float resistEther;
		public float resistMetal;
		public float damageFromUltimates;
		public float damageDoT;
		public float timeDoT;
		public float probExplosion;
		public float shieldUltDamage;
		public float damageTaran;
		public float chanceToHit;

		/// <summary>
		/// LoadTables passes the values by position in exactly this order; all but the first are
		/// floats, so reordering the parameters would swap stats without any compile error.
		/// </summary>
		public LevelCarKoef(string nameCar, float hp, float damage,
			float resistWater, float resistFire, float resistEarth, float resistAcid,
			float resistAir, float resistEther, float resistMetal,
			float damageFromUltimates, float damageDoT, float timeDoT, float probExplosion,
			float shieldUltDamage, float damageTaran, float chanceToHit)
		{
			this.nameCar = nameCar;
			this.hp = hp;
			this.damage = damage;
			this.resistWater = resistWater;
			this.resistFire = resistFire;
			this.resistEarth = resistEarth;
			this.resistAcid = resistAcid;
			this.resistAir = resistAir;
			this.resistEther = resistEther;
			this.resistMetal = resistMetal;
			this.damageFromUltimates = damageFromUltimates;
			this.damageDoT = damageDoT;
			this.timeDoT = timeDoT;
			this.probExplosion = probExplosion;
			this.shieldUltDamage = shieldUltDamage;
			this.damageTaran = damageTaran;
			this.chanceToHit = chanceToHit;
		}
	}

	/// <summary>
	/// Player level by wins; levelPlayerList holds the entries 0 to 50 in order.
	/// </summary>
	public class LevelPlayer
	{
		/// <summary>
		/// LoadTables sorts these by level after reading, so file order does not matter; duplicate
		/// levels keep no fixed order because List.Sort is unstable.
		/// </summary>
		public int level;
		public int wins;
	}

	/// <summary>
	/// Experience a car needs in one battle to reach a level.
	/// </summary>
	public class MyExpInBattle
	{
		/// <summary>
		/// LoadTables sorts these by exp in ascending order, not by level.
		/// </summary>
		public int level;
		public int exp;
	}

	public class CarSpecWeaponScale
	{
		public string nameCar = string.Empty;
		public string nameSpecWeapon = string.Empty;
		public float scale = 1f;
	}

	public class Options
	{
		public DMode ModeDifficult = DMode.EASY;
		public GMode Mode = GMode.Default;
	}

	#endregion

	#region Player state classes

	/// <summary>
	/// An owned car and the item names mounted on it; string.Empty means nothing mounted.
	/// </summary>
	public class MyCar
	{
		public string nameCar;
		public string mountedWeaponName;
		public string mountedRamName;
		/// <summary>
		/// These two start empty; the constructor only fills the name, weapon and ram, and any of
		/// those may be null, which SaveBoughtCars writes as empty.
		/// </summary>
		public string mountedConsumableName = string.Empty;
		public string mountedUltUpName = string.Empty;

		public MyCar(string nameCar, string mountedWeaponName, string mountedRamName)
		{
			this.nameCar = nameCar;
			this.mountedWeaponName = mountedWeaponName;
			this.mountedRamName = mountedRamName;
		}
	}

	/// <summary>
	/// The car the player drives. Setting current raises onChange.
	/// </summary>
	public class MyCurrentCar
	{
		private string m_current;

		public event Action onChange;

		public MyCurrentCar(string current)
		{
			m_current = current;
		}

		/// <summary>
		/// The setter raises onChange even when the value is unchanged, and it does not persist;
		/// the new name reaches PlayerPrefs only when SaveBoughtCars next runs.
		/// </summary>
		public string current
		{
			get { return m_current; }
			set
			{
				m_current = value;
				if (onChange != null)
				{
					onChange();
				}
			}
		}

		/// <summary>
		/// Searches carList on every get; it is null when the name is not in the table, e.g. after
		/// a reload that dropped that car.
		/// </summary>
		public Car CurrentCar
		{
			get { return carList.Find(x => x.name == m_current); }
		}

		public string MountedWeaponName { get { return Mounted(c => c.mountedWeaponName); } }

		public string MountedRamName { get { return Mounted(c => c.mountedRamName); } }

		public string MountedConsumableName { get { return Mounted(c => c.mountedConsumableName); } }

		public string MountedUltUpName { get { return Mounted(c => c.mountedUltUpName); } }

		/// <summary>
		/// A slot of this car's entry in myCarList, or empty when the car is not there.
		/// </summary>
		private string Mounted(Func<MyCar, string> slot)
		{
			MyCar myCar = FindMyCar(m_current);
			return myCar != null ? slot(myCar) : string.Empty;
		}
	}

	/// <summary>
	/// The car shown in the shop and wiki. Setting selected raises onChange; mounting raises the
	/// matching onChange* event with the item name.
	/// </summary>
	public class MySelectedCar
	{
		public enum WeaponStatus
		{
			Purchased,
			NotPurchased,
			Mount,
			Mounted
		}

		private string m_selected;

		public event Action onChange;
		public event Action<string> onChangeWeapon;
		public event Action<string> onChangeRam;
		public event Action<string> onChangeConsumable;

		public MySelectedCar(string selected)
		{
			m_selected = selected;
		}

		/// <summary>
		/// Like current, the setter raises onChange on every assignment, including the same name
		/// again.
		/// </summary>
		public string selected
		{
			get { return m_selected; }
			set
			{
				m_selected = value;
				if (onChange != null)
				{
					onChange();
				}
			}
		}

		public Car SelectedCar
		{
			get { return carList.Find(x => x.name == m_selected); }
		}

		/// <summary>
		/// Owned means a positive item count in the player's social data; without social data,
		/// a car counts as owned when it is in myCarList.
		/// </summary>
		public bool isBoughtCar()
		{
			// Without social data, e.g. before the player's entry arrives, ownership falls back to
			// the saved myCarList.
			if (!HasSocialData())
			{
				return FindMyCar(m_selected) != null;
			}
			return GetItemCount(m_selected) > 0;
		}

		/// <summary>
		/// The count is looked up by item name only, without checking weaponList, which is why
		/// getSlotStatus also uses it for rams.
		/// </summary>
		public bool isBoughtWeapon(string weaponName)
		{
			return GetItemCount(weaponName) > 0;
		}

		/// <summary>
		/// The number of copies the player owns.
		/// </summary>
		public int isBoughtConsumable(string consumableName)
		{
			return GetItemCount(consumableName);
		}

		public WeaponStatus getWeaponStatus(string weaponName)
		{
			return getSlotStatus(weaponName, c => c.mountedWeaponName);
		}

		public WeaponStatus getRamStatus(string ramName)
		{
			return getSlotStatus(ramName, c => c.mountedRamName);
		}

		/// <summary>
		/// An item's status against one slot of the selected car: not owned, owned (the car is not
		/// the player's), mounted in that slot, or ready to mount.
		/// </summary>
		private WeaponStatus getSlotStatus(string itemName, Func<MyCar, string> slot)
		{
			// Example: an owned gun, on a selected car that is in myCarList and owned, whose
			// weapon slot holds that gun, gives Mounted; the same car with another gun in the slot
			// gives Mount.
			if (!isBoughtWeapon(itemName))
			{
				return WeaponStatus.NotPurchased;
			}
			MyCar myCar = FindMyCar(m_selected);
			// A car that is in myCarList but has no positive count in social data still counts as
			// not the player's here, so nothing can be mounted on it.
			if (myCar == null || !isBoughtCar())
			{
				return WeaponStatus.Purchased;
			}
			return slot(myCar) == itemName ? WeaponStatus.Mounted : WeaponStatus.Mount;
		}

		public WeaponStatus getConsumableStatus(string consumableName)
		{
			if (isBoughtConsumable(consumableName) <= 0)
			{
				return WeaponStatus.NotPurchased;
			}
			MyCar myCar = FindMyCar(m_selected);
			Consumable consumable = consumableList.Find(x => x.name == consumableName);
			// Premium consumables never reach Mount or Mounted, and neither does a name missing
			// from consumableList.
			if (myCar == null || !isBoughtCar() || consumable == null || consumable.group == GroupConsumable.Premium)
			{
				return WeaponStatus.Purchased;
			}
			// Only UltUp items are checked against the ult-up slot; every other group that gets
			// here is checked against the consumable slot.
			string mountedName = (consumable.group == GroupConsumable.UltUp) ? myCar.mountedUltUpName : myCar.mountedConsumableName;
			return mountedName == consumableName ? WeaponStatus.Mounted : WeaponStatus.Mount;
		}

		/// <summary>
		/// No ownership check is made here; the only guard is that the selected car is in
		/// myCarList.
		/// </summary>
		public void MountWeapon(string weaponName)
		{
			MyCar myCar = FindMyCar(m_selected);
			if (myCar == null)
			{
				return;
			}
			myCar.mountedWeaponName = weaponName;
			// The save comes before the event, so handlers already see the new mount in
			// PlayerPrefs.
			SaveBoughtCars();
			if (onChangeWeapon != null)
			{
				onChangeWeapon(weaponName);
			}
		}

		/// <summary>
		/// Mounts a consumable, or an ult-up when the item's group is UltUp, on the selected car.
		/// Unknown names and Premium items change nothing.
		/// </summary>
		public void MountConsumable(string consumableName)
		{
			MyCar myCar = FindMyCar(m_selected);
			Consumable consumable = consumableList.Find(x => x.name == consumableName);
			if (myCar == null || consumable == null)
			{
				return;
			}
			// The group picks the slot; Premium or any other group returns before saving, so no
			// event is raised.
			if (consumable.group == GroupConsumable.UltUp)
			{
				myCar.mountedUltUpName = consumableName;
			}
			else if (consumable.group == GroupConsumable.Consumable)
			{
				myCar.mountedConsumableName = consumableName;
			}
			else
			{
				return;
			}
			SaveBoughtCars();
			if (onChangeConsumable != null)
			{
				onChangeConsumable(consumableName);
			}
		}
	}

	#endregion

	#region Tables

	/// <summary>
	/// LoadTables replaces these lists rather than clearing them, so a reference kept from before a
	/// reload still holds the old rows.
	/// </summary>
	public static List<Car> carList = new List<Car>();
	public static List<Weapon> weaponList = new List<Weapon>();
	public static List<Weapon> specWeaponList = new List<Weapon>();
	public static List<Consumable> consumableList = new List<Consumable>();
	/// <summary>
	/// The entries of consumableList whose group is Consumable.
	/// </summary>
	public static List<Consumable> consumableConsumableList = new List<Consumable>();
	public static List<Ram> ramList = new List<Ram>();
	public static List<BattleArea> battleAreaList = new List<BattleArea>();
	public static List<LevelCarKoef> levelCarsKoefList = new List<LevelCarKoef>();
	public static List<LevelPlayer> levelPlayerList = new List<LevelPlayer>();
	public static List<MyExpInBattle> myExpInBattleList = new List<MyExpInBattle>();
	public static List<CarSpecWeaponScale> carSpecWeaponScaleList = new List<CarSpecWeaponScale>();

	/// <summary>
	/// These defaults stay in force unless a row of the "settings" array gives the key.
	/// </summary>
	public static int maxLevelInBattle = 10;
	public static float resistKoeffA = 0.5f;
	public static float resistLambda = 2f;

	#endregion

	#region State

	public static Dictionary<string, GameObject> specialWeaponsCache = new Dictionary<string, GameObject>();

	public static List<MyCar> myCarList = new List<MyCar>();
	/// <summary>
	/// Stays null unless LoadBoughtCars finds a saved current car that still exists in carList.
	/// </summary>
	public static MyCurrentCar myCurrentCar;
	public static MySelectedCar mySelectedCar;
	public static Quaternion carCurrentRotation = Quaternion.identity;

	public static string nameCurLevel = string.Empty;
	public static GameMode myCurrentGameMode = GameMode.Deathmatch;
	public static Options myOptions = new Options();
	public static bool HeroicMode = false;
	public static bool IsPrem = false;
	public static bool isDevMode = false;
	/// <summary>
	/// 1 until the first battle's turn-button tutorial is done, then 0.
	/// </summary>
	public static int isFirstStart = 1;
	public static string LastRoomPlayer = string.Empty;
	public static float LocalTime = 0;
	public static float saveTime = 0;

	private const string BoughtCarsKey = "BoughtCars";
	private const string CurrentCarKey = "CurrentCar";

	#endregion

	/// <summary>
	/// The order matters: LoadBoughtCars checks the saved current car against carList, which would
	/// be empty before LoadTables.
	/// </summary>
	static CsGlobals()
	{
		LoadTables();
		LoadBoughtCars();
	}

	#region Loading

	/// <summary>
	/// (Re)reads every table from Resources/GameData. A missing or broken file leaves the tables
	/// as they were.
	/// </summary>
	public static void LoadTables()
	{
		TextAsset textAsset = Resources.Load("GameData") as TextAsset;
		if (textAsset == null)
		{
			Debug.LogWarning("GameData not found");
			return;
		}

		// A parse failure returns before any table or setting is touched.
		JsonData root;
		try
		{
			root = JsonMapper.ToObject(textAsset.text);
		}
		catch (Exception e)
		{
			Debug.LogWarning("GameData parse error: " + e.Message);
			return;
		}

		// Rows go into local lists, and the static tables are only swapped at the end, so a reload
		// never leaves a table half filled.
		List<Car> cars = new List<Car>();
		foreach (JsonData row in GetRows(root, "carList"))
		{
			Car car = new Car();
			car.name = GetString(row, "name");
			car.title = GetString(row, "title");
			car.price = GetInt(row, "price");
			car.hp = GetFloat(row, "hp");
			car.armor = GetFloat(row, "armor");
			car.speed = GetFloat(row, "speed");
			car.damage = GetFloat(row, "damage");
			car.carElement = GetEnum(row, "carElement", Elements.None);
			car.resistWater = GetFloat(row, "resistWater");
			car.resistFire = GetFloat(row, "resistFire");
			car.resistEarth = GetFloat(row, "resistEarth");
			car.resistAcid = GetFloat(row, "resistAcid");
			car.resistAir = GetFloat(row, "resistAir");
			car.resistEther = GetFloat(row, "resistEther");
			car.resistMetal = GetFloat(row, "resistMetal");
			car.damageDoT = GetFloat(row, "damageDoT");
			car.timeDoT = GetFloat(row, "timeDoT");
			car.probExplosion = GetInt(row, "probExplosion");
			car.rechargeTimeUlt = GetFloat(row, "rechargeTimeUlt");
			car.damage_from_ultimates = GetFloat(row, "damage_from_ultimates");
			car.shieldUltDamage = GetFloat(row, "shieldUltDamage");
			car.scaleSpecWeaponMount = GetFloat(row, "scaleSpecWeaponMount", 1f);
			cars.Add(car);
		}

		List<Consumable> consumables = new List<Consumable>();
		foreach (JsonData row in GetRows(root, "consumableList"))
		{
			Consumable consumable = new Consumable();
			consumable.name = GetString(row, "name");
			consumable.title = GetString(row, "title");
			consumable.group = GetEnum(row, "group", GroupConsumable.Consumable);
			consumable.typeConsumable = GetEnum(row, "typeConsumable", TypeConsumable.NONE);
			consumable.percent = GetFloat(row, "percent");
			consumable.price = GetInt(row, "price");
			consumable.quantity = GetInt(row, "quantity");
			consumable.flagVisInShop = GetBool(row, "flagVisInShop");
			consumable.flagVisCenaNumber = GetBool(row, "flagVisCenaNumber");
			consumables.Add(consumable);
		}

		List<Ram> rams = new List<Ram>();
		foreach (JsonData row in GetRows(root, "ramList"))
		{
			Ram ram = new Ram();
			ram.name = GetString(row, "name");
			ram.price = GetInt(row, "price");
			rams.Add(ram);
		}

		List<BattleArea> battleAreas = new List<BattleArea>();
		foreach (JsonData row in GetRows(root, "battleAreaList"))
		{
			BattleArea battleArea = new BattleArea();
			battleArea.name = GetString(row, "name");
			battleArea.note = GetString(row, "note");
			// The int is cast to byte without a check, so a value above 255 wraps, e.g. 300
			// becomes 44.
			battleArea.maxPlayer = (byte)GetInt(row, "maxPlayer");
			battleArea.botsAvailable = GetBool(row, "botsAvailable");
			// A missing, null or non-array value leaves the area with no game modes and no
			// warning.
			if (row.ContainsKey("availableGameModes") && row["availableGameModes"] != null && row["availableGameModes"].IsArray)
			{
				JsonData modes = row["availableGameModes"];
				for (int i = 0; i < modes.Count; i++)
				{
					GameMode mode;
					if (TryParseEnum(modes[i], out mode))
					{
						battleArea.availableGameModes.Add(mode);
					}
				}
			}
			battleAreas.Add(battleArea);
		}

		List<LevelCarKoef> levelCarsKoefs = new List<LevelCarKoef>();
		foreach (JsonData row in GetRows(root, "levelCarsKoefList"))
		{
			levelCarsKoefs.Add(new LevelCarKoef(GetString(row, "nameCar"),
				GetFloat(row, "hp"),
				GetFloat(row, "damage"),
				GetFloat(row, "resistWater"),
				GetFloat(row, "resistFire"),
				GetFloat(row, "resistEarth"),
				GetFloat(row, "resistAcid"),
				GetFloat(row, "resistAir"),
				GetFloat(row, "resistEther"),
				GetFloat(row, "resistMetal"),
				GetFloat(row, "damageFromUltimates"),
				GetFloat(row, "damageDoT"),
				GetFloat(row, "timeDoT"),
				GetFloat(row, "probExplosion"),
				GetFloat(row, "shieldUltDamage"),
				GetFloat(row, "damageTaran"),
				GetFloat(row, "chanceToHit")));
		}

		List<LevelPlayer> levelPlayers = new List<LevelPlayer>();
		foreach (JsonData row in GetRows(root, "levelPlayerList"))
		{
			LevelPlayer levelPlayer = new LevelPlayer();
			levelPlayer.level = GetInt(row, "level");
			levelPlayer.wins = GetInt(row, "wins");
			levelPlayers.Add(levelPlayer);
		}
		// Sorting by level makes the list index follow the level, whatever the file order.
		levelPlayers.Sort((a, b) => a.level.CompareTo(b.level));

		List<MyExpInBattle> expInBattle = new List<MyExpInBattle>();
		foreach (JsonData row in GetRows(root, "myExpInBattleList"))
		{
			MyExpInBattle myExpInBattle = new MyExpInBattle();
			myExpInBattle.level = GetInt(row, "level");
			myExpInBattle.exp = GetInt(row, "exp");
			expInBattle.Add(myExpInBattle);
		}
		// Sorted by required exp, so a scan from the start meets the thresholds in rising order.
		expInBattle.Sort((a, b) => a.exp.CompareTo(b.exp));

		List<CarSpecWeaponScale> scales = new List<CarSpecWeaponScale>();
		foreach (JsonData row in GetRows(root, "carSpecWeaponScaleList"))
		{
			CarSpecWeaponScale scale = new CarSpecWeaponScale();
			scale.nameCar = GetString(row, "nameCar");
			scale.nameSpecWeapon = GetString(row, "nameSpecWeapon");
			scale.scale = GetFloat(row, "scale", 1f);
			scales.Add(scale);
		}

		// Settings are applied as they are read; each key defaults to its current value, so a
		// missing key changes nothing, and with several rows the last one wins, e.g.
		// maxLevelInBattle 10 then 12 leaves 12.
		foreach (JsonData row in GetRows(root, "settings"))
		{
			maxLevelInBattle = GetInt(row, "maxLevelInBattle", maxLevelInBattle);
			resistKoeffA = GetFloat(row, "resistKoeffA", resistKoeffA);
			resistLambda = GetFloat(row, "resistLambda", resistLambda);
		}

		// A key that is absent from the file gives an empty list here, which then replaces that
		// table.
		carList = cars;
		weaponList = ReadWeapons(root, "weaponList");
		specWeaponList = ReadWeapons(root, "specWeaponList");
		consumableList = consumables;
		// FindAll keeps the same Consumable objects as consumableList; it does not copy them.
		consumableConsumableList = consumables.FindAll(x => x.group == GroupConsumable.Consumable);
		ramList = rams;
		battleAreaList = battleAreas;
		levelCarsKoefList = levelCarsKoefs;
		levelPlayerList = levelPlayers;
		myExpInBattleList = expInBattle;
		carSpecWeaponScaleList = scales;
	}

	private static List<Weapon> ReadWeapons(JsonData root, string key)
	{
		List<Weapon> weapons = new List<Weapon>();
		foreach (JsonData row in GetRows(root, key))
		{
			Weapon weapon = new Weapon();
			weapon.name = GetString(row, "name");
			weapon.title = GetString(row, "title");
			weapon.price = GetInt(row, "price");
			weapon.damage = GetFloat(row, "damage");
			weapon.dps = GetFloat(row, "dps");
			weapon.rechange = GetFloat(row, "rechange");
			// chanceToHit defaults to 1 and rechangeTimeCartridge to -1 when the row leaves them
			// out; the other fields default to 0, false or empty.
			weapon.chanceToHit = GetFloat(row, "chanceToHit", 1f);
			weapon.element = GetEnum(row, "element", Elements.None);
			weapon.numberRoundsCartridge = GetInt(row, "numberRoundsCartridge");
			weapon.rechangeTimeCartridge = GetFloat(row, "rechangeTimeCartridge", -1f);
			weapon.timeLife = GetFloat(row, "timeLife");
			weapon.purchased = GetBool(row, "purchased");
			weapons.Add(weapon);
		}
		return weapons;
	}

	/// <summary>
	/// Array entries that are not objects, such as numbers or nulls, are skipped quietly, so a row
	/// count can be lower than the array length.
	/// </summary>
	private static List<JsonData> GetRows(JsonData root, string key)
	{
		List<JsonData> rows = new List<JsonData>();
		if (root == null || !root.IsObject || !root.ContainsKey(key))
		{
			return rows;
		}
		JsonData array = root[key];
		if (array == null || !array.IsArray)
		{
			return rows;
		}
		for (int i = 0; i < array.Count; i++)
		{
			if (array[i] != null && array[i].IsObject)
			{
				rows.Add(array[i]);
			}
		}
		return rows;
	}

	private static JsonData GetValue(JsonData row, string key)
	{
		if (row == null || !row.ContainsKey(key))
		{
			return null;
		}
		return row[key];
	}

	private static string GetString(JsonData row, string key)
	{
		JsonData value = GetValue(row, key);
		if (value == null)
		{
			return string.Empty;
		}
		// Non-string values are turned into text, e.g. a number 5 becomes "5".
		return value.IsString ? (string)value : value.ToString();
	}

	/// <summary>
	/// Returns the default only for a missing value or text that does not parse; booleans count as
	/// 1 or 0.
	/// </summary>
	private static double GetDouble(JsonData value, double defaultValue)
	{
		if (value == null)
		{
			return defaultValue;
		}
		if (value.IsInt)
		{
			return (int)value;
		}
		if (value.IsLong)
		{
			return (long)value;
		}
		if (value.IsDouble)
		{
			return (double)value;
		}
		if (value.IsBoolean)
		{
			return (bool)value ? 1 : 0;
		}
		double parsed;
		// Parsing uses the invariant culture, so "1.5" reads as 1.5 on any device locale, while
		// "1,5" fails and gives the default.
		if (value.IsString && double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed))
		{
			return parsed;
		}
		return defaultValue;
	}

	private static float GetFloat(JsonData row, string key, float defaultValue = 0f)
	{
		return (float)GetDouble(GetValue(row, key), defaultValue);
	}

	private static int GetInt(JsonData row, string key, int defaultValue = 0)
	{
		// Math.Round rounds halves to the even integer here, e.g. 2.5 gives 2 and 3.5 gives 4.
		return (int)Math.Round(GetDouble(GetValue(row, key), defaultValue));
	}

	private static bool GetBool(JsonData row, string key)
	{
		JsonData value = GetValue(row, key);
		if (value == null)
		{
			return false;
		}
		if (value.IsBoolean)
		{
			return (bool)value;
		}
		if (value.IsString)
		{
			// Text is trimmed and lowercased, so " TRUE " and "1" are true, while "yes" or "0" are
			// false.
			string text = ((string)value).Trim().ToLowerInvariant();
			return text == "true" || text == "1";
		}
		// Any other value is true when its number is not zero, e.g. 2 or 0.5.
		return GetDouble(value, 0) != 0;
	}

	private static T GetEnum<T>(JsonData row, string key, T defaultValue) where T : struct
	{
		T result;
		if (TryParseEnum(GetValue(row, key), out result))
		{
			return result;
		}
		return defaultValue;
	}

	/// <summary>
	/// Accepts a member name (case-insensitive) or its int value.
	/// </summary>
	private static bool TryParseEnum<T>(JsonData value, out T result) where T : struct
	{
		result = default(T);
		if (value == null)
		{
			return false;
		}
		// Any integer is accepted, even one that matches no member, e.g. 99 becomes an undefined
		// value of T.
		if (value.IsInt || value.IsLong)
		{
			result = (T)Enum.ToObject(typeof(T), (int)GetDouble(value, 0));
			return true;
		}
		// Enum.TryParse also accepts numeric text, so IsDefined rejects text such as "99" that
		// names no member.
		if (value.IsString && Enum.TryParse<T>(((string)value).Trim(), true, out result) && Enum.IsDefined(typeof(T), result))
		{
			return true;
		}
		// A JSON double such as 1.0 fails both tests and lands here, falling back to the default.
		Debug.LogWarning("GameData: unknown " + typeof(T).Name + " " + value.ToString());
		result = default(T);
		return false;
	}

	#endregion

	#region Player's cars

	private static MyCar FindMyCar(string nameCar)
	{
		// Returns the first entry with that name; LoadBoughtCars skips duplicates, so there is at
		// most one per saved name.
		return myCarList.Find(x => x.nameCar == nameCar);
	}

	private static bool HasSocialData()
	{
		SocialManager sm = SocialManager.Instance;
		// True only when SocialManager exists, has a user id, and holds social data under that id.
		return sm != null && sm.UserId != null && sm.SocialData.ContainsKey(sm.UserId);
	}

	/// <summary>
	/// The player's count of an item from the social data, 0 when unknown.
	/// </summary>
	private static int GetItemCount(string itemName)
	{
		// A null or empty name gives 0, as does a name the player's items do not list.
		if (string.IsNullOrEmpty(itemName) || !HasSocialData())
		{
			return 0;
		}
		SocialManager sm = SocialManager.Instance;
		int count;
		if (sm.SocialData[sm.UserId].Items.TryGetValue(itemName, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// Writes myCarList (car, weapon, ram, consumable and ult-up names) and the current car's name
	/// to PlayerPrefs.
	/// </summary>
	public static void SaveBoughtCars()
	{
		List<string> cars = new List<string>();
		foreach (MyCar myCar in myCarList)
		{
			// Each car becomes five comma-joined fields, and the cars are joined with ';', so
			// names that contain ',' or ';' do not load back intact.
			cars.Add(string.Join(",", new string[] {
				myCar.nameCar ?? string.Empty,
				myCar.mountedWeaponName ?? string.Empty,
				myCar.mountedRamName ?? string.Empty,
				myCar.mountedConsumableName ?? string.Empty,
				myCar.mountedUltUpName ?? string.Empty
			}));
		}
		PlayerPrefs.SetString(BoughtCarsKey, string.Join(";", cars.ToArray()));
		// With no current car, the earlier saved current car name is left in PlayerPrefs.
		if (myCurrentCar != null && myCurrentCar.current != null)
		{
			PlayerPrefs.SetString(CurrentCarKey, myCurrentCar.current);
		}
	}

	private static void LoadBoughtCars()
	{
		// The list is replaced, not merged, so only what PlayerPrefs holds survives this call.
		myCarList = new List<MyCar>();
		string saved = PlayerPrefs.GetString(BoughtCarsKey, string.Empty);
		if (!string.IsNullOrEmpty(saved))
		{
			foreach (string entry in saved.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] fields = entry.Split(',');
				// Empty names and repeated car names are skipped, so the first saved entry of a
				// car wins.
				if (fields.Length == 0 || fields[0] == string.Empty || FindMyCar(fields[0]) != null)
				{
					continue;
				}
				// Missing trailing fields become empty, e.g. "CarA,GunMK1" gives weapon GunMK1 and
				// an empty ram, consumable and ult-up.
				MyCar myCar = new MyCar(fields[0],
					fields.Length > 1 ? fields[1] : string.Empty,
					fields.Length > 2 ? fields[2] : string.Empty);
				myCar.mountedConsumableName = fields.Length > 3 ? fields[3] : string.Empty;
				myCar.mountedUltUpName = fields.Length > 4 ? fields[4] : string.Empty;
				myCarList.Add(myCar);
			}
		}

		string current = PlayerPrefs.GetString(CurrentCarKey, string.Empty);
		// A saved name that is not in carList is ignored, so myCurrentCar keeps its previous
		// value, null on first load.
		if (!string.IsNullOrEmpty(current) && carList.Exists(x => x.name == current))
		{
			myCurrentCar = new MyCurrentCar(current);
		}
	}

	#endregion

	/// <summary>
	/// Depth-first search below parent for a transform with this name (parent itself is not
	/// tested).
	/// </summary>
	public static Transform GetTransformChild(Transform parent, string name)
	{
		if (parent == null)
		{
			return null;
		}
		// Each child is tested before its own subtree and before the next sibling, so the first
		// match in that order is returned.
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = GetTransformChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
