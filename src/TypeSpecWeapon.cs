/// <summary>
/// Special weapons, pickups and ult projectiles. ToString names the data table entry, the prefab
/// under Resources/SpecWeapons and the HUD sprite, and Car.SpecWeaponsStr parses prefab names back.
/// The int value travels in RPCs. NONE is 0, no special weapon.
/// </summary>
public enum TypeSpecWeapon
{
	NONE = 0,

	// Pickups mounted by Car
	Flamethrower,
	LandMine,
	OilGun,
	SpreadMines,
	RocketHoming,
	RocketNonHoming,
	MODBomb,
	Blaster,
	ElectricGun,
	LandDozer,
	IonBlocker,
	ImpulseCannon,
	Proton,
	MagneticTraps,
	DarkMine,
	Storm,
	SpiderMine,
	ACG,
	ElectroStorm,
	FTL,
	PenetrationLaser,
	BlackDeath,
	HomingMissile,
	Firework,

	// Ultimate projectiles
	ClawUlt,
	SnakeUlt,
	BinaryUlt,
	FireUlt,
	GuepardUlt,

	// Utility projectiles
	NeedlegunGrenade,
	AutocannonGrenade,
	RocketJump,
	Napalm,

	// Aimed and fired by CarShootingSpecWeapon
	autocannon,
	laser,
	EMP,
	hideScanner,
	radioBomb,
	cannon,
	machineGun,
	iceCream,
	cameraScanner,
	railgun,
	weak,
	shotgun,
	plasmaGun,
	oilSprayer,
	gun,
	missile,
	pulse,
	pulseLeft,
	pulseRight,
	oilSpray,
	bomb,
	supershield,
	Turbo,
	X2,

	// Fired by BotShootingSpecWeapon
	gun1,
	gun2,
	gun3,
	gun4,
	gun5,
	flame,
	laserbeam,
	AcidCloud,
	plasmaTorch,
	plasmaBall,
	pulsarWeapon,
	needle,
	spear,
	Quantum,
	Stinger_V,
	guidedMissile,
	Oil,
	VoidBall,
	TacticalMissile,
	Shield
}
