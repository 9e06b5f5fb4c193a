/// <summary>
/// A car's side. None is no team: in a free-for-all every other car is an enemy. The int value
/// travels in the car's instantiation data.
/// </summary>
public enum Team
{
	None = 0,
	Blue = 1,
	Red = 2
}
