/*
 * Keeps the store's consumable panel in step with the selection. Enabling it starts a fresh
 * selected-car object from the current car, draws the remembered or first grid item, and
 * subscribes RefreshPanel to that object's consumable changes until disabled. RefreshPanel moves
 * the grid checkmark, counts the spare units and decides whether mounting is offered.
 */
using UnityEngine;

/// <summary>
/// The store's panel for a consumable: title, picture, price, note, and mount or mounted for the
/// current car. The shown name is Store.prevConsumableName, the one MountConsumableNewMenu mounts.
/// </summary>
public class StoreConsumableWiki : MonoBehaviour
{
	public GameObject ConsumableGrid;
	public StoreWnd Store;

	int gold_sav;

	SocialManager SM { get { return SocialManager.Instance; } }

	void OnEnable()
	{
		CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.myCurrentCar.current);
		// With no remembered name, the grid's first child is drawn.
		RefreshPanel(Store.prevConsumableName != string.Empty ? Store.prevConsumableName : ConsumableGrid.transform.GetChild(0).name);
		CsGlobals.mySelectedCar.onChangeConsumable += RefreshPanel;
	}

	void OnDisable()
	{
		CsGlobals.mySelectedCar.onChangeConsumable -= RefreshPanel;
	}

	void Update()
	{
		// The frame a purchase's answer arrives, the count and state are drawn again.
		if (gold_sav == -1 && SM.gold != -1)
		{
			RefreshPanel(Store.prevConsumableName);
		}
		gold_sav = SM.gold;
	}

	public void RefreshPanel(string name)
	{
		// The old item's checkmark is cleared before prevConsumableName is overwritten with the
		// new name.
		if (Store.prevConsumableName != string.Empty)
		{
			ConsumableGrid.transform.Find(Store.prevConsumableName + "/Checkmark").gameObject.SetActive(false);
		}
		Store.prevConsumableName = name;
		Transform item = ConsumableGrid.transform.Find(name);
		item.Find("Checkmark").gameObject.SetActive(true);

		CsGlobals.Consumable consumable = CsGlobals.consumableList.Find(p => p.name == name);
		// The units left are the owned count minus the cars with it mounted. For example, 3 owned
		// and 2 mounted gives 1, and a negative result shows as 0.
		int remains = SM.SocialData[SM.UserId].Items[name] - CsGlobals.myCarList.FindAll(p => p.mountedConsumableName == name).Count;
		item.Find("Quantity/QuantityLabel").GetComponent<UILabel>().text = Mathf.Max(remains, 0).ToString();

		transform.Find("ConsumableName").GetComponent<UILabel>().text = consumable.title;
		transform.Find("Image").GetComponent<UISprite>().spriteName = name;
		transform.Find("Price").GetComponent<UILabel>().text = string.Format("{0:# ### ### ###}", consumable.price) + " PELF";
		UILocalize description = transform.Find("Params/Description").GetComponent<UILocalize>();
		description.key = name + "_note_weapon_up";
		description.OnLocalize();

		bool mounted = name == CsGlobals.myCurrentCar.MountedConsumableName;
		transform.Find("MountedLabel").gameObject.SetActive(mounted);
		// The mount button needs a spare unit and a consumable that is not already the current
		// car's mounted one.
		transform.Find("MountButton").gameObject.SetActive(!mounted && remains > 0);
	}
}
