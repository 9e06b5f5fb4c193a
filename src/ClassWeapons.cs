/// <summary>
/// The kind of damage source. The int value travels in OnGunHit2, where some callers pass plain
/// numbers: 0 is the base gun (Firearms), 1 is SpecWeapon, 3 is Ult, 5 is Other. ToString also
/// names a car's gun point.
/// </summary>
public enum ClassWeapons
{
	Firearms = 0,
	SpecWeapon = 1,
	Gun = 2,
	Ult = 3,
	Main = 4,
	Other = 5,
	None = 6,
	Melee = 7,
	AOE = 8,
	ControlledExplosion = 9,
	GaiaGenerator = 10,
	Utility = 11,
	Weapon = 12,
	Consumable = 13,
	cannon = 14
}
