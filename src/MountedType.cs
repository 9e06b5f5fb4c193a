/// <summary>
/// The slot a dropdown item mounts into.
/// </summary>
public enum MountedType
{
	WEAPON,
	CONSUMABLE,
	ULTUP
}
