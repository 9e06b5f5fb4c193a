/*
 * Holds one player's profile and battle statistics as settable properties, plus three string-keyed
 * counter tables: owned items, item levels and kills per weapon. The constructor seeds every known
 * key with zero, so readers can index those tables directly. FormatName builds a display name
 * capped at 20 characters.
 */
using System.Collections.Generic;

public class SocialData
{
	public string ViewerId { get; set; }
	public string NickName { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public string Email { get; set; }
    public int Points { get; set; }
    public int PlayerLevel { get; set; }
    public int PlayerExp { get; set; }
    public int PlayerMinExp { get; set; }
    public int PlayerMaxExp { get; set; }
	public int Battles { get; set; }
	public int Wins { get; set; }
	public int Lesions { get; set; }
	public int Draws { get; set; }
	public int Kills { get; set; }
	public int Losses { get; set; }
	public int Damage { get; set; }
	public int Experience { get; set; }
	public int KillsAvg { get; set; }
	public int DamageAvg { get; set; }
	public int ExperienceAvg { get; set; }
	public int KillsMax { get; set; }
	public int DamageMax { get; set; }
	public int ExperienceMax { get; set; }
	public string FavoriteWeapon { get; set; }

	/// <summary>
	/// Joins first and last name with one space, and a null part becomes empty, so a missing first
	/// name leaves a leading space. Names over 20 characters keep their first 17 and gain "...", so
	/// a 25-character name becomes 17 + 3 = 20 characters. A name of exactly 20 characters is
	/// returned whole.
	/// </summary>
	public string FormatName {
		get {
            string _name = FirstName + " " + LastName;

			if (_name.Length > 20) {
				_name = _name.Remove(17) + "...";
			}

			return _name;
		}
	}

	/// <summary>
	/// The 32 passed to each table is an initial capacity, not a limit. The constructor adds 35
	/// keys to Items and ItemLevels and 29 to WeaponsKills.
	/// </summary>
	public Dictionary<string, int> Items = new Dictionary<string, int>(32);
	public Dictionary<string, int> ItemLevels = new Dictionary<string, int>(32);
	public Dictionary<string, int> WeaponsKills = new Dictionary<string, int>(32);

	public SocialData()
	{
        // Dictionary.Add throws on a duplicate key, so each name may appear only once per table.
        // Any key read by indexer must be seeded here, or the lookup throws KeyNotFoundException.
        Items.Add("RepairKitStd", 0);
        Items.Add("RepairKitPrem", 0);
        Items.Add("ExtinguisherStd", 0);
        Items.Add("ExtinguisherPrem", 0);
        Items.Add("DeadeyeStd", 0);
        Items.Add("DeadeyePrem", 0);
        Items.Add("WeaponUpStd", 0);
        Items.Add("WeaponUpPrem", 0);
        Items.Add("ArmorUpStd", 0);
        Items.Add("ArmorUpPrem", 0);
        Items.Add("Flag", 0);
        Items.Add("FlagClan", 0);
        Items.Add("FlagBaseClan", 0);
        Items.Add("UltUpStd", 0);
        Items.Add("UltUpPrem", 0);
        Items.Add("Premium", 0);
        Items.Add("Snake", 0);
        Items.Add("Buffalo", 0);
        Items.Add("Claw", 0);
        Items.Add("BigTrice", 0);
        Items.Add("Barakuda", 0);
        Items.Add("Drako", 0);
        Items.Add("Spider", 0);
        Items.Add("Scorpio", 0);
        Items.Add("WildBoar", 0);
        Items.Add("GunMK1", 0);
        Items.Add("GunMK2", 0);
        Items.Add("GunKiller", 0);
        Items.Add("GunSD", 0);
        Items.Add("GunOrganic", 0);
        Items.Add("GunAlienHell", 0);
        Items.Add("GunOrganic2", 0);
        Items.Add("GunTacticalCannon", 0);
        Items.Add("GunTurbine", 0);
        Items.Add("Cal50", 0);

        // ItemLevels is seeded with the same 35 names as Items, in the same order, so a key valid
        // in one table is valid in the other.
        ItemLevels.Add("RepairKitStd", 0);
        ItemLevels.Add("RepairKitPrem", 0);
        ItemLevels.Add("ExtinguisherStd", 0);
        ItemLevels.Add("ExtinguisherPrem", 0);
        ItemLevels.Add("DeadeyeStd", 0);
        ItemLevels.Add("DeadeyePrem", 0);
        ItemLevels.Add("WeaponUpStd", 0);
        ItemLevels.Add("WeaponUpPrem", 0);
        ItemLevels.Add("ArmorUpStd", 0);
        ItemLevels.Add("ArmorUpPrem", 0);
        ItemLevels.Add("Flag", 0);
        ItemLevels.Add("FlagClan", 0);
        ItemLevels.Add("FlagBaseClan", 0);
        ItemLevels.Add("UltUpStd", 0);
        ItemLevels.Add("UltUpPrem", 0);
        ItemLevels.Add("Premium", 0);
        ItemLevels.Add("Snake", 0);
        ItemLevels.Add("Buffalo", 0);
        ItemLevels.Add("Claw", 0);
        ItemLevels.Add("BigTrice", 0);
        ItemLevels.Add("Barakuda", 0);
        ItemLevels.Add("Drako", 0);
        ItemLevels.Add("Spider", 0);
        ItemLevels.Add("Scorpio", 0);
        ItemLevels.Add("WildBoar", 0);
        ItemLevels.Add("GunMK1", 0);
        ItemLevels.Add("GunMK2", 0);
        ItemLevels.Add("GunKiller", 0);
        ItemLevels.Add("GunSD", 0);
        ItemLevels.Add("GunOrganic", 0);
        ItemLevels.Add("GunAlienHell", 0);
        ItemLevels.Add("GunOrganic2", 0);
        ItemLevels.Add("GunTacticalCannon", 0);
        ItemLevels.Add("GunTurbine", 0);
        ItemLevels.Add("Cal50", 0);

        // These assignments restate the int defaults. PlayerMinExp and Points are not listed here
        // and keep their default of zero.
        PlayerLevel = 0;
        PlayerExp = 0;
        PlayerMaxExp = 0;
        Battles = 0;
        Wins = 0;
        Lesions = 0;
        Draws = 0;
        Kills = 0;
        Losses = 0;
        Damage = 0;
        Experience = 0;
        KillsAvg = 0;
        DamageAvg = 0;
        ExperienceAvg = 0;
        KillsMax = 0;
        DamageMax = 0;
        ExperienceMax = 0;
        // FavoriteWeapon starts empty rather than null, unlike the other string properties, which
        // stay null until set.
        FavoriteWeapon = string.Empty;

        // WeaponsKills repeats the ten gun names from Items and adds weapon names that appear in
        // neither Items nor ItemLevels.
        WeaponsKills.Add("GunMK1", 0);
        WeaponsKills.Add("GunMK2", 0);
        WeaponsKills.Add("GunKiller", 0);
        WeaponsKills.Add("GunSD", 0);
        WeaponsKills.Add("GunOrganic", 0);
        WeaponsKills.Add("GunAlienHell", 0);
        WeaponsKills.Add("GunOrganic2", 0);
        WeaponsKills.Add("GunTacticalCannon", 0);
        WeaponsKills.Add("GunTurbine", 0);
        WeaponsKills.Add("Cal50", 0);
        WeaponsKills.Add("MachineGun", 0);
        WeaponsKills.Add("HeavyMachineGun", 0);
        WeaponsKills.Add("VulcanGun", 0);
        WeaponsKills.Add("AirGun", 0);
        WeaponsKills.Add("AntitankGun", 0);
        WeaponsKills.Add("BlasterRed", 0);
        WeaponsKills.Add("BlasterGreen", 0);
        WeaponsKills.Add("BlasterBlue", 0);
        WeaponsKills.Add("PlasmaYellow", 0);
        WeaponsKills.Add("PlasmaBlue", 0);
        WeaponsKills.Add("PlasmaRed", 0);
        WeaponsKills.Add("ElectricGun", 0);
        WeaponsKills.Add("Rockets", 0);
        WeaponsKills.Add("RocketHoming", 0);
        WeaponsKills.Add("FreezeGun", 0);
        WeaponsKills.Add("FlameThrower", 0);
        WeaponsKills.Add("OilGun", 0);
        WeaponsKills.Add("ACG", 0);
        WeaponsKills.Add("ImpulseCannon", 0);
	}
}
