using UnityEngine;

/// <summary>
/// A grid item of the store (WikiOrStore true) or the wiki: a click shows it on the open tab's panel.
/// A car in the store goes to the first-buy screen, which makes an owned car the current one.
/// </summary>
public class StoreCarItemWiki : MonoBehaviour
{
	public bool WikiOrStore;

	void OnClick()
	{
		if (WikiOrStore)
		{
			StoreWnd store = GetComponentInParent<StoreWnd>();
			switch (store.currentButton)
			{
				case StoreBtnGroup.StoreButtonType.Cars:
					store.prevCarName = name;
					store.gameObject.SetActive(false);
					CsGlobals.mySelectedCar.selected = store.prevCarName;
					store.transform.parent.Find("FirstBuy").gameObject.SetActive(true);
					break;
				case StoreBtnGroup.StoreButtonType.Weapons:
					store.weaponWiki.RefreshPanel(name);
					break;
				case StoreBtnGroup.StoreButtonType.Consumable:
					store.consumableWiki.RefreshPanel(name);
					break;
				case StoreBtnGroup.StoreButtonType.UltUp:
					store.ultUpWiki.RefreshPanel(name);
					break;
			}
		}
		else
		{
			WikiWnd wiki = GetComponentInParent<WikiWnd>();
			switch (wiki.currentButton)
			{
				case WikiButtonGroup.WikiButtonType.Cars:
					wiki.CarsWikiPanel.GetComponent<WikiCar>().RefreshPanel(name);
					break;
				case WikiButtonGroup.WikiButtonType.Weapons:
					wiki.WeaponWikiPanel.GetComponent<WikiWeapon>().RefreshPanel(name);
					break;
				case WikiButtonGroup.WikiButtonType.Consumable:
					wiki.ConsumableWikiPanel.GetComponent<WikiConsumable>().RefreshPanel(name);
					break;
				case WikiButtonGroup.WikiButtonType.Stihiya:
					wiki.StihiyaWikiPanel.GetComponent<WikiStihiya>().RefreshPanel(name);
					break;
			}
		}
	}
}
