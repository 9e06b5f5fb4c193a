using System.Collections;
using UnityEngine;

/// <summary>
/// A BUY button: in the store it buys the item shown on the open tab, elsewhere the selected car.
/// </summary>
public class BuyButton : MonoBehaviour
{
	public StoreWnd Store;

	void OnClick()
	{
		if (Store != null)
		{
			Buy(transform, Store.currentButton == StoreBtnGroup.StoreButtonType.Weapons ? Store.prevWeaponName
				: Store.currentButton == StoreBtnGroup.StoreButtonType.Consumable ? Store.prevConsumableName : Store.prevUltUpName);
		}
		else if (Buy(transform, CsGlobals.mySelectedCar.selected))
		{
			StartCoroutine(Reselect(CsGlobals.mySelectedCar.selected));
		}
	}

	/// <summary>
	/// With gold short of the price the NoMoneyWnd shows; else one is bought (the windows redraw when
	/// the answer sets gold again).
	/// </summary>
	public static bool Buy(Transform from, string item)
	{
		SocialManager sm = SocialManager.Instance;
		CsGlobals.Car car = CsGlobals.carList.Find(p => p.name == item);
		CsGlobals.Weapon weapon = CsGlobals.weaponList.Find(p => p.name == item);
		CsGlobals.Consumable consumable = CsGlobals.consumableList.Find(p => p.name == item);
		int price = car != null ? car.price : weapon != null ? weapon.price : consumable.price;
		if (sm.gold < price)
		{
			from.root.Find("NoMoneyWnd").gameObject.SetActive(true);
			return false;
		}
		sm.UpdateData(item, 1);
		return true;
	}

	/// <summary>
	/// A bought car is selected again once the header has added it to the player's cars, so the
	/// screens showing the selected car redraw.
	/// </summary>
	IEnumerator Reselect(string car)
	{
		while (SocialManager.Instance.gold == -1)
		{
			yield return null;
		}
		yield return null;
		CsGlobals.mySelectedCar.selected = car;
	}
}
