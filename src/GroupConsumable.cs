/// <summary>
/// The shop grid a consumable belongs to.
/// </summary>
public enum GroupConsumable
{
	Consumable = 0,
	UltUp,
	Premium
}
