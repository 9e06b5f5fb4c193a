/// <summary>
/// The kind of the running round, as GamemodeBase.GetGamemodeType reports it. Count stays last and
/// marks "no mode".
/// </summary>
public enum Gamemode
{
	deathmatch,
	CommandGame,
	Count
}
