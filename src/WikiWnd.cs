/*
 * Runs the wiki screen. On enable it shows a preloader and points the header's Back button at this
 * screen. In a later Update it fills four grids with items for cars, weapons, consumables and
 * elements, then shows the grid and detail panel for currentButton. ButtonActivate switches
 * between those grid-and-panel pairs and resets the shared scroll view. The prev*Name fields hold
 * the entry each detail panel last showed; WikiWeapon writes them and WikiSwipe reads them. On
 * disable every grid item is destroyed and all pairs are hidden, so each opening rebuilds the
 * grids.
 */
using UnityEngine;
using System;

public class WikiWnd : MonoBehaviour
{
    public Texture[] carsImage;

    public GameObject ModuleScrollView;

    public GameObject ModuleCarsItemPrefab;
    public GameObject ModuleWeaponItemPrefab;
    public GameObject ModuleConsumableItemPrefab;
    public GameObject ModuleStihiyaItemPrefab;

    public GameObject WeaponsGrid;
    public GameObject ConsumableGrid;
    public GameObject StihiyaGrid;
    public GameObject CarsGrid;

    public GameObject CarsWikiPanel;
    public GameObject WeaponWikiPanel;
    public GameObject ConsumableWikiPanel;
    public GameObject StihiyaWikiPanel;

    public GameObject preloaderWindow;

    float timer;
    bool flagRefresh;
    int startLoad;

    /// <summary>
    /// Also remembers the last chosen tab, which Update reopens the next time the grids are filled.
    /// </summary>
    public WikiButtonGroup.WikiButtonType currentButton = WikiButtonGroup.WikiButtonType.Cars;

    /// <summary>
    /// Empty means no entry has been shown yet; WikiWeapon then falls back to the first grid item.
    /// </summary>
    public string prevWeaponName = string.Empty;
    public string prevCarName = string.Empty;
    public string prevConsumableName = string.Empty;
    public string prevStihiyaName = string.Empty;

    SocialManager SM { get { return SocialManager.Instance; } }

    void OnEnable()
    {
        preloaderWindow.GetComponent<UIPanel>().alpha = 1;
        timer = 0.0f;
        flagRefresh = false;
        // -1 starts the countdown in Update; 1 means the grids may be filled.
        startLoad = -1;

        // The header sits under this screen's parent: Facebook is hidden, and Back is told which
        // screen it belongs to.
        transform.parent.Find("HeaderPanel/Header/Facebook").gameObject.SetActive(false);
        transform.parent.Find("HeaderPanel/Header/Back").gameObject.SetActive(true);
        transform.parent.Find("HeaderPanel/Header/Back").GetComponent<BackButton>().ActiveScreen = gameObject;
    }

    void Update()
    {
        // flagRefresh limits filling to once per enable, because startLoad stays 1 afterwards.
        if (startLoad == 1 && !flagRefresh)
        {
            preloaderWindow.GetComponent<UIPanel>().alpha = 0.0f;
            flagRefresh = true;
            FillGrids();
            ButtonActivate(currentButton);
        }

        // With timer reset to 0, the first Update drops it below zero and sets startLoad. The
        // grids are then filled on the following Update, so the preloader stays up for at least
        // one frame.
        if (startLoad == -1)
        {
            timer -= Time.deltaTime;
            if (timer < 0.0f)
                startLoad = 1;
        }

    }

    void OnDisable()
    {
        ClearGrids();
        CarsGrid.SetActive(false);
        CarsWikiPanel.SetActive(false);
        WeaponsGrid.SetActive(false);
        WeaponWikiPanel.SetActive(false);
        ConsumableGrid.SetActive(false);
        ConsumableWikiPanel.SetActive(false);
        StihiyaGrid.SetActive(false);
        StihiyaWikiPanel.SetActive(false);
    }

    void ClearGrids()
    {
        // Destroy waits until the end of the frame, so removing children while iterating the
        // transform does not disturb the loop.
        foreach(Transform child in CarsGrid.transform){
            GameObject.Destroy(child.gameObject);
        }

        foreach(Transform child in WeaponsGrid.transform){
            GameObject.Destroy(child.gameObject);
        }

        foreach(Transform child in ConsumableGrid.transform){
            GameObject.Destroy(child.gameObject);
        }

        foreach(Transform child in StihiyaGrid.transform){
            GameObject.Destroy(child.gameObject);
        }
    }

    void FillGrids()
    {
        Fill_CarsGrid();
        Fill_WeaponsGrid();
        Fill_ConsumableGrid();
        Fill_StihiyaGrid();
    }

    void Fill_CarsGrid()
    {
        GameObject newObj;
        int count = 0;
        foreach(CsGlobals.Car c in CsGlobals.carList){
            newObj = Instantiate(ModuleCarsItemPrefab) as GameObject;
            newObj.transform.parent = CarsGrid.transform;
            // Items are spaced 435 units apart before UIGrid.Reposition lays them out; for
            // example, the third item sits at x = 870.
            newObj.transform.localPosition = new Vector3(435 * (count), 0, 0);
            // Assigning parent keeps the world scale, so the local scale is reset to 1 under the
            // grid.
            newObj.transform.localScale = new Vector3(1f,1f,1f);
            // Naming items after their entries lets lookups such as WikiWeapon's name/Checkmark
            // path find them.
            newObj.name = c.name;
            newObj.GetComponent<StoreCarItemWiki>().WikiOrStore = false;
            // The background comes from the carsImage texture whose name equals the car name. With
            // no match the prefab's own texture stays; with several, the last match wins.
            for (int i = 0; i <carsImage.Length; i++) {
				if(carsImage[i].name==c.name){
					newObj.transform.Find("CarBackground").GetComponent<UITexture>().mainTexture = carsImage[i];
				}
			}
            count++;
        }
        CarsGrid.GetComponent<UIGrid>().repositionNow = true;
        CarsGrid.GetComponent<UIGrid>().Reposition();
    }

    void Fill_WeaponsGrid()
    {
        GameObject newObj;
        int count = 0;

        foreach (CsGlobals.Weapon weapon in CsGlobals.specWeaponList) {
            newObj = Instantiate(ModuleWeaponItemPrefab) as GameObject;
            newObj.transform.parent = WeaponsGrid.transform;
            newObj.transform.localPosition = new Vector3(435 * (count), 0, 0);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            newObj.GetComponent<StoreCarItemWiki>().WikiOrStore = false;
            newObj.name = weapon.name;

            // Weapon icons are sprites named after the weapon with an _icon suffix.
            string name = weapon.name + "_icon";
            newObj.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = name;
            count ++;
        }

        WeaponsGrid.GetComponent<UIGrid>().repositionNow = true;
        WeaponsGrid.GetComponent<UIGrid>().Reposition();
    }

    void Fill_ConsumableGrid()
    {
        GameObject newObj;
        int count = 0;

        foreach (CsGlobals.Consumable consumable in CsGlobals.consumableList) {
            // Only Consumable-group entries get grid items, so count and positions skip the
            // others.
            if (consumable.group == GroupConsumable.Consumable) {
                newObj = Instantiate(ModuleConsumableItemPrefab) as GameObject;
                newObj.transform.parent = ConsumableGrid.transform;
                newObj.transform.localPosition = new Vector3(435 * (count), 0, 0);
                newObj.transform.localScale = new Vector3(1f, 1f, 1f);
                newObj.GetComponent<StoreCarItemWiki>().WikiOrStore = false;
                newObj.name = consumable.name;

                newObj.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = consumable.name;
                newObj.transform.Find("Quantity").gameObject.SetActive(false);
                count ++;
            }
        }

        ConsumableGrid.GetComponent<UIGrid>().repositionNow = true;
        ConsumableGrid.GetComponent<UIGrid>().Reposition();
    }

    void Fill_StihiyaGrid()
    {
        GameObject newObj;
        int count = 0;

        // Elements are listed in Enum.GetNames order, which follows their underlying values,
        // leaving out None and Ether.
        foreach (string element in Enum.GetNames(typeof(Elements))) {
            if (element != "None" && element != "Ether") {
                newObj = Instantiate(ModuleStihiyaItemPrefab) as GameObject;
                newObj.transform.parent = StihiyaGrid.transform;
                newObj.transform.localPosition = new Vector3(435 * (count), 0, 0);
                newObj.transform.localScale = new Vector3(1f, 1f, 1f);
                newObj.GetComponent<StoreCarItemWiki>().WikiOrStore = false;
                newObj.name = element;

                newObj.transform.Find("CarBackground").GetComponent<UISprite>().spriteName = element;
                count ++;
            }
        }

        StihiyaGrid.GetComponent<UIGrid>().repositionNow = true;
        StihiyaGrid.GetComponent<UIGrid>().Reposition();
    }

    public void ButtonActivate(WikiButtonGroup.WikiButtonType button)
    {
        CarsGrid.SetActive(false);
        CarsWikiPanel.SetActive(false);
        WeaponsGrid.SetActive(false);
        WeaponWikiPanel.SetActive(false);
        ConsumableGrid.SetActive(false);
        ConsumableWikiPanel.SetActive(false);
        StihiyaGrid.SetActive(false);
        StihiyaWikiPanel.SetActive(false);
        currentButton = button;

        // A value outside these four cases leaves every grid and panel hidden.
        switch (button)
        {
            case WikiButtonGroup.WikiButtonType.Cars:
                CarsGrid.SetActive(true);
                CarsWikiPanel.SetActive(true);
                break;
            case WikiButtonGroup.WikiButtonType.Weapons:
                WeaponsGrid.SetActive(true);
                WeaponWikiPanel.SetActive(true);
                break;
            case WikiButtonGroup.WikiButtonType.Consumable:
                ConsumableGrid.SetActive(true);
                ConsumableWikiPanel.SetActive(true);
                break;
            case WikiButtonGroup.WikiButtonType.Stihiya:
                StihiyaGrid.SetActive(true);
                StihiyaWikiPanel.SetActive(true);
                break;
        }
        var scroll = ModuleScrollView.GetComponent<UIScrollView>();

        // Resetting the scroll view keeps the newly shown grid from inheriting the previous tab's
        // scroll offset.
        scroll.ResetPosition();
        scroll.RestrictWithinBounds(true);
        scroll.contentPivot = UIWidget.Pivot.Left;
    }
}
