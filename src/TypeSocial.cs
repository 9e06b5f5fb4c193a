/// <summary>
/// The social network a player logs in with; ToString is sent to the server.
/// </summary>
public enum TypeSocial
{
	TypeMobile,
	TypeVK
}
