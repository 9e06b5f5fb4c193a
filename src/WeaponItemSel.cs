using UnityEngine;

/// <summary>
/// A weapon of the shop's grid: a click selects it; its button buys it, or mounts it on the
/// selected car once it is bought.
/// </summary>
public class WeaponItemSel : MonoBehaviour
{
	public GameObject WeaponWnd;
	public string WeaponName;
	public GameObject StatusLabel;
	public GameObject StatusImage;
	public GameObject BuyBtn;
	public GameObject BuyBtnLabel;

	void OnClick()
	{
		WeaponWnd.GetComponent<ShopWndActivate>().RefreshSelWeapon(WeaponName);
	}

	public void Buy()
	{
		if (CsGlobals.mySelectedCar.getWeaponStatus(WeaponName) == CsGlobals.MySelectedCar.WeaponStatus.Mount)
		{
			CsGlobals.mySelectedCar.MountWeapon(WeaponName);
		}
		else
		{
			BuyButton.Buy(transform, WeaponName);
		}
	}
}
