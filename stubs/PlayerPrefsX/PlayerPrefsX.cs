// Stand-in for PlayerPrefsX (the PlayerPrefs extension script): bools stored as ints through UnityEngine.PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;
	}
}
