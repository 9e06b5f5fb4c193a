/// <summary>
/// Damage and car elements. The int value travels in hit RPCs; ToString names sprites and
/// localization keys.
/// </summary>
public enum Elements
{
	None = 0,
	Water,
	Fire,
	Earth,
	Acid,
	Air,
	Ether,
	NeutralPure,
	Physical,
	Prime,
	Ice,
	Nature,
	Psy,
	Tech,
	Shadow
}
