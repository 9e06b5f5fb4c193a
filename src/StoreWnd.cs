/*
 * Runs the store window. On enable it shows a preloader and calls SocialManager.Shop. Update then
 * waits for shopLoad to stop being -1 before it fills the car, weapon, consumable and ult-up grids
 * and opens the current tab; if ten seconds pass first, the store closes and MainWnd returns. The
 * prev…Name fields keep each tab's last chosen item for the wiki panels, which read and write
 * them, and currentButton keeps the tab across openings. A car picked through
 * mySelectedCar.onChange becomes the current car. OnDisable destroys all grid items and hides
 * every grid and panel.
 */
using UnityEngine;


public class StoreWnd : MonoBehaviour {
	/// <summary>
	/// Car images are matched to cars by texture name equal to car name.
	/// </summary>
	public Texture[] carsImage;
	

	public GameObject ModuleScrollView;
	public GameObject ModuleCarsItemPrefab;
	public GameObject ModuleWeaponItemPrefab;
	public GameObject ModuleConsumableItemPrefab;
	
	public GameObject WeaponsGrid;
	public GameObject ConsumableGrid;
	public GameObject UltUpGrid;
	public GameObject CarsGrid;
		
	public GameObject CarsWikiPanel;
	public GameObject WeaponWikiPanel;
	public GameObject ConsumableWikiPanel;
	public GameObject UltUpWikiPanel;
	
	public GameObject MainWnd;
	
	public StoreWeaponWiki weaponWiki;
	public StoreConsumableWiki consumableWiki;
	public StoreUltUpWiki ultUpWiki;

	public GameObject preloaderWindow;
	/// <summary>
	/// Makes sure the grids are filled only once per opening; OnEnable resets it.
	/// </summary>
	private bool flagRefresh;

    public StoreBtnGroup.StoreButtonType currentButton = StoreBtnGroup.StoreButtonType.Cars;
    /// <summary>
    /// An empty string means nothing has been chosen on that tab yet; the panels then fall back to
    /// the mounted item or the first grid child.
    /// </summary>
    public string prevWeaponName = string.Empty;
	public string prevCarName = string.Empty;
	public string prevConsumableName = string.Empty;
	public string prevUltUpName = string.Empty;
	
	private SocialManager SM { get { return SocialManager.Instance; } }


	/// <summary>
	/// Deactivating the window first runs OnDisable, which unsubscribes this handler and clears the
	/// grids. Only then does the selected car become the current one and MainWnd show.
	/// </summary>
	public void SelectCarHandler()
    {
		transform.gameObject.SetActive(false);
        CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar(CsGlobals.mySelectedCar.SelectedCar.name);
        MainWnd.SetActive(true);
    }

    void OnEnable()
    {
		preloaderWindow.GetComponent<UIPanel>().alpha = 1f;
		// Reset on every opening, so each load gets a fresh ten seconds.
		timer = 10f;
		flagRefresh = false;
		SM.Shop();
		
        CsGlobals.mySelectedCar.onChange += SelectCarHandler;
        transform.parent.Find("HeaderPanel/Header/Facebook").gameObject.SetActive(false);
        transform.parent.Find("HeaderPanel/Header/Back").gameObject.SetActive(true);
        // Tells the Back button which screen it should close.
        transform.parent.Find("HeaderPanel/Header/Back").GetComponent<BackButton>().ActiveScreen = gameObject;
    }
	
	/// <summary>
	/// Seconds left before a store load that has not finished is given up.
	/// </summary>
	float timer = 10f;
	void Update() 
	{
		// On the first frame after loading ends, the grids are filled before ButtonActivate. This
		// order matters because the tab's wiki panel reads the grid children in its OnEnable.
		if(SM.shopLoad != -1 && !flagRefresh) {
			preloaderWindow.GetComponent<UIPanel>().alpha = 0f;
			
			flagRefresh = true;
						
			FillGrids();
			ButtonActivate(currentButton);
		}
		// Counts down only while loading is pending; once the timer drops below zero, the store
		// closes and MainWnd shows.
		if(SM.shopLoad == -1) {
			timer -= Time.deltaTime;
			if(timer < 0) {
				transform.gameObject.SetActive(false);
				MainWnd.SetActive(true);
			}
		}
	}

    void OnDisable()
    {
        CsGlobals.mySelectedCar.onChange -= SelectCarHandler;
		
		ClearGrids();
		
		CarsGrid.SetActive(false);
		CarsWikiPanel.SetActive(false);
		WeaponsGrid.SetActive(false);
		WeaponWikiPanel.SetActive(false);
		ConsumableGrid.SetActive(false);
		ConsumableWikiPanel.SetActive(false);
		UltUpGrid.SetActive(false);
		UltUpWikiPanel.SetActive(false);
    }
	
	/// <summary>
	/// Destroy is deferred, so the items stay in the grids until the end of the frame.
	/// </summary>
	private void ClearGrids()
    {
		foreach (Transform car in CarsGrid.transform)
        {
            Destroy(car.gameObject);
		}
		
		foreach (Transform weapon in WeaponsGrid.transform)
        {
            Destroy(weapon.gameObject);	
		}
		
		foreach (Transform weapon in ConsumableGrid.transform)
        {
            Destroy(weapon.gameObject);	
		}
		
		foreach (Transform weapon in UltUpGrid.transform)
        {
            Destroy(weapon.gameObject);	
		}
	}
	
	/// <summary>
	/// Builds all four grids from CsGlobals lists each time the store finishes loading.
	/// </summary>
	private void FillGrids()
    {
		Fill_CarsGrid();
		Fill_WeaponsGrid();
		Fill_ConsumableGrid();
		Fill_UltUpGrid();
	}
	
	
	/// <summary>
	/// Creates one item per carList entry, named after the car so the panels can find
	/// "name/Checkmark". The items are spaced 435 units apart in x before UIGrid lays them out.
	/// </summary>
	private void Fill_CarsGrid()
    {
		GameObject cars;
		int count = 0;
		foreach(var el in CsGlobals.carList)
        {
            cars = Instantiate(ModuleCarsItemPrefab) as GameObject;
			cars.transform.parent = CarsGrid.transform;
			cars.transform.localPosition = new Vector3(435*count, 0, 0);
			cars.transform.localScale = new Vector3(1, 1, 1);
			cars.GetComponent<StoreCarItemWiki>().WikiOrStore = true;
			
			cars.name = el.name;
			// When several images match, the last one wins; with no match, the prefab's own
			// texture stays.
			for(int i = 0; i < carsImage.Length; i++) {
				if(carsImage[i].name == el.name) {
					cars.transform.Find("CarBackground").GetComponent<UITexture>().mainTexture = carsImage[i];
				}
			}
			count++;
		}
		CarsGrid.GetComponent<UIGrid>().repositionNow = true;
        CarsGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Comparison for List.Sort that orders weapons by ascending dps, so dps 10 comes before dps
	/// 25.
	/// </summary>
	private static int SortByDps(CsGlobals.Weapon o1, CsGlobals.Weapon o2) 
    {
        return o1.dps.CompareTo(o2.dps);
    }
	
	/// <summary>
	/// Creates one item per weapon; the sprite for weapon X is "X_icon".
	/// </summary>
	private void Fill_WeaponsGrid()
    {
		GameObject weapon;
		int count = 0;
		foreach(var el in CsGlobals.weaponList)
        {
			weapon = Instantiate(ModuleWeaponItemPrefab) as GameObject;
			weapon.transform.parent = WeaponsGrid.transform;
			weapon.transform.localPosition = new Vector3(435*count, 0, 0);
			weapon.transform.localScale = new Vector3(1, 1, 1);
			weapon.GetComponent<StoreCarItemWiki>().WikiOrStore = true;
			weapon.name = el.name;
			string temp_el = el.name+"_icon";
			weapon.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = temp_el;
			count++;
		}
		
		WeaponsGrid.GetComponent<UIGrid>().repositionNow = true;
        WeaponsGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Includes only entries in the Consumable group. count advances only for included items, so
	/// the start positions stay contiguous.
	/// </summary>
	public void Fill_ConsumableGrid()
    {
		GameObject consumable;
		int count = 0;
		foreach (var el in CsGlobals.consumableList) 
        {
			if(el.group == GroupConsumable.Consumable) {
				
				consumable = Instantiate(ModuleConsumableItemPrefab) as GameObject;
				consumable.transform.parent = ConsumableGrid.transform;
				consumable.transform.localPosition = new Vector3(435*count, 0, 0);
				consumable.transform.localScale = new Vector3(1, 1, 1);
				consumable.GetComponent<StoreCarItemWiki>().WikiOrStore = true;
			
				// This caches the owned count on the shared list entry. A name missing from Items
				// counts as none owned.
				el.quantity = SM.SocialData[SM.UserId].Items.ContainsKey(el.name) ? SM.SocialData[SM.UserId].Items[el.name] : 0;
				
				consumable.name = el.name;
				consumable.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = el.name;
				
				if(SM.SocialData[SM.UserId].Items.ContainsKey(el.name) && SM.SocialData[SM.UserId].Items[el.name] > 0) {
					int count_mounted = 0;
					foreach (var p in CsGlobals.myCarList)
            		{
                		if(p.mountedConsumableName == el.name) {
							count_mounted++;
						}
					}
					
					// Example: owning 4 with 1 mounted across cars shows 3. When more are mounted
					// than owned, the label shows "0".
					int count_remains = SM.SocialData[SM.UserId].Items[el.name] - count_mounted;
					
					consumable.transform.Find("Quantity/QuantityLabel").GetComponent<UILabel>().text = (count_remains > 0) ? count_remains.ToString() : "0";
				}
				else {
					consumable.transform.Find("Quantity/QuantityLabel").GetComponent<UILabel>().text = "0";
				}
				
				count++;
			}
		}
		ConsumableGrid.GetComponent<UIGrid>().repositionNow = true;
        ConsumableGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Same as Fill_ConsumableGrid, but for UltUp entries, with mounts counted through
	/// mountedUltUpName. StoreUltUpWiki calls it after clearing this grid.
	/// </summary>
	public void Fill_UltUpGrid()
    {
		GameObject ultUp;
		int count = 0;
		foreach (var el in CsGlobals.consumableList) 
        {
			if(el.group == GroupConsumable.UltUp) {
				
				ultUp = Instantiate(ModuleConsumableItemPrefab) as GameObject;
				ultUp.transform.parent = UltUpGrid.transform;
				ultUp.transform.localPosition = new Vector3(435*count, 0, 0);
				ultUp.transform.localScale = new Vector3(1, 1, 1);
				ultUp.GetComponent<StoreCarItemWiki>().WikiOrStore = true;
			
				el.quantity = SM.SocialData[SM.UserId].Items.ContainsKey(el.name) ? SM.SocialData[SM.UserId].Items[el.name] : 0;
				
				ultUp.name = el.name;
				ultUp.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = el.name;
				
				if(SM.SocialData[SM.UserId].Items.ContainsKey(el.name) && SM.SocialData[SM.UserId].Items[el.name] > 0) {
					int count_mounted = 0;
					foreach (var p in CsGlobals.myCarList)
            		{
                		if(p.mountedUltUpName == el.name) {
							count_mounted++;
						}
					}
					
					int count_remains = SM.SocialData[SM.UserId].Items[el.name] - count_mounted;
					
					ultUp.transform.Find("Quantity/QuantityLabel").GetComponent<UILabel>().text = (count_remains > 0) ? count_remains.ToString() : "0";
				}
				else {
					ultUp.transform.Find("Quantity/QuantityLabel").GetComponent<UILabel>().text = "0";
				}
				
				count++;
			}
		}
		UltUpGrid.GetComponent<UIGrid>().repositionNow = true;
        UltUpGrid.GetComponent<UIGrid>().Reposition();
	}
	
	
	
	
	/// <summary>
	/// Unsubscribes, hides every grid and panel, shows the chosen tab, then subscribes again.
	/// Showing a wiki panel runs its OnEnable, which picks its item from the grid, so the grids
	/// must already be filled.
	/// </summary>
	public void ButtonActivate(StoreBtnGroup.StoreButtonType button)
    {
		CsGlobals.mySelectedCar.onChange -= SelectCarHandler;
		CarsGrid.SetActive(false);
		CarsWikiPanel.SetActive(false);
		WeaponsGrid.SetActive(false);
		WeaponWikiPanel.SetActive(false);
		ConsumableGrid.SetActive(false);
		ConsumableWikiPanel.SetActive(false);
		UltUpGrid.SetActive(false);
		UltUpWikiPanel.SetActive(false);
		
		currentButton = button;
        // A button value without a case leaves every grid and panel hidden.
        switch (button)
        {
			case StoreBtnGroup.StoreButtonType.Cars:
				CarsGrid.SetActive(true);
				CarsWikiPanel.SetActive(true);
				// Recreating mySelectedCar drops the handlers that were attached to the old
				// instance; the store's own handler is attached again after the switch.
				if(prevCarName != string.Empty) {
					CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(prevCarName);
				}
				break;
			case StoreBtnGroup.StoreButtonType.Weapons:
				WeaponsGrid.SetActive(true);
				WeaponWikiPanel.SetActive(true);
                break;
			case StoreBtnGroup.StoreButtonType.Consumable:
				ConsumableGrid.SetActive(true);
				ConsumableWikiPanel.SetActive(true);
				break;
			case StoreBtnGroup.StoreButtonType.UltUp:
				UltUpGrid.SetActive(true);
				UltUpWikiPanel.SetActive(true);
				break;
			
        }
		// The tab's panel may have recreated mySelectedCar, so the handler moves to the one in use.
		CsGlobals.mySelectedCar.onChange += SelectCarHandler;
		
		// Each tab switch puts the scroll view back at its start, pivoted left.
		UIScrollView scroll = ModuleScrollView.GetComponent<UIScrollView>();
		scroll.ResetPosition();
		scroll.RestrictWithinBounds(true);
		scroll.contentPivot = UIWidget.Pivot.Left;
    }
}
