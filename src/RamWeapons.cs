/// <summary>
/// The mounted ram. Names are parsed from the mounted ram name; NONE is 0, the level sent when no
/// ram is mounted.
/// </summary>
public enum RamWeapons
{
	NONE = 0
}
