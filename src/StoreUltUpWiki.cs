/*
 * Shows the store's detail panel for one ult-up item: its title, image, price and localized note,
 * plus which of the buy, mount, mounted-label and lock widgets are active. OnEnable caches the
 * child widgets and picks the item to show: the store's last choice, else the current car's
 * mounted ult-up, else the grid's first child. It then subscribes to the consumable-change event
 * of a freshly created mySelectedCar; that event rebuilds the shared ult-up grid through StoreWnd
 * and redraws the panel. Update redraws on the frame SocialManager's gold changes from -1 to
 * another value. The chosen name is kept in StoreWnd.prevUltUpName, so it survives the panel being
 * disabled.
 */
using UnityEngine;

public class StoreUltUpWiki : MonoBehaviour {
	GameObject ultUpTitle;
	GameObject price;
    GameObject buy;
    GameObject mount;
	GameObject mountedLabel;
    GameObject locked;
	
	public GameObject UltUpGrid;
	public StoreWnd Store;
	public GameObject scroll;
	UILocalize description;

	private SocialManager SM { get { return SocialManager.Instance; } }

	
    /// <summary>
    /// Runs through onChangeConsumable. It destroys every grid item and has StoreWnd rebuild the
    /// grid, so the quantity labels match the current item data, and then shows the given name.
    /// RefreshPanel needs that name's Checkmark child to exist in the rebuilt grid.
    /// </summary>
    public void SelectConsumableHandler(string consumableName)
    {
		foreach (Transform weapon in UltUpGrid.transform)
        {
            Destroy(weapon.gameObject);	
		}
		// Destroy waits for the frame's end, so the old items leave the grid now and the name
		// lookups below find the new ones.
		UltUpGrid.transform.DetachChildren();
		
        Store.Fill_UltUpGrid();
		RefreshPanel(consumableName);
    }

    void OnEnable()
    {
		ultUpTitle = transform.Find("UltUpName").gameObject;
		price = transform.Find("Price").gameObject;
		buy = transform.Find("BUYButton").gameObject;
		mount = transform.Find("MountButton").gameObject;
		mountedLabel = transform.Find("MountedLabel").gameObject;
        locked = transform.Find("Lock").gameObject;
		description = transform.Find("Params/Description").GetComponent<UILocalize>();
		
		// The subscription at the end of this method goes to this new instance. OnDisable removes
		// the handler from whichever instance is current at that time.
		CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.myCurrentCar.CurrentCar.name);
        
		// The shown item is chosen in this order: the previous store selection, then the mounted
		// ult-up, then the first grid child. The last case needs the grid to be filled before the
		// panel is enabled.
		if(Store.prevUltUpName != string.Empty) {
			RefreshPanel(Store.prevUltUpName);
		}
		else {
			if(CsGlobals.myCurrentCar.MountedUltUpName == null || CsGlobals.myCurrentCar.MountedUltUpName == string.Empty) {
				RefreshPanel(UltUpGrid.transform.GetChild(0).gameObject.name);
			}
			else {
				RefreshPanel(CsGlobals.myCurrentCar.MountedUltUpName);
			}
		}
		
		CsGlobals.mySelectedCar.onChangeConsumable += SelectConsumableHandler;
	}
	
	void OnDisable()
	{
		CsGlobals.mySelectedCar.onChangeConsumable -= SelectConsumableHandler;
	}

	/// <summary>
	/// Holds SM.gold from the previous frame, so Update can spot the single frame where gold
	/// changes from -1 to another value.
	/// </summary>
	int gold_sav;
    void Update()
    {
		if(gold_sav == -1 && SM.gold != -1) {
			
			RefreshPanel(Store.prevUltUpName);
			// After the redraw, the owned count is copied into the cached list entry and into the
			// item's grid label. This needs prevUltUpName to be a key in Items.
			CsGlobals.Consumable item = CsGlobals.consumableList.Find(p => p.name == Store.prevUltUpName);
			item.quantity = SM.SocialData[SM.UserId].Items[Store.prevUltUpName];
			(UltUpGrid.transform.Find(Store.prevUltUpName).transform.Find("Quantity/QuantityLabel")).GetComponent<UILabel>().text = SM.SocialData[SM.UserId].Items[Store.prevUltUpName].ToString();
		}
		gold_sav = SM.gold;
	}
	
	/// <summary>
	/// Owned count of the item last shown by RefreshPanel; it is 0 when the name is not in Items.
	/// </summary>
	public int quantity;
    /// <summary>
    /// Unchecks the previous grid entry and checks the new one, records the name in
    /// Store.prevUltUpName, and fills the labels from the matching consumableList entry. It then
    /// chooses the widgets from the owned count. Both the old and the new name must be children of
    /// UltUpGrid.
    /// </summary>
    public void RefreshPanel(string name)
    {
        if(Store.prevUltUpName != name && Store.prevUltUpName != string.Empty) {
			string checkMark = Store.prevUltUpName + "/Checkmark";
			UltUpGrid.transform.Find(checkMark).gameObject.SetActive(false);
		}
		
		Store.prevUltUpName = name;
		
		CsGlobals.Consumable item = CsGlobals.consumableList.Find(p => p.name == name);
		
		string checkMarkCurr = name + "/Checkmark";
		UltUpGrid.transform.Find(checkMarkCurr).gameObject.SetActive(true);
		
		ultUpTitle.GetComponent<UILabel>().text = item.name;
		transform.Find("Image").GetComponent<UISprite>().spriteName = item.name;
		price.GetComponent<UILabel>().text = string.Format("{0:# ### ### ###}",item.price) + " PELF";	
	
		description.key = name + "_note_weapon_up";
			description.OnLocalize();
		
		// A name missing from Items counts as none and takes the locked branch below.
		quantity = SM.SocialData[SM.UserId].Items.ContainsKey(name) ? SM.SocialData[SM.UserId].Items[name] : 0;
		
		// Any non-negative owned count unlocks the item and keeps buy visible, because ult-ups can
		// be owned several times. The mount button depends on how many copies are left after those
		// mounted on the player's cars.
		if(SM.SocialData[SM.UserId].Items.ContainsKey(name) && SM.SocialData[SM.UserId].Items[name] >= 0) {
			locked.SetActive(false);
			buy.SetActive(true);
			int count = 0;
            foreach (var p in CsGlobals.myCarList)
            {
                if(p.mountedUltUpName == item.name) {
					count++;
				}
            }
			
			// Example: owning 3 with 2 mounted across cars leaves 1, so mount shows. Owning 2 with
			// 2 mounted leaves 0, so both mount and the mounted label hide. A negative result
			// changes neither widget, so they keep their last state.
			int count_remains = SM.SocialData[SM.UserId].Items[item.name] - count;
			
            // Being mounted on the current car takes priority over the remaining count.
            if (name == CsGlobals.myCurrentCar.MountedUltUpName)
            {
                mountedLabel.SetActive(true);
                mount.SetActive(false);
            }
            else
            {
				if(count_remains == 0) {
					mountedLabel.SetActive(false);
				 	mount.SetActive(false);
				}
				else if(count_remains > 0) {
					mountedLabel.SetActive(false);
					mount.SetActive(true);
				}
            }
        }
		else
        {
            mountedLabel.SetActive(false);
            mount.SetActive(false);
            buy.SetActive(false);
            locked.SetActive(true);
			// Without an ItemLevels entry, the lock's level label keeps whatever text it had
			// before.
			if(SM.SocialData[SM.UserId].ItemLevels.ContainsKey(name)) {
				locked.transform.Find("LvlLabel").GetComponent<UILabel>().text = SM.SocialData[SM.UserId].ItemLevels[name].ToString();
			}
        }
    }
}
