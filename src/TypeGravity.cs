/// <summary>
/// The battle area's gravity. Normal is 0, ordinary downward gravity.
/// </summary>
public enum TypeGravity
{
	Normal = 0,
	FreeRotate = 1
}
