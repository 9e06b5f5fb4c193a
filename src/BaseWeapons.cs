/// <summary>
/// The mounted base gun. Member names are the weapon names of the data table and the prefab names
/// under Resources/Weapons, since they are parsed from and compared with those strings. NONE is 0,
/// the level sent when no gun is mounted.
/// </summary>
public enum BaseWeapons
{
	NONE = 0,
	GunMK1 = 1,
	GunMK2 = 2,
	GunKiller = 3,
	GunSD = 4,
	GunOrganic = 5,
	GunAlienHell = 6,
	GunOrganic2 = 7,
	GunTacticalCannon = 8,
	GunTurbine = 9,
	Cal50 = 10
}
