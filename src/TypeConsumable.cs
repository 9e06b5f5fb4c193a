/// <summary>
/// What a consumable, ult-up or premium item does.
/// </summary>
public enum TypeConsumable
{
	NONE = 0,
	SelfRepair,
	AntiFire,
	Deadeye,
	IncreaseWeaponDamage,
	ArmorUp,
	UltimateDamageUp,
	PremiumAccount
}
