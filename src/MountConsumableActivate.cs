/*
 * On click, mounts the consumable named after ConsumableItem on the selected car. It then flags
 * the visible shop grid for a swap and refreshes the header's counts.
 */
using UnityEngine;

public class MountConsumableActivate : MonoBehaviour {

	public GameObject ConsumableItem;
	private CsGlobals.Consumable consumable;
	private GameObject store;
	ShopWndActivate shop;

	void OnClick ()
	{
		string consumableName = ConsumableItem.name;
		Debug.Log ("consumableName "+ consumableName);
		consumable = CsGlobals.consumableList.Find (p => p.name == consumableName);
		Debug.Log (consumable.name);
		Debug.Log (CsGlobals.mySelectedCar);
		store = GameObject.Find ("StoreWnd");
		CsGlobals.mySelectedCar.MountConsumable (consumableName);
		if (store) {
			shop = store.GetComponent<ShopWndActivate>();
			// Only the first active grid among the consumable, ult-up and premium grids is
			// flagged, so the order of these checks decides which one.
			if (shop.ConsumableGrid.activeSelf) {
				shop.isSwapConsumable = true;
			} else if (shop.UltUpGrid.activeSelf) {
				shop.isSwapUltUp = true;
			} else if (shop.PremiumGrid.activeSelf) {
				shop.isSwapPremium = true;
			}
		}
		if (GameObject.Find("HeaderPanel")) {
			GameObject.Find ("HeaderPanel").GetComponent<HeaderActivate>().RefreshConsumablePremCount();
		}
	}
}
