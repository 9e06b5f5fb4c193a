using System.Linq;
using UnityEngine;

/// <summary>
/// Garage and shop drawing shared by the windows: mount slots, the car's picture and its stat bars.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Shows an item's icon in a window's mount slot (1 weapon, 2 consumable, 3 ult-up); "None" is the empty slot.
	/// </summary>
	public static void ShowWeapon2(Transform wnd, string itemName, int slot)
	{
		wnd.Find("Equipment/Slot" + slot + "/Sprite").GetComponent<UISprite>().spriteName = itemName + "_icon";
	}

	/// <summary>
	/// Shows the ram of that name among the car's "Rams" children and hides the others.
	/// </summary>
	public static void ShowRam(GameObject car, string ramName)
	{
		foreach (Transform ram in car.transform.Find("Rams"))
		{
			ram.gameObject.SetActive(ram.name == ramName);
		}
	}

	/// <summary>
	/// Puts the car's picture on the menu's "CarSprite".
	/// </summary>
	public static void RefreshCar2(CsGlobals.Car car)
	{
		GameObject.Find("CarSprite").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Textures/UI/Cars/" + car.name);
	}

	/// <summary>
	/// Fills the four stat bars in steps of 1/count of the best car's value and gives the percents.
	/// </summary>
	public static void RefreshCarParams(float damage, float hp, float speed, float armor, GameObject damageSnap, GameObject healthSnap, GameObject speedSnap, GameObject armorSnap, int count, ref string damagePercent, ref string healthPercent, ref string speedPercent, ref string armorPercent)
	{
		damagePercent = Snap(damageSnap, damage, CsGlobals.carList.Max(p => p.damage), count);
		healthPercent = Snap(healthSnap, hp, CsGlobals.carList.Max(p => p.hp), count);
		speedPercent = Snap(speedSnap, speed, CsGlobals.carList.Max(p => p.speed), count);
		armorPercent = Snap(armorSnap, armor, CsGlobals.carList.Max(p => p.armor), count);
	}

	public static void NewRefreshCarParams(float hp, float armor, float speed, GameObject healthSnap, GameObject armorSnap, GameObject speedSnap, int count)
	{
		Snap(healthSnap, hp, CsGlobals.carList.Max(p => p.hp), count);
		Snap(armorSnap, armor, CsGlobals.carList.Max(p => p.armor), count);
		Snap(speedSnap, speed, CsGlobals.carList.Max(p => p.speed), count);
	}

	static string Snap(GameObject snap, float value, float max, int count)
	{
		float part = max > 0f ? value / max : 0f;
		snap.GetComponent<UISprite>().fillAmount = Mathf.Round(part * count) / count;
		return Mathf.RoundToInt(part * 100f) + "%";
	}
}
