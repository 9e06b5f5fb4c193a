/*
 * Drives a shop window that shows weapons and three consumable groups (Consumable, UltUp, Premium)
 * as item tiles in NGUI grids, and mirrors the selected car's purchase and mount state onto those
 * tiles and onto a parameters panel. Awake caches panel widgets and builds every tile once through
 * FillGrids; OnEnable subscribes to the change events of CsGlobals.mySelectedCar, points the
 * selection at the player's current car, opens the remembered tab and runs ActivateStoreInterface.
 * The event handlers lead to RefreshCar or the RefreshSel methods, which move the highlight within
 * a grid and then re-run the per-tile update methods; those read status from mySelectedCar and
 * item counts from SocialManager. Update polls every frame: it refreshes tiles when gold stops
 * being -1, re-runs ActivateStoreInterface when a grid becomes active with its swap flag set, and
 * relays out the grids once after the scroll panel's clip region changes. OnDisable removes the
 * subscriptions and destroys the car object.
 */
using System;
using UnityEngine;

public class ShopWndActivate : MonoBehaviour {
    /// <summary>
    /// Reads SocialManager.Instance on each access, so nothing is cached here; gold, premium_timer
    /// and the per-user Items counts all come through it.
    /// </summary>
    private SocialManager SM {
        get { return SocialManager.Instance; }
    }
    private const int ProgressItemCount = 10;
    public GameObject StoreWnd, CarContainer, ModulesContainer;
    public GameObject PlatformPrefab, Root3D;
    public GameObject ModuleScrollView;
    public GameObject ModuleWeaponItemPrefab, ModuleConsumableItemPrefab;
    public GameObject WeaponsButton, ConsumableButton, UltUpButton, PremiumButton, RimsButton;
    public GameObject WeaponsLabel, ConsumableLabel, UltUpLabel, PremiumLabel, RimsLabel;
    /// <summary>
    /// Each grid holds tiles whose GameObject names are item names, as set by the Fill methods, so
    /// every transform.Find by item name in this class depends on that naming.
    /// </summary>
    public GameObject WeaponsGrid, ConsumableGrid, UltUpGrid, PremiumGrid, RimsGrid;
    public Texture2D[] backgrounds;
    /// <summary>
    /// The tab that was last opened; OnEnable and RefreshModules pass it to SetActiveGrid so the
    /// same grid reopens.
    /// </summary>
    public ModuleGroupClick.ModuleButtonType currentButton = ModuleGroupClick.ModuleButtonType.Weapons;

    /// <summary>
    /// The highlighted tile per grid. UpdateWeapon enables a buy or mount button only on
    /// goSelWeapon, and UpdateRam does the same with goSelRam, so these must be set before the
    /// tiles are refreshed.
    /// </summary>
    private GameObject goSelWeapon, goSelRam, goSelConsumable, goSelUltUp, goSelPremium, oldSelConsumable;
    /// <summary>
    /// When car is non-null, RefreshCar and OnDisable store its local rotation in
    /// CsGlobals.carCurrentRotation before destroying it.
    /// </summary>
    private GameObject shop3D, platform, car;
    private GameObject etherLabel, airLabel, waterLabel, fireLabel, acidLabel, metalLabel, earthLabel;
    /// <summary>
    /// Cached in Awake from CarContainer's parameters panel and written by RefreshSelWeapon;
    /// damageWeapon and dpsWeapon are toggled so that one of them is visible.
    /// </summary>
    private GameObject damageWeapon, dpsWeapon;
    private UILabel rechargeWeapon, numberRoundsCartridge, rechargeTimeCartridge;
    /// <summary>
    /// CarTitle, CarPrice and BuyCarBtn are found in Awake under CarContainer; RefreshCar fills the
    /// title and price and hides the price block and the button once the car is bought.
    /// </summary>
    private GameObject CarTitle, CarPrice, CarInfo, BuyCarBtn;
    /// <summary>
    /// All start at the origin; SetGridsPos writes WeaponsGridPos to WeaponsGrid, RamsGridPos to
    /// ConsumableGrid and PaintGridPos to UltUpGrid before each grid is repositioned.
    /// </summary>
    private Vector3 WeaponsGridPos = new Vector3(0, 0, 0), RamsGridPos = new Vector3(0, 0, 0), PaintGridPos = new Vector3(0, 0, 0), DecalsGridPos = new Vector3(0, 0, 0), RimsGridPos = new Vector3(0, 0, 0), GridPos;

    /// <summary>
    /// Last clip region of the module scroll panel (x, y and width). SetGridsPos records it and
    /// arms widthFlag, and UpdateScrollParameters disarms the flag after one relayout.
    /// </summary>
    private float widthSave = 0.0f, posX_Save = 0.0f, posY_Save = 0.0f;
    private bool widthFlag = true;

    /// <summary>
    /// Per-grid swap flags. ActivateStoreInterface sets all four to !isActive, and Update resets a
    /// flag to true while its grid is hidden. Example: after OnEnable all are false; switching to
    /// Consumable sets isSwap back to true, and returning to Weapons then re-runs
    /// ActivateStoreInterface once, which sets them all to false again.
    /// </summary>
    public bool isSwap = true, isSwapConsumable = true, isSwapUltUp = true, isSwapPremium = true;
    private GameObject background;
    /// <summary>
    /// SM.gold as of the previous frame. It starts at 0, so Update refreshes tiles only after a
    /// frame in which gold read -1.
    /// </summary>
    private int gold_sav;

    //===========================================================
    public void SelectCarHandler() { RefreshCar(); }
    /// <summary>
    /// This and the next two handlers are subscribed in OnEnable to the weapon, ram and consumable
    /// change events of mySelectedCar and pass the item name on to the matching Refresh method;
    /// SelectCarHandler does the same for onChange.
    /// </summary>
    public void SelectWeaponHandler(string weaponName) { RefreshSelWeapon(weaponName); }
    public void SelectRamHandler(string weaponName) { RefreshSelRam(weaponName); }
    public void SelectConsumableHandler(string сonsumableName) { RefreshSelConsumable(сonsumableName); }

    /// <summary>
    /// Moves the weapon highlight to weaponName, fills the characteristics labels from
    /// CsGlobals.weaponList, refreshes every weapon tile so that only the newly highlighted tile
    /// gets an enabled button, and shows the weapon on the model in slot 1 when its status is
    /// Mount.
    /// </summary>
    public void RefreshSelWeapon(string weaponName) {
        if (goSelWeapon != null && goSelWeapon.transform.Find("Background") != null) {
            goSelWeapon.transform.Find("Background").gameObject.SetActive(false);
        }

        //Characteristic
        CsGlobals.Weapon weapon = CsGlobals.weaponList.Find(x => x.name == weaponName);
        // An unknown name shows the DPS row with every value set to "0", but the tile lookup
        // further down still needs a tile with this name.
        if (weapon != null) {
            // A weapon with zero damage is described by DPS instead. The value shown is dps *
            // rechange, rounded by the "0" format; for example dps 12.3 and rechange 2 give 24.6,
            // which displays as "25".
            if (weapon.damage == 0) {
                damageWeapon.SetActive(false);
                dpsWeapon.SetActive(true);
                UILabel dpsText = dpsWeapon.transform.Find("DPSText").GetComponent<UILabel>();
                float val = weapon.dps * weapon.rechange;
                dpsText.text = val.ToString("0");
            } else {
                dpsWeapon.SetActive(false);
                damageWeapon.SetActive(true);
                UILabel damageText = damageWeapon.transform.Find("DamageText").GetComponent<UILabel>();
                damageText.text = weapon.damage.ToString();
            }
            // rechange and the cartridge values are shown as raw numbers with no unit or
            // formatting.
            rechargeWeapon.text = weapon.rechange.ToString();
            numberRoundsCartridge.text = weapon.numberRoundsCartridge.ToString();
            rechargeTimeCartridge.text = weapon.rechangeTimeCartridge.ToString();
        } else {
            damageWeapon.SetActive(false);
            dpsWeapon.SetActive(true);
            dpsWeapon.transform.Find("DPSText").GetComponent<UILabel>().text = "0";
            rechargeWeapon.text = "0";
            numberRoundsCartridge.text = "0";
            rechargeTimeCartridge.text = "0";
        }

        // Requires a tile named weaponName in WeaponsGrid; otherwise Find returns null and reading
        // gameObject throws.
        goSelWeapon = WeaponsGrid.transform.Find(weaponName).gameObject;
        if (goSelWeapon.transform.Find("Background") != null) {
            goSelWeapon.transform.Find("Background").gameObject.SetActive(true);
        }
        // Every tile is refreshed, not just the new one, because the previously highlighted tile
        // must have its button disabled again.
        foreach (Transform child in WeaponsGrid.transform) {
            UpdateWeapon(child.gameObject);
        }
        CsGlobals.MySelectedCar.WeaponStatus weaponStatus = CsGlobals.mySelectedCar.getWeaponStatus(weaponName);
        Debug.Log("RefreshSelWeapon weaponName " + weaponName + " weaponStatus " + weaponStatus);
        // Slot 1 of Utils.ShowWeapon2 is used for weapon names throughout this class, slot 2 for
        // consumables and slot 3 for UltUp items.
        if (weaponStatus == CsGlobals.MySelectedCar.WeaponStatus.Mount) {
            Utils.ShowWeapon2(transform, weaponName, 1);
        }
    }

    /// <summary>
    /// Ram items live in ConsumableGrid. Both the old and the new tile must have a Background
    /// child, since this method does not check for null. The method then refreshes every tile
    /// through UpdateRam and shows the ram on car.
    /// </summary>
    public void RefreshSelRam(string weaponName) {
        if (goSelRam != null) {
            goSelRam.transform.Find("Background").gameObject.SetActive(false);
        }
        goSelRam = ConsumableGrid.transform.Find(weaponName).gameObject;
        goSelRam.transform.Find("Background").gameObject.SetActive(true);

        foreach (Transform child in ConsumableGrid.transform) {
            UpdateRam(child.gameObject);
        }
        Utils.ShowRam(car, weaponName);
    }

    /// <summary>
    /// Highlights a consumable, UltUp or Premium item in the grid chosen by its group, refreshes
    /// that grid's tiles, and then redraws whatever the selected car has mounted in slots 1 to 3.
    /// </summary>
    public void RefreshSelConsumable(string сonsumableName) {
        CsGlobals.Consumable consumable;
        // The name must exist in consumableList; a null result throws on the group read below. A
        // group other than the three in the switch leaves objWeaponGrid null, which also throws in
        // the loop below.
        consumable = CsGlobals.consumableList.Find(x => x.name == сonsumableName);
        GameObject objWeaponGrid = null;

        switch (consumable.group) {
            case GroupConsumable.Consumable:
                objWeaponGrid = ConsumableGrid;
                break;
            case GroupConsumable.UltUp:
                objWeaponGrid = UltUpGrid;
                break;
            case GroupConsumable.Premium:
                objWeaponGrid = PremiumGrid;
                break;
            default:
                break;
        }

        // Every tile in the chosen grid must have a Background child for this clearing pass to
        // succeed.
        foreach (Transform child in objWeaponGrid.transform) {
            child.Find("Background").gameObject.SetActive(false);
        }

        GameObject iSelGoSelConsumable = null;
        // All three grids are searched, and a later match overrides an earlier one in the order
        // Consumable, Premium, UltUp. At least one grid must contain the name, because
        // iSelGoSelConsumable is dereferenced afterwards.
        if (ConsumableGrid.transform.Find(сonsumableName) != null) {
            goSelConsumable = ConsumableGrid.transform.Find(сonsumableName).gameObject;
            iSelGoSelConsumable = goSelConsumable;
        }
        if (PremiumGrid.transform.Find(сonsumableName) != null) {
            goSelPremium = PremiumGrid.transform.Find(сonsumableName).gameObject;
            iSelGoSelConsumable = goSelPremium;
        }
        if (UltUpGrid.transform.Find(сonsumableName) != null) {
            goSelUltUp = UltUpGrid.transform.Find(сonsumableName).gameObject;
            iSelGoSelConsumable = goSelUltUp;
        }
        if (iSelGoSelConsumable.transform.Find("Background") != null) {
            iSelGoSelConsumable.transform.Find("Background").gameObject.SetActive(true);
        }
        foreach (Transform child in objWeaponGrid.transform) {
            UpdateConsumable(child.gameObject);
        }

        // The car entry is matched by the name currently held in mySelectedCar.selected; when none
        // matches, the mounted items are not redrawn.
        CsGlobals.MyCar currentMyCar = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.mySelectedCar.selected);
        if (currentMyCar != null) {
            if (currentMyCar.mountedWeaponName != null && currentMyCar.mountedWeaponName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedWeaponName, 1);
            }
            if (currentMyCar.mountedConsumableName != null && currentMyCar.mountedConsumableName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedConsumableName, 2);
            }
            if (currentMyCar.mountedUltUpName != null && currentMyCar.mountedUltUpName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedUltUpName, 3);
            }
        }
    }

    /// <summary>
    /// Rebuilds the car panel: it destroys the current car object, writes the title and price,
    /// shows the buy controls only for an unbought car, sets each of the three slots to its mounted
    /// item or "None", and finally calls RefreshModules, which reapplies the current tab.
    /// </summary>
    public void RefreshCar() {
        if (car != null) {
            CsGlobals.carCurrentRotation = car.transform.localRotation;
            Destroy(car);
        }

        CsGlobals.Car currentCar = CsGlobals.mySelectedCar.SelectedCar;

        CarTitle.transform.GetComponent<UILabel>().text = currentCar.title;
        CarPrice.transform.GetComponent<UILabel>().text = currentCar.price.ToString();

        bool isBought = CsGlobals.mySelectedCar.isBoughtCar();
        BuyCarBtn.SetActive(!isBought);
        // The price label's parent container is hidden together with the buy button once the car
        // is owned.
        CarPrice.transform.parent.transform.gameObject.SetActive(!isBought);

        // When no MyCar entry matches the selected name, the three slots keep whatever they showed
        // before.
        CsGlobals.MyCar currentMyCar = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.mySelectedCar.selected);
        if (currentMyCar != null) {
            if (currentMyCar.mountedWeaponName != null && currentMyCar.mountedWeaponName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedWeaponName, 1);
            } else {
                Utils.ShowWeapon2(transform, "None", 1);
            }
            if (currentMyCar.mountedConsumableName != null && currentMyCar.mountedConsumableName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedConsumableName, 2);
            } else {
                Utils.ShowWeapon2(transform, "None", 2);
            }
            if (currentMyCar.mountedUltUpName != null && currentMyCar.mountedUltUpName != string.Empty) {
                Utils.ShowWeapon2(transform, currentMyCar.mountedUltUpName, 3);
            } else {
                Utils.ShowWeapon2(transform, "None", 3);
            }
        }
        RefreshModules();
    }

    void Start() {
    }

    /// <summary>
    /// Awake runs before OnEnable, so the widget lookups and tiles exist by the time OnEnable calls
    /// ActivateStoreInterface. The widget paths are fixed child paths under CarContainer, and
    /// FillGrids runs once per component instance.
    /// </summary>
    void Awake() {
        // Found by the name of the instantiated 3D scene object; null if that object is not
        // present.
        background = GameObject.Find("MainWnd3D(Clone)/Background");
        damageWeapon = CarContainer.transform.Find("ParamsPanel/ParamMask/ParamsContainer/Damage").gameObject;
        dpsWeapon = CarContainer.transform.Find("ParamsPanel/ParamMask/ParamsContainer/DPS").gameObject;
        rechargeWeapon = CarContainer.transform.Find("ParamsPanel/ParamMask/ParamsContainer/RechargeWeapon/RechargeWeaponText").gameObject.GetComponent<UILabel>();
        numberRoundsCartridge = CarContainer.transform.Find("ParamsPanel/ParamMask/ParamsContainer/NumberRoundsCartridge/NumberRoundsCartridgeText").gameObject.GetComponent<UILabel>();
        rechargeTimeCartridge = CarContainer.transform.Find("ParamsPanel/ParamMask/ParamsContainer/RechargeTimeCartridge/RechargeTimeCartridgeText").gameObject.GetComponent<UILabel>();

        CarTitle = CarContainer.transform.Find("ParamsPanel/CarTitle").gameObject;
        BuyCarBtn = CarContainer.transform.Find("BuyCarBtn").gameObject;
        CarPrice = CarContainer.transform.Find("PriceContainer/CarPrice").gameObject;

        FillGrids();
        SetGridsPos();
    }

    /// <summary>
    /// Puts the three grids back at their stored positions, lays them out, records the panel's
    /// current clip region and arms widthFlag, so UpdateScrollParameters performs one more relayout
    /// the first time the region differs from what was recorded here.
    /// </summary>
    private void SetGridsPos() {
        WeaponsGrid.GetComponent<UIGrid>().transform.localPosition = WeaponsGridPos;
        WeaponsGrid.GetComponent<UIGrid>().Reposition();
        ConsumableGrid.GetComponent<UIGrid>().transform.localPosition = RamsGridPos;
        ConsumableGrid.GetComponent<UIGrid>().Reposition();
        UltUpGrid.GetComponent<UIGrid>().transform.localPosition = PaintGridPos;
        UltUpGrid.GetComponent<UIGrid>().Reposition();
        widthFlag = true;
        Vector4 v1 = ModuleScrollView.GetComponent<UIPanel>().baseClipRegion;
        posX_Save = v1.x;
        posY_Save = v1.y;
        widthSave = v1.z;
        ModuleScrollView.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.TopLeft;
        ModuleScrollView.GetComponent<UIScrollView>().ResetPosition();
    }



    /// <summary>
    /// Subscribes before changing the selection and opens the grid before ActivateStoreInterface,
    /// because ActivateStoreInterface decides what to refresh from which grid is activeSelf.
    /// </summary>
    void OnEnable() {
        shop3D = GameObject.Find("MainWnd3D(Clone)");

        CsGlobals.mySelectedCar.onChange += SelectCarHandler;
        CsGlobals.mySelectedCar.onChangeWeapon += SelectWeaponHandler;
        CsGlobals.mySelectedCar.onChangeRam += SelectRamHandler;
        CsGlobals.mySelectedCar.onChangeConsumable += SelectConsumableHandler;

        // Any car picked during an earlier visit is replaced by the player's current car each time
        // the window opens.
        CsGlobals.mySelectedCar.selected = CsGlobals.myCurrentCar.current;

        SetActiveGrid(currentButton);
        ActivateStoreInterface(isActive: true);
        // Runs after ActivateStoreInterface, so the scroll view and grid positions are reset for
        // the freshly opened tab.
        SetGridsPos();

    }

    /// <summary>
    /// Removes the same four handlers added in OnEnable, so a hidden window no longer reacts to
    /// selection changes.
    /// </summary>
    void OnDisable() {
        ClearGrid();

        CsGlobals.mySelectedCar.onChange -= SelectCarHandler;
        CsGlobals.mySelectedCar.onChangeWeapon -= SelectWeaponHandler;
        CsGlobals.mySelectedCar.onChangeRam -= SelectRamHandler;
        CsGlobals.mySelectedCar.onChangeConsumable -= SelectConsumableHandler;

        if (car != null) {
            CsGlobals.carCurrentRotation = car.transform.localRotation;
            Destroy(car);
        }

        // With isActive false this still refreshes the car and tiles, hides the info panel, shows
        // the Next and Prev buttons when the weapons grid is active, and sets all swap flags back
        // to true.
        ActivateStoreInterface(isActive: false);
    }

    void Update() {
        UpdateScrollParameters();
        // Catches the first frame after gold has read -1. For example, readings of -1, -1 and 500
        // on three frames trigger one refresh of every tile on the third frame.
        if (this.gold_sav == -1 && SM.gold != -1) {
            foreach (Transform child in ConsumableGrid.transform)
                UpdateConsumable(child.gameObject);
            foreach (Transform child in UltUpGrid.transform)
                UpdateConsumable(child.gameObject);
            foreach (Transform child in PremiumGrid.transform)
                UpdateConsumable(child.gameObject);
            foreach (Transform child in WeaponsGrid.transform)
                UpdateWeapon(child.gameObject);
        }
        this.gold_sav = SM.gold;

        if (WeaponsGrid.activeSelf && isSwap) {//WeaponsGrid
            ActivateStoreInterface(isActive: true);
            CarContainer.transform.Find("ParamsPanel/CharacteristicsButton").gameObject.SetActive(true);
            CarContainer.transform.Find("ParamsPanel/ParamMask").gameObject.SetActive(true);
        }
        if (!WeaponsGrid.activeSelf && !isSwap) {
            isSwap = true;
            CarContainer.transform.Find("ParamsPanel/CharacteristicsButton").gameObject.SetActive(false);
            CarContainer.transform.Find("ParamsPanel/ParamMask").gameObject.SetActive(false);
        }
        // The consumable, UltUp and Premium tabs follow the same pattern without the
        // characteristics panel.
        if (ConsumableGrid.activeSelf && isSwapConsumable) {//ConsumableGrid
            ActivateStoreInterface(isActive: true);
        }
        if (!ConsumableGrid.activeSelf && !isSwapConsumable) {
            isSwapConsumable = true;
        }
        if (UltUpGrid.activeSelf && isSwapUltUp) {//UltUpGrid
            ActivateStoreInterface(isActive: true);
        }
        if (!UltUpGrid.activeSelf && !isSwapUltUp) {
            isSwapUltUp = true;
        }
        if (PremiumGrid.activeSelf && isSwapPremium) {//PremiumGrid
            ActivateStoreInterface(isActive: true);
        }
        if (!PremiumGrid.activeSelf && !isSwapPremium) {
            isSwapPremium = true;
        }
    }

    /// <summary>
    /// Sets the info panel's visibility, calls RefreshCar, and then, for whichever grid is active,
    /// highlights the mounted item (or a fallback tile) and puts its details into the info panel
    /// and CarTitle. It requires a MyCar entry for the selected car, because currentMyCar is
    /// dereferenced without a null check in each branch.
    /// </summary>
    public void ActivateStoreInterface(bool isActive) {
        transform.Find("WikiInfoPanelWeapon").gameObject.SetActive(isActive);

        CsGlobals.MyCar currentMyCar = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.mySelectedCar.selected);

        RefreshCar();
        if (WeaponsGrid.activeSelf) {
            if (!string.IsNullOrEmpty(currentMyCar.mountedWeaponName)) {
                RefreshSelWeapon(currentMyCar.mountedWeaponName);
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(currentMyCar.mountedWeaponName, ClassWeapons.Weapon);
            } else {
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(string.Empty, ClassWeapons.None);
                if (goSelWeapon != null) {
                    goSelWeapon.transform.Find("Background").gameObject.SetActive(false);
                }
            }
            // This replaces the car title written by RefreshCar with the mounted weapon's name,
            // which is empty when no weapon is mounted.
            CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = currentMyCar.mountedWeaponName;
            // Next and Prev are hidden while the store interface is active and shown again when it
            // is deactivated.
            CarContainer.transform.Find("NextBtn").gameObject.SetActive(!isActive);
            CarContainer.transform.Find("PrevBtn").gameObject.SetActive(!isActive);
        }
        if (ConsumableGrid.activeSelf) {
            foreach (Transform child in ConsumableGrid.transform) {
                child.Find("Background").gameObject.SetActive(false);
            }
            // A mounted consumable becomes the highlight. Otherwise the previously highlighted
            // tile is kept, or the first tile is used if none is highlighted yet.
            if (!string.IsNullOrEmpty(currentMyCar.mountedConsumableName)) {
                RefreshSelConsumable(currentMyCar.mountedConsumableName);
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(currentMyCar.mountedConsumableName, ClassWeapons.Consumable);
                // Titles are looked up in Localization under the item name plus "_name_weapon_up",
                // the same key the Fill methods give each tile's title.
                CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = Localization.Get(currentMyCar.mountedConsumableName + "_name_weapon_up");
            } else {
                if (goSelConsumable == null) {
                    // GetChild(0) requires the grid to hold at least one tile.
                    goSelConsumable = ConsumableGrid.GetComponent<UIGrid>().transform.GetChild(0).gameObject;
                }
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(goSelConsumable.name, ClassWeapons.Consumable);
                if (goSelConsumable != null) {
                    if (goSelConsumable.transform.Find("Background") != null) {
                        goSelConsumable.transform.Find("Background").gameObject.SetActive(true);
                    }
                    CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = Localization.Get(goSelConsumable.name + "_name_weapon_up");
                }
            }
        }
        if (UltUpGrid.activeSelf) {
            foreach (Transform child in UltUpGrid.transform) {
                child.Find("Background").gameObject.SetActive(false);
            }
            if (!string.IsNullOrEmpty(currentMyCar.mountedUltUpName)) {
                RefreshSelConsumable(currentMyCar.mountedUltUpName);
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(currentMyCar.mountedUltUpName, ClassWeapons.Consumable);
                CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = Localization.Get(currentMyCar.mountedUltUpName + "_name_weapon_up");
            } else {
                if (goSelUltUp == null) {
                    goSelUltUp = UltUpGrid.GetComponent<UIGrid>().transform.GetChild(0).gameObject;
                }
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(goSelUltUp.name, ClassWeapons.Consumable);
                if (goSelUltUp != null) {
                    if (goSelUltUp.transform.Find("Background") != null) {
                        goSelUltUp.transform.Find("Background").gameObject.SetActive(true);
                    }
                    CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = Localization.Get(goSelUltUp.name + "_name_weapon_up");
                }
            }
        }
        if (PremiumGrid.activeSelf) {
            foreach (Transform child in PremiumGrid.transform) {
                child.Find("Background").gameObject.SetActive(false);
            }
            // An active premium timer selects the item named "Premium"; otherwise the highlight
            // falls back to the remembered or first Premium tile.
            if (SM.premium_timer > 0) {
                RefreshSelConsumable("Premium");
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo("Premium", ClassWeapons.Consumable);
                CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = "Premium";
            } else {
                if (goSelPremium == null) {
                    goSelPremium = PremiumGrid.GetComponent<UIGrid>().transform.GetChild(0).gameObject;
                }
                transform.Find("WikiInfoPanelWeapon").GetComponent<WikiInfoActivate>().RefreshItemInfo(goSelPremium.name, ClassWeapons.Consumable);
                if (goSelPremium != null) {
                    if (goSelPremium.transform.Find("Background") != null) {
                        goSelPremium.transform.Find("Background").gameObject.SetActive(true);
                    }
                    // Unlike the other groups, the Premium title shows the tile name without
                    // localization.
                    CarContainer.transform.Find("ParamsPanel/CarTitle").GetComponent<UILabel>().text = goSelPremium.name;
                }
            }
        }

        // Deactivating sets every flag to true, so the next Update that sees a grid active re-runs
        // this method with isActive true.
        isSwap = !isActive;
        isSwapConsumable = !isActive;
        isSwapUltUp = !isActive;
        isSwapPremium = !isActive;
    }

    /// <summary>
    /// Runs each frame but does its work at most once per arming: while widthFlag is set, a change
    /// in the clip region's x, y or width records the new values, repositions the Weapons,
    /// Consumable and UltUp grids, resets the scroll view with a top-left pivot and clears the
    /// flag. Example: a recorded width of 800 that becomes 1024 triggers one relayout, and later
    /// changes are ignored until SetGridsPos arms the flag again.
    /// </summary>
    private void UpdateScrollParameters() {
        if (widthFlag) {
            Vector4 v1 = ModuleScrollView.GetComponent<UIPanel>().baseClipRegion;
            if (v1.z != widthSave || v1.x != posX_Save || v1.y != posY_Save) {
                widthSave = v1.z;
                posX_Save = v1.x;
                posY_Save = v1.y;
                WeaponsGrid.GetComponent<UIGrid>().Reposition();
                ConsumableGrid.GetComponent<UIGrid>().Reposition();
                UltUpGrid.GetComponent<UIGrid>().Reposition();
                ModuleScrollView.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.TopLeft;
                ModuleScrollView.GetComponent<UIScrollView>().ResetPosition();
                widthFlag = false;
            }
        }
    }

    private void ClearGrid() {
    }

    private void UpdateSelWeapon() {
        UpdateWeapon(goSelWeapon);
    }

    private void UpdateSelRam() {
        UpdateRam(goSelRam);
    }

    private void UpdateSelConsumable() {
        UpdateConsumable(goSelConsumable);
    }

    /// <summary>
    /// Recomputes the weapon's purchased flag from the player's item count (a count above 0 means
    /// purchased), then rebuilds the tile's layout for one of four statuses reported by
    /// mySelectedCar.getWeaponStatus. Each case sets position and scale in full, so a tile
    /// switching status does not keep its old layout.
    /// </summary>
    private void UpdateWeapon(GameObject weaponItem) {
        CsGlobals.Weapon weapon = CsGlobals.weaponList.Find(p => p.name == weaponItem.name);
        weapon.purchased = this.SM.SocialData[this.SM.UserId].Items[weaponItem.name] > 0;
        UILabel statusLabel = weaponItem.GetComponent<WeaponItemSel>().StatusLabel.GetComponent<UILabel>();
        UISprite statusImage = weaponItem.GetComponent<WeaponItemSel>().StatusImage.GetComponent<UISprite>();
        GameObject buyBtn = weaponItem.GetComponent<WeaponItemSel>().BuyBtn;
        GameObject buyBtnLabel = weaponItem.GetComponent<WeaponItemSel>().BuyBtnLabel;
        CsGlobals.MySelectedCar.WeaponStatus weaponStatus = CsGlobals.mySelectedCar.getWeaponStatus(weaponItem.name);
        switch (weaponStatus) {
            case CsGlobals.MySelectedCar.WeaponStatus.Purchased:
                buyBtn.SetActive(false);
                statusLabel.gameObject.SetActive(true);
                statusLabel.text = weapon.price.ToString();
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            // Unbought weapons show a price button that can be clicked only on the highlighted
            // tile.
            case CsGlobals.MySelectedCar.WeaponStatus.NotPurchased:
                buyBtn.SetActive(true);
                if (goSelWeapon != null && weaponItem == goSelWeapon) {
                    buyBtn.GetComponent<UIButton>().isEnabled = true;
                } else {
                    buyBtn.GetComponent<UIButton>().isEnabled = false;
                }
                buyBtn.GetComponent<UIButton>().normalSprite = "upgrade_price_bg";
                buyBtn.GetComponent<UIButton>().hoverSprite = "upgrade_price_bg";
                buyBtn.GetComponent<UIButton>().pressedSprite = "upgrade_price_bg_h";
                buyBtn.GetComponent<UIButton>().disabledSprite = "upgrade_price_bg";
                statusLabel.gameObject.SetActive(true);
                statusLabel.text = weapon.price.ToString();
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            // Bought but not mounted: the button uses the mount sprites, and the status label is
            // emptied with its MountIcon child turned on.
            case CsGlobals.MySelectedCar.WeaponStatus.Mount:
                buyBtn.SetActive(true);
                // In the Mount state only the highlighted item is enabled, as in UpdateRam.
                if (goSelWeapon != null && weaponItem == goSelWeapon) {
                    buyBtn.GetComponent<UIButton>().isEnabled = true;
                } else {
                    buyBtn.GetComponent<UIButton>().isEnabled = false;
                }
                buyBtn.GetComponent<UIButton>().normalSprite = "upgrade_mount_bg";
                buyBtn.GetComponent<UIButton>().hoverSprite = "upgrade_mount_bg";
                buyBtn.GetComponent<UIButton>().pressedSprite = "upgrade_mount_bg_h";
                buyBtn.GetComponent<UIButton>().disabledSprite = "upgrade_mount_bg";
                statusLabel.gameObject.SetActive(true);
                statusLabel.GetComponent<UILabel>().text = string.Empty;
                statusLabel.transform.Find("MountIcon").gameObject.SetActive(true);
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            // The mounted tile swaps its background sprite, hides the button and status, moves the
            // image down 44 units and scales it up 1.3 times, and moves DamageVal from (144.5,
            // -28) to (85, -152).
            case CsGlobals.MySelectedCar.WeaponStatus.Mounted:
                buyBtn.SetActive(false);
                statusLabel.gameObject.SetActive(false);
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(true);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg_mount";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, -44f, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1.3f, 1.3f, 1.3f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(85f, -152f, 0);
                break;
        }
    }

    /// <summary>
    /// Uses the same four layouts as UpdateWeapon but reads CsGlobals.ramList for the price and
    /// getRamStatus for the status, and does not update a purchased flag.
    /// </summary>
    private void UpdateRam(GameObject weaponItem) {
        CsGlobals.Ram weapon = CsGlobals.ramList.Find(p => p.name == weaponItem.name);

        UILabel statusLabel = weaponItem.GetComponent<WeaponItemSel>().StatusLabel.GetComponent<UILabel>();
        UISprite statusImage = weaponItem.GetComponent<WeaponItemSel>().StatusImage.GetComponent<UISprite>();
        GameObject buyBtn = weaponItem.GetComponent<WeaponItemSel>().BuyBtn;
        GameObject buyBtnLabel = weaponItem.GetComponent<WeaponItemSel>().BuyBtnLabel;
        CsGlobals.MySelectedCar.WeaponStatus weaponStatus = CsGlobals.mySelectedCar.getRamStatus(weaponItem.name);
        switch (weaponStatus) {
            case CsGlobals.MySelectedCar.WeaponStatus.Purchased:
                buyBtn.SetActive(false);
                statusLabel.text = weapon.price.ToString();
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.NotPurchased:
                if (goSelRam != null && weaponItem == goSelRam) {
                    buyBtn.GetComponent<UIButton>().isEnabled = true;
                } else {
                    buyBtn.GetComponent<UIButton>().isEnabled = false;
                }
                buyBtn.GetComponent<UIButton>().normalSprite = "upgrade_price_bg";
                buyBtn.GetComponent<UIButton>().hoverSprite = "upgrade_price_bg";
                buyBtn.GetComponent<UIButton>().pressedSprite = "upgrade_price_bg_h";
                buyBtn.GetComponent<UIButton>().disabledSprite = "upgrade_price_bg";
                statusLabel.gameObject.SetActive(true);
                statusLabel.text = weapon.price.ToString();
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.Mount:
                buyBtn.SetActive(true);
                if (goSelRam != null && weaponItem == goSelRam) {
                    buyBtn.GetComponent<UIButton>().isEnabled = true;
                } else {
                    buyBtn.GetComponent<UIButton>().isEnabled = false;
                }
                buyBtn.GetComponent<UIButton>().normalSprite = "upgrade_mount_bg";
                buyBtn.GetComponent<UIButton>().hoverSprite = "upgrade_mount_bg";
                buyBtn.GetComponent<UIButton>().pressedSprite = "upgrade_mount_bg_h";
                buyBtn.GetComponent<UIButton>().disabledSprite = "upgrade_mount_bg";
                statusLabel.gameObject.SetActive(true);
                statusLabel.text = string.Empty;
                statusLabel.transform.Find("MountIcon").gameObject.SetActive(true);
                statusImage.spriteName = "upgrade_price_bg";
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(false);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, 0, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1f, 1f, 1f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(144.5f, -28f, 0);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.Mounted:
                buyBtn.SetActive(false);
                statusLabel.gameObject.SetActive(false);
                weaponItem.transform.Find("MountedIco").gameObject.SetActive(true);
                weaponItem.GetComponent<UISprite>().spriteName = "upgrade_item_bg_mount";
                weaponItem.transform.Find("Image").localPosition = new Vector3(0, -44f, 0);
                weaponItem.transform.Find("Image").localScale = new Vector3(1.3f, 1.3f, 1.3f);
                weaponItem.transform.Find("DamageVal").localPosition = new Vector3(85f, -152f, 0);
                break;
        }
    }

    /// <summary>
    /// Updates one consumable-type tile. When the item shows prices and counts and the player's
    /// Items has an entry for it, the count is displayed (blank for "Premium") and copied into
    /// consumable.quantity; a missing entry is only logged. The mount button appears in the Mount
    /// status, and the mounted icon appears for Mounted or for "Premium" while the premium timer
    /// runs.
    /// </summary>
    private void UpdateConsumable(GameObject consumableItem) {
        CsGlobals.Consumable consumable = CsGlobals.consumableList.Find(p => p.name == consumableItem.name);

        UILabel quantityLabel = consumableItem.GetComponent<ConsumableItemSel>().QuantityLabel.GetComponent<UILabel>();
        UISprite mountedIco = consumableItem.GetComponent<ConsumableItemSel>().MountedIco.GetComponent<UISprite>();
        GameObject mountBtn = consumableItem.GetComponent<ConsumableItemSel>().MountBtn;

        if (consumable.flagVisCenaNumber) {
            if (SM.SocialData[SM.UserId].Items.ContainsKey(consumableItem.name)) {
                if (consumable.name != "Premium") {
                    quantityLabel.text = SM.SocialData[SM.UserId].Items[consumableItem.name].ToString();
                } else {
                    quantityLabel.text = string.Empty;
                }
                consumable.quantity = SM.SocialData[SM.UserId].Items[consumableItem.name];
            } else {
                Debug.Log(consumableItem.name + " not find in SM Items");
            }
        }
        CsGlobals.MySelectedCar.WeaponStatus consumableStatus = CsGlobals.mySelectedCar.getConsumableStatus(consumableItem.name);
        // Alpha is reset to 0 on every call, so a tile that is no longer mounted has its icon
        // hidden even though the icon object stays active.
        mountedIco.alpha = 0;
        switch (consumableStatus) {
            case CsGlobals.MySelectedCar.WeaponStatus.Purchased:
                mountBtn.SetActive(false);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.NotPurchased:
                mountBtn.SetActive(false);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.Mount:
                mountBtn.SetActive(true);
                break;
            case CsGlobals.MySelectedCar.WeaponStatus.Mounted:
                mountBtn.SetActive(false);
                consumableItem.transform.Find("MountedIco").gameObject.SetActive(true);
                mountedIco.alpha = 1;
                break;
        }
        // An active premium timer shows the icon on the Premium tile whatever status
        // getConsumableStatus returned.
        if (SM.premium_timer > 0 && consumableItem.name == "Premium") {
            consumableItem.transform.Find("MountedIco").gameObject.SetActive(true);
            mountedIco.alpha = 1;
        }
    }

    /// <summary>
    /// Ascending comparison by dps for List.Sort; for example dps values 5, 12 and 8 sort to 5, 8,
    /// 12.
    /// </summary>
    private static int SortByDps(CsGlobals.Weapon o1, CsGlobals.Weapon o2) {
        return o1.dps.CompareTo(o2.dps);
    }

    /// <summary>
    /// Creates one tile per weapon from the prefab, in dps order, names it after the weapon so
    /// later lookups by name work, links it back to this window, and sets its icon to the weapon
    /// name plus "_icon" and its title to the upper-cased weapon title.
    /// </summary>
    private void Fill_WeaponsGrid() {
        goSelWeapon = null;
        GameObject thisWeapon;
        int i = 0;

        // Sorts the shared CsGlobals.weaponList in place, so other readers of that list also see
        // it in dps order.
        CsGlobals.weaponList.Sort(SortByDps);
        foreach (CsGlobals.Weapon weapon in CsGlobals.weaponList) {
            string weaponName = weapon.name;

            thisWeapon = (GameObject)Instantiate(ModuleWeaponItemPrefab);
            thisWeapon.transform.parent = WeaponsGrid.transform;
            // Initial offset of 435 units per tile (the third tile starts at x = 870); the
            // Reposition call after the loop then arranges the children by the grid's own
            // settings.
            thisWeapon.transform.localPosition = new Vector3(435 * i, 0, 0);
            thisWeapon.transform.localScale = new Vector3(1f, 1f, 1f);
            thisWeapon.name = weaponName;
            thisWeapon.transform.GetComponent<WeaponItemSel>().WeaponWnd = this.gameObject;
            thisWeapon.transform.GetComponent<WeaponItemSel>().WeaponName = weaponName;
            thisWeapon.transform.Find("Image").GetComponent<UISprite>().spriteName = weaponName + "_icon";
            thisWeapon.transform.Find("Title").GetComponent<UILabel>().text = weapon.title.ToUpper();
            UpdateWeapon(thisWeapon);
            i++;
        }
        WeaponsGrid.GetComponent<UIGrid>().repositionNow = true;
        WeaponsGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Builds the tiles for one group, including only items of that group whose flagVisInShop is
    /// set; i counts only the tiles actually added, so the initial offsets have no gaps. goSelRam
    /// is cleared on each call.
    /// </summary>
    private void Fill_ConsumableGrid(GroupConsumable groupConsumable) {
        goSelRam = null;
        GameObject thisWeapon;
        int i = 0;
        GameObject objWeaponGrid = null;

        switch (groupConsumable) {
            case GroupConsumable.Consumable:
                objWeaponGrid = ConsumableGrid;
                break;
            case GroupConsumable.UltUp:
                objWeaponGrid = UltUpGrid;
                break;
            case GroupConsumable.Premium:
                objWeaponGrid = PremiumGrid;
                break;
            default:
                break;
        }
        foreach (CsGlobals.Consumable consumable in CsGlobals.consumableList) {
            if (consumable.group == groupConsumable && consumable.flagVisInShop) {
                string consumableName = consumable.name;
                thisWeapon = (GameObject)Instantiate(ModuleConsumableItemPrefab);
                thisWeapon.transform.parent = objWeaponGrid.transform;
                thisWeapon.transform.localPosition = new Vector3(435 * i, 0, 0);
                thisWeapon.transform.localScale = new Vector3(1f, 1f, 1f);
                thisWeapon.name = consumableName;
                thisWeapon.transform.GetComponent<ConsumableItemSel>().ConsumableWnd = this.gameObject;
                thisWeapon.transform.GetComponent<ConsumableItemSel>().ConsumableName = consumableName;
                thisWeapon.transform.Find("Image").GetComponent<UISprite>().spriteName = consumableName + "_icon";
                thisWeapon.transform.Find("Title").GetComponent<UILocalize>().key = consumableName + "_name_weapon_up";
                // Items that show prices get a count and a price. Items that do not show prices
                // have the count, price and coin icon hidden, and UpdateConsumable then also skips
                // their count.
                if (consumable.flagVisCenaNumber) {
                    if (consumable.name != "Premium") {
                        // An item that is missing from Items shows a count of 0.
                        thisWeapon.transform.Find("QuantityVal").GetComponent<UILabel>().text = this.SM.SocialData[this.SM.UserId].Items.ContainsKey(consumable.name) ? this.SM.SocialData[this.SM.UserId].Items[consumable.name].ToString() : "0";
                    } else {
                        thisWeapon.transform.Find("QuantityVal").GetComponent<UILabel>().text = string.Empty;
                    }
                    thisWeapon.transform.Find("Cena").GetComponent<UILabel>().text = consumable.price.ToString();
                } else {
                    thisWeapon.transform.Find("QuantityVal").gameObject.SetActive(false);
                    thisWeapon.transform.Find("Cena").gameObject.SetActive(false);
                    thisWeapon.transform.Find("CoinPlusIcon").gameObject.SetActive(false);
                }
                UpdateConsumable(thisWeapon);
                i++;
            }
        }
        objWeaponGrid.GetComponent<UIGrid>().repositionNow = true;
        objWeaponGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Builds the weapon grid and then each consumable group. Existing tiles are not removed, so
    /// each call adds a further set; Awake makes the only call here.
    /// </summary>
    private void FillGrids() {
        Fill_WeaponsGrid();
        Fill_ConsumableGrid(GroupConsumable.Consumable);
        Fill_ConsumableGrid(GroupConsumable.UltUp);
        Fill_ConsumableGrid(GroupConsumable.Premium);
    }

    /// <summary>
    /// Hides all five grids and clears the four toggles, clears the CarSprite image if that object
    /// exists, then shows the grid and toggle for buttonType, resets the scroll view and refreshes
    /// that grid's tiles. No case shows RimsGrid, and any unlisted type leaves every grid hidden.
    /// </summary>
    private void SetActiveGrid(ModuleGroupClick.ModuleButtonType buttonType) {
        this.WeaponsGrid.SetActive(false);
        this.ConsumableGrid.SetActive(false);
        this.UltUpGrid.SetActive(false);
        this.PremiumGrid.SetActive(false);
        this.RimsGrid.SetActive(false);

        WeaponsButton.GetComponent<UIToggle>().value = false;
        ConsumableButton.GetComponent<UIToggle>().value = false;
        UltUpButton.GetComponent<UIToggle>().value = false;
        PremiumButton.GetComponent<UIToggle>().value = false;

        if (GameObject.Find("UI Root/CarSprite") != null) {
            GameObject.Find("UI Root/CarSprite").GetComponent<UI2DSprite>().sprite2D = null;
        }

        switch (buttonType) {
            case ModuleGroupClick.ModuleButtonType.Weapons:
                this.WeaponsGrid.SetActive(true);
                WeaponsButton.GetComponent<UIToggle>().value = true;
                break;
            case ModuleGroupClick.ModuleButtonType.Consumable:
                this.ConsumableGrid.SetActive(true);
                ConsumableButton.GetComponent<UIToggle>().value = true;
                break;
            case ModuleGroupClick.ModuleButtonType.UltUp:
                this.UltUpGrid.SetActive(true);
                UltUpButton.GetComponent<UIToggle>().value = true;
                break;
            case ModuleGroupClick.ModuleButtonType.Premium:
                this.PremiumGrid.SetActive(true);
                PremiumButton.GetComponent<UIToggle>().value = true;
                break;
            default:
                break;
        }

        // The scroll view is reset after the new grid is activated so that its bounds come from
        // the visible content.
        UIScrollView scrollView = ModuleScrollView.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
        scrollView.RestrictWithinBounds(true);
        scrollView.contentPivot = UIWidget.Pivot.Left;

        if (buttonType == ModuleGroupClick.ModuleButtonType.Weapons) {
            foreach (Transform thisChild in WeaponsGrid.GetComponent<UIGrid>().transform) {
                UpdateWeapon(thisChild.gameObject);
            }
        }

        if (buttonType == ModuleGroupClick.ModuleButtonType.Consumable) {
            foreach (Transform thisChild in ConsumableGrid.GetComponent<UIGrid>().transform) {
                UpdateConsumable(thisChild.gameObject);
            }
        }

        if (buttonType == ModuleGroupClick.ModuleButtonType.UltUp) {
            foreach (Transform thisChild in UltUpGrid.GetComponent<UIGrid>().transform) {
                UpdateConsumable(thisChild.gameObject);
            }
        }

        if (buttonType == ModuleGroupClick.ModuleButtonType.Premium) {
            foreach (Transform thisChild in PremiumGrid.GetComponent<UIGrid>().transform) {
                UpdateConsumable(thisChild.gameObject);
            }
        }
    }

    /// <summary>
    /// Switches first and records the tab afterwards, so RefreshModules and the next OnEnable
    /// reopen this tab.
    /// </summary>
    public void ButtonActivate(ModuleGroupClick.ModuleButtonType buttonType) {
        SetActiveGrid(buttonType);
        currentButton = buttonType;
    }

    /// <summary>
    /// Reapplies the current tab, which also re-runs the update method on each of its tiles;
    /// RefreshCar calls this as its last step.
    /// </summary>
    public void RefreshModules() {
        ButtonActivate(currentButton);
    }

    /// <summary>
    /// Formats a resistance percentage with a colour gradient: negative values are red with their
    /// own minus sign, zero is grey as "+0%", and positive values are green with a plus. For
    /// example -15 gives "-15%" in red and 20 gives "+20%" in green. A value that fails all three
    /// comparisons, such as NaN, keeps the old text and colours, but the gradient is still switched
    /// on.
    /// </summary>
    private void UpdateResistElement(UILabel labelElement, float resistElement) {
        if (resistElement < 0) {
            labelElement.text = resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(1, 0.29019f, 0.29019f);
            labelElement.gradientBottom = new Color(0.62745f, 0, 0);
        } else if (resistElement == 0) {
            labelElement.text = "+" + resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(0.9294f, 0.9294f, 0.9294f);
            labelElement.gradientBottom = new Color(0.5882f, 0.5882f, 0.5882f);
        } else if (resistElement > 0) {
            labelElement.text = "+" + resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(0.29019f, 1, 0.29019f);
            labelElement.gradientBottom = new Color(0, 0.62745f, 0);
        }
        labelElement.applyGradient = true;
    }
}
