/// <summary>
/// Where a weapon model is mounted on the car: two side guns, two side guns on a top base, or one
/// top gun.
/// </summary>
public enum SeatMountWeapons
{
	Sides,
	SidesTop,
	Top
}
