using UnityEngine;

/// <summary>
/// The shop's info panel for the weapon or consumable in view: its title and note; None clears it.
/// </summary>
public class WikiInfoActivate : MonoBehaviour
{
	public void RefreshItemInfo(string itemName, ClassWeapons type)
	{
		string title = string.Empty;
		if (type == ClassWeapons.Weapon)
		{
			title = CsGlobals.weaponList.Find(p => p.name == itemName).title;
		}
		else if (type == ClassWeapons.Consumable)
		{
			title = CsGlobals.consumableList.Find(p => p.name == itemName).title;
		}
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Note").GetComponent<UILabel>().text = type == ClassWeapons.None ? string.Empty : Localization.Get(itemName + "_note_weapon_up");
	}
}
