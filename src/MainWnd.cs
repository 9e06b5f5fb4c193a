/*
 * Shows the stats, resistances, texts, image, sound and element cloud of the car in
 * CsGlobals.myCurrentCar. It also lists, in three grids, the weapons, consumables and ult-ups the
 * player owns and can mount on that car. OnEnable resolves child objects by fixed paths, hooks
 * RefreshCar to myCurrentCar.onChange and calls it once. RefreshCar replaces
 * CsGlobals.mySelectedCar with a new one built from the current car and moves the change handlers
 * onto it. A mount made through mySelectedCar then comes back as RefreshWeapon or
 * RefreshConsumable, which update one slot and rebuild its grid, with owned counts read from
 * SocialManager's data for the current user.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;
using System.Timers;

public class MainWnd : MonoBehaviour {
  /// <summary>
  /// Root of the car panel; OnEnable finds the labels, stat blocks, slot images and cloud objects
  /// under it by fixed paths, so renaming a child there breaks the lookup.
  /// </summary>
  public  GameObject CarsParam;
  /// <summary>
  /// Matched to the car by texture name, which must equal the car's name; with no match the
  /// previously shown texture stays.
  /// </summary>
  public  Texture[] carsImage;
  GameObject HealthSnap;
  GameObject SpeedSnap;
  GameObject ArmorSnap;
  GameObject MountedWeapon;
  GameObject MountedConsumable;
  GameObject MountedUltUp;
  GameObject MountedWeaponEmpty;
  GameObject MountedConsumableEmpty;
  GameObject MountedUltUpEmpty;
  GameObject airLabel;
  GameObject waterLabel;
  GameObject fireLabel;
  GameObject acidLabel;
  GameObject metalLabel;
  GameObject earthLabel;
  GameObject carHealth;
  GameObject carArmor;
  GameObject carSpeed;
  GameObject carImage;
  UILocalize carTitle;
  UILocalize ultimateTitle;
  UILocalize stihiyaInfo;
  UILocalize stihiyaName;
  GameObject stihiya;
  public  GameObject DropdownItemPrefab;
  public GameObject DropdownItemConsumablePrefab;
  public GameObject WeaponsGrid;
  public GameObject ConsumableGrid;
  public GameObject UltUpGrid;
  public GameObject Dropdown;
  float timer = 10f;
  AudioSource audio;
  public  GameObject preloaderWindow;
  bool flagRefresh;
  
  /// <summary>
  /// Picked like carsImage, by a clip name equal to the car's name, and played on the AudioSource
  /// of the child named Cars.
  /// </summary>
  public AudioClip[] Clip;

  /// <summary>
  /// Every grid fill reads owned counts through SM.SocialData[SM.UserId].Items, so the current
  /// user's data must be loaded before this window refreshes.
  /// </summary>
  SocialManager SM {
    get { return SocialManager.Instance; }
  }

  /// <summary>
  /// Called through mySelectedCar.onChangeWeapon. A null or empty name shows the empty slot image;
  /// otherwise the slot sprite is the name plus "_icon", so Laser gives Laser_icon. The grid is
  /// rebuilt so its Mounted and Mount buttons follow the change.
  /// </summary>
  public void RefreshWeapon(string weaponName) {
    
    Dropdown.SetActive(false);
    if(weaponName != null && weaponName != string.Empty) {
      MountedWeapon.SetActive(true);
      MountedWeaponEmpty.SetActive(false);  
      MountedWeapon.GetComponent<UISprite>().spriteName = weaponName + "_icon";
    } else {
      MountedWeapon.SetActive(false);
      MountedWeaponEmpty.SetActive(true);  
    }
    Fill_WeaponsGrid();
    
  }
    
  /// <summary>
  /// Called through mySelectedCar.onChangeConsumable, which serves both consumables and ult-ups.
  /// The item's group in consumableList decides which slot is set and which grid is rebuilt, and an
  /// item in neither group only closes the dropdown. Sprites here use the bare name, without
  /// "_icon".
  /// </summary>
  public void RefreshConsumable(string consumableName) {
    Dropdown.SetActive(false);
    CsGlobals.Consumable consumable = CsGlobals.consumableList.Find(p => p.name == consumableName);
    if(consumable.group == GroupConsumable.Consumable) {
      MountedConsumable.SetActive(true);
      MountedConsumableEmpty.SetActive(false);  
      MountedConsumable.GetComponent<UISprite>().spriteName = consumableName;
      Fill_ConsumableGrid();
    } else if(consumable.group == GroupConsumable.UltUp) {
      MountedUltUp.SetActive(true);
      MountedUltUpEmpty.SetActive(false);  
      MountedUltUp.GetComponent<UISprite>().spriteName = consumableName;
      Fill_UltUpGrid();
    }
  }
  
  /// <summary>
  /// Called on enable and through myCurrentCar.onChange whenever the chosen car changes.
  /// </summary>
  public void RefreshCar() {
      // The handlers come off the old selected car before it is replaced, so its later events no
      // longer update this window.
      if(CsGlobals.mySelectedCar != null) {
          CsGlobals.mySelectedCar.onChangeWeapon -= RefreshWeapon;
          CsGlobals.mySelectedCar.onChangeConsumable -= RefreshConsumable;
      }
      CsGlobals.Car carParam = CsGlobals.myCurrentCar.CurrentCar;
      // A new selected car is made on every refresh; MountDropdownItems and MountConsumableNewMenu
      // mount through this object, and its events drive RefreshWeapon and RefreshConsumable.
      CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.myCurrentCar.CurrentCar.name);
      CsGlobals.mySelectedCar.onChangeWeapon += RefreshWeapon;
      CsGlobals.mySelectedCar.onChangeConsumable += RefreshConsumable;

    // Closes the info message and the dropdown that may still be open from the previous car.
    stihiya.SetActive(false);
    Dropdown.SetActive(false);
    UpdateResistElement(waterLabel.GetComponent<UILabel>(), carParam.resistWater);
    UpdateResistElement(fireLabel.GetComponent<UILabel>(), carParam.resistFire);
    UpdateResistElement(earthLabel.GetComponent<UILabel>(), carParam.resistEarth);
    UpdateResistElement(acidLabel.GetComponent<UILabel>(), carParam.resistAcid);
    UpdateResistElement(airLabel.GetComponent<UILabel>(), carParam.resistAir);
    UpdateResistElement(metalLabel.GetComponent<UILabel>(), carParam.resistMetal);
   
    Utils.NewRefreshCarParams(carParam.hp, carParam.armor, carParam.speed, HealthSnap, ArmorSnap, SpeedSnap, 10);
    
    // Each key is rebuilt from the car's name or element, and OnLocalize is called right after so
    // the label shows the new text at once; an element Fire gives the keys Fire_info and
    // Fire_title.
    ultimateTitle.key = carParam.name + "_ult_name";
    ultimateTitle.OnLocalize();
    
    stihiyaInfo.key = carParam.carElement+"_info";
    stihiyaInfo.OnLocalize();
    
    stihiyaName.key = carParam.carElement+"_title";
    stihiyaName.OnLocalize();
    
    carTitle.key = carParam.name + "_name_weapon_up";
    carTitle.OnLocalize();
    
    // The raw numbers are written as text next to the block bars drawn above.
    carHealth.GetComponent<UILabel>().text = carParam.hp.ToString();
    carArmor.GetComponent<UILabel>().text = carParam.armor.ToString();
    carSpeed.GetComponent<UILabel>().text = carParam.speed.ToString();
    
    // Names the cloud child to show; element Metal gives MetalCloud.
    string textureCloud = carParam.carElement+"Cloud";
    // There is no break, so if several textures share the car's name the last one wins.
    for(int i = 0; i < carsImage.Length; i++) {
      if(carsImage[i].name == carParam.name) {
        carImage.GetComponent<UITexture>().mainTexture = carsImage[i];
      }
    }

    // The element icon's sprite name is the element's own name.
    CarsParam.transform.Find("ElementIcon").GetComponent<UISprite>().spriteName = carParam.carElement.ToString();
    // Each clip whose name matches is assigned and played, so with duplicates the last one is left
    // playing.
    for(int i = 0; i < Clip.Length; i++)
    {
        if (Clip[i].name == carParam.name)
        {
            audio.clip = Clip[i];
            audio.Play();
        }
    }
    // Turns on only the child of ScreenCloud/ElementCloud named textureCloud and turns every other
    // child off. On a match, ScreenCloud's first child is turned on for MetalCloud and off for any
    // other element; with no match it is left as it was.
    foreach (Transform CameraCloud in CarsParam.transform.Find("ScreenCloud/ElementCloud").gameObject.transform)
    {
        if(CameraCloud.gameObject.name == textureCloud)
        {
            CameraCloud.gameObject.SetActive(true);
            if(textureCloud == "MetalCloud")
            {
                 CarsParam.transform.Find("ScreenCloud").GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                 CarsParam.transform.Find("ScreenCloud").GetChild(0).gameObject.SetActive(false);                
            }
        }
        else
        {
            CameraCloud.gameObject.SetActive(false);
        }
    }
    // Mounted item names come from this car's entry in myCarList, not from mySelectedCar, and each
    // Find searches the list again.
    string weaponName = CsGlobals.myCarList.Find(p => p.nameCar == carParam.name).mountedWeaponName;
    string consumName = CsGlobals.myCarList.Find(p => p.nameCar == carParam.name).mountedConsumableName;
    string ultName = CsGlobals.myCarList.Find(p => p.nameCar == carParam.name).mountedUltUpName;
    // Uses the same slot logic as RefreshWeapon and RefreshConsumable, applied to all three slots
    // at once: a null or empty name shows the placeholder.
    if(weaponName != null && weaponName != string.Empty) {
      MountedWeapon.SetActive(true);
      MountedWeaponEmpty.SetActive(false);  
      MountedWeapon.GetComponent<UISprite>().spriteName = weaponName + "_icon";
    } else {
      MountedWeapon.SetActive(false);
      MountedWeaponEmpty.SetActive(true);  
    }
    if(consumName != null && consumName != string.Empty) {
      MountedConsumable.SetActive(true);
      MountedConsumableEmpty.SetActive(false);  
      MountedConsumable.GetComponent<UISprite>().spriteName = consumName;
    } else {
      MountedConsumable.SetActive(false);
      MountedConsumableEmpty.SetActive(true);  
    }
    if(ultName != null && ultName != string.Empty) {
      MountedUltUp.SetActive(true);
      MountedUltUpEmpty.SetActive(false);  
      MountedUltUp.GetComponent<UISprite>().spriteName = ultName;
    } else {
      MountedUltUp.SetActive(false);
      MountedUltUpEmpty.SetActive(true);  
    }
    // All three grids are rebuilt because another car changes which items count as mounted.
    Fill_WeaponsGrid();
    Fill_ConsumableGrid();
    Fill_UltUpGrid();
  }
  
  /// <summary>
  /// The lookups must come before the RefreshCar call at the end, since RefreshCar uses these
  /// fields. Transform.Find returns null for a missing path, so a renamed child makes the
  /// .gameObject or GetComponent call after it throw.
  /// </summary>
  void OnEnable() {
      // Sets which header buttons show while this window is open, with Back turned off.
      transform.parent.Find("HeaderPanel/Header/Facebook").gameObject.SetActive(true);
      transform.parent.Find("HeaderPanel/Header/Back").gameObject.SetActive(false);

    // The % in these paths is a literal child name.
    waterLabel = CarsParam.transform.Find("Params/%/Water").gameObject;
    fireLabel = CarsParam.transform.Find("Params/%/Fire").gameObject;
    earthLabel = CarsParam.transform.Find("Params/%/Stones").gameObject;
    acidLabel = CarsParam.transform.Find("Params/%/Kislota").gameObject;
    airLabel = CarsParam.transform.Find("Params/%/Air").gameObject;
    metalLabel = CarsParam.transform.Find("Params/%/Metal").gameObject;

    carHealth = CarsParam.transform.Find("Params/CharacterInfo_bg/HealthElement/Health()").gameObject;
    carArmor = CarsParam.transform.Find("Params/CharacterInfo_bg/ArmorElement/Armor()").gameObject;
    carSpeed = CarsParam.transform.Find("Params/CharacterInfo_bg/SpeedElement/Speed()").gameObject;
    carTitle = CarsParam.transform.Find("CarName").gameObject.GetComponent<UILocalize>();
    carImage = CarsParam.transform.Find("CarImage").gameObject;

    HealthSnap = CarsParam.transform.Find("Params/CharacterInfo_bg/HealthElement/Blocks").gameObject;
    ArmorSnap = CarsParam.transform.Find("Params/CharacterInfo_bg/ArmorElement/Blocks").gameObject;
    SpeedSnap = CarsParam.transform.Find("Params/CharacterInfo_bg/SpeedElement/Blocks").gameObject;
    
    MountedWeapon = CarsParam.transform.Find("PowerUps/MountWeapon/MountedImage").gameObject;
    MountedConsumable = CarsParam.transform.Find("PowerUps/MountConsumable/MountedImage").gameObject; 
    MountedUltUp = CarsParam.transform.Find("PowerUps/MountUltUp/MountedImage").gameObject;
    MountedWeaponEmpty = CarsParam.transform.Find("PowerUps/MountWeapon/MountedImageEmpty").gameObject;
    MountedConsumableEmpty = CarsParam.transform.Find("PowerUps/MountConsumable/MountedImageEmpty").gameObject;
    MountedUltUpEmpty = CarsParam.transform.Find("PowerUps/MountUltUp/MountedImageEmpty").gameObject;
    // Found from the scene root rather than under CarsParam; its two localized labels are taken
    // from it below.
    stihiya = transform.root.transform.Find("Message/STIHIYAinfo").gameObject;
    ultimateTitle = CarsParam.transform.Find("Params/UltDescription").gameObject.GetComponent<UILocalize>();
    stihiyaName = stihiya.transform.Find("InfoLabel").gameObject.GetComponent<UILocalize>();
    stihiyaInfo = stihiya.transform.Find("info").gameObject.GetComponent<UILocalize>();
    
    audio = transform.Find("Cars").GetComponent<AudioSource>();
    
    // Subscribing and then calling once fills the panel now and again on every later car change.
    CsGlobals.myCurrentCar.onChange += RefreshCar;
    RefreshCar();
  }
  
  /// <summary>
  /// Removes the same three handlers; mySelectedCar has been set by the RefreshCar call in
  /// OnEnable.
  /// </summary>
  void OnDisable() {
    CsGlobals.myCurrentCar.onChange -= RefreshCar;
    CsGlobals.mySelectedCar.onChangeWeapon -= RefreshWeapon;
    CsGlobals.mySelectedCar.onChangeConsumable -= RefreshConsumable;
  }
  
  /// <summary>
  /// Picks text and colours by sign: -15 gives "-15%" in red, 0 gives "+0%" in grey and 20 gives
  /// "+20%" in green. A NaN value matches no branch and keeps the old text and colours, though the
  /// gradient is still switched on.
  /// </summary>
  void UpdateResistElement(UILabel labelElement, float resistElement) {
    if(resistElement < 0f) {
        labelElement.text = resistElement.ToString() + "%";
        labelElement.gradientTop = new Color(1f, 0.29019f, 0.29019f);
        labelElement.gradientBottom = new Color(0.62745f, 0f, 0f);
      } else if (resistElement == 0f) {
        labelElement.text = "+" + resistElement.ToString() + "%";
        labelElement.gradientTop = new Color(0.9294f, 0.9294f, 0.9294f);
        labelElement.gradientBottom = new Color(0.5882f, 0.5882f, 0.5882f);
      } else if(resistElement > 0f) {
        labelElement.text = "+" + resistElement.ToString() + "%";
        labelElement.gradientTop = new Color(0.29019f, 1f, 0.29019f);
        labelElement.gradientBottom = new Color(0f, 0.62745f, 0f);
      };
      labelElement.applyGradient = true;
  }

  /// <summary>
  /// Destroys the old items and adds one for each weapon in weaponList that the player owns at
  /// least once. Each item is named after its weapon, which MountDropdownItems reads back to know
  /// what to mount. The mounted check uses myCurrentCar, not mySelectedCar.
  /// </summary>
  void Fill_WeaponsGrid() {
    foreach (Transform element in WeaponsGrid.transform) {
      Destroy(element.gameObject);
    }
    GameObject item;
    int i = 0;
    foreach(CsGlobals.Weapon weapon in CsGlobals.weaponList) {
      if(SM.SocialData[SM.UserId].Items.ContainsKey(weapon.name) && SM.SocialData[SM.UserId].Items[weapon.name] >= 1) {
        item = Instantiate(DropdownItemPrefab) as GameObject;
        item.transform.parent = WeaponsGrid.transform;
        // Items start stacked 170 units apart by index; UIGrid.Reposition at the end sets the
        // final layout.
        item.transform.localPosition = new Vector3(0, 170*i, 0);
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        item.name = weapon.name;
        string str = weapon.name     + "_icon";
        item.transform.Find("PodlogkaItem/Item").GetComponent<UISprite>().spriteName = str;
        // For the mounted weapon the Mounted button, its label and NameMounted are shown,
        // otherwise the NotMounted set; only the visible button gets its MountDropdownItems type
        // set to WEAPON.
        if(CsGlobals.myCurrentCar.MountedWeaponName == weapon.name) {
          item.transform.Find("Button/Mounted").gameObject.SetActive(true);
          item.transform.Find("Button/NotMounted").gameObject.SetActive(false);
          item.transform.Find("Button/Label").GetComponent<UILabel>().text = Localization.Get("Mounted");
          item.transform.Find("NameMounted").GetComponent<UILabel>().text = weapon.title;
          item.transform.Find("NameMounted").gameObject.SetActive(true);
          item.transform.Find("Button/Mounted").GetComponent<MountDropdownItems>().type = MountedType.WEAPON;
          item.transform.Find("NameNotMounted").gameObject.SetActive(false);
        } else {
          item.transform.Find("Button/Mounted").gameObject.SetActive(false);
          item.transform.Find("Button/NotMounted").gameObject.SetActive(true);
          item.transform.Find("Button/Label").GetComponent<UILabel>().text = Localization.Get("Mount");
          item.transform.Find("NameNotMounted").GetComponent<UILabel>().text = weapon.title;
          item.transform.Find("NameMounted").gameObject.SetActive(false);
          item.transform.Find("NameNotMounted").gameObject.SetActive(true);
          item.transform.Find("Button/NotMounted").GetComponent<MountDropdownItems>().type = MountedType.WEAPON;
        }
        i++;  
      }    
    }
    WeaponsGrid.GetComponent<UIGrid>().repositionNow = true;
    WeaponsGrid.GetComponent<UIGrid>().Reposition();
  }
  
  /// <summary>
  /// Builds the list like Fill_WeaponsGrid for items in the Consumable group, but also writes each
  /// one's owned count into quantity and lists only copies not yet mounted.
  /// </summary>
  void Fill_ConsumableGrid() {
    foreach (Transform element in ConsumableGrid.transform) {
      Destroy(element.gameObject);
    }
    GameObject item;
    int i = 0;
    foreach(CsGlobals.Consumable consumable in CsGlobals.consumableList) {
      if(consumable.group == GroupConsumable.Consumable) {
        // An item missing from Items counts as none owned.
        consumable.quantity = SM.SocialData[SM.UserId].Items.ContainsKey(consumable.name) ? SM.SocialData[SM.UserId].Items[consumable.name] : 0;
        if(SM.SocialData[SM.UserId].Items.ContainsKey(consumable.name) && SM.SocialData[SM.UserId].Items[consumable.name] >= 1) {
          // Counts the player's cars that have this consumable mounted, the current car included.
          int count = 0;
          foreach(CsGlobals.MyCar car in CsGlobals.myCarList) {
            if(car.mountedConsumableName == consumable.name) count++;
          }
          // An item is listed only while owned copies exceed mounted ones: owning 3 with 2 mounted
          // leaves 1 and shows the item, while owning 2 with 2 mounted hides it, even if one sits
          // on the current car.
          if(SM.SocialData[SM.UserId].Items[consumable.name] - count > 0) {
            item = Instantiate(DropdownItemConsumablePrefab) as GameObject;
            item.transform.parent = ConsumableGrid.transform;
            item.transform.localPosition = new Vector3(0, 170*i, 0);
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.name = consumable.name;
            item.transform.Find("PodlogkaItem/Item").GetComponent<UISprite>().spriteName = consumable.name;
            if(CsGlobals.myCurrentCar.MountedConsumableName == consumable.name) {
              item.transform.Find("Button/Mounted").gameObject.SetActive(true);
              item.transform.Find("Button/NotMounted").gameObject.SetActive(false);
              // The button labels here are fixed strings rather than Localization.Get as in the
              // weapon grid.
              item.transform.Find("Button/Label").GetComponent<UILabel>().text = "Установлено";
              item.transform.Find("NameMounted").GetComponent<UILabel>().text = consumable.title;
              item.transform.Find("NameMounted").gameObject.SetActive(true);
              item.transform.Find("Button/Mounted").GetComponent<MountDropdownItems>().type = MountedType.CONSUMABLE;
              item.transform.Find("NameNotMounted").gameObject.SetActive(false);
            } else {
              item.transform.Find("Button/Mounted").gameObject.SetActive(false);
              item.transform.Find("Button/NotMounted").gameObject.SetActive(true);
              item.transform.Find("Button/Label").GetComponent<UILabel>().text = "Установить";
              item.transform.Find("NameNotMounted").GetComponent<UILabel>().text = consumable.title;
              item.transform.Find("NameMounted").gameObject.SetActive(false);
              item.transform.Find("NameNotMounted").gameObject.SetActive(true);
              item.transform.Find("Button/NotMounted").GetComponent<MountDropdownItems>().type = MountedType.CONSUMABLE;
            }
            i++;
          }
        }    
      }
    }
    ConsumableGrid.GetComponent<UIGrid>().repositionNow = true;
    ConsumableGrid.GetComponent<UIGrid>().Reposition();
  }

  /// <summary>
  /// Mirrors Fill_ConsumableGrid for the UltUp group: copies are counted against mountedUltUpName,
  /// the mounted check uses MountedUltUpName and the buttons get type ULTUP.
  /// </summary>
  void Fill_UltUpGrid() {
    foreach (Transform element in UltUpGrid.transform) {
      Destroy(element.gameObject);
    }
    GameObject item;
    int i = 0;
    foreach(CsGlobals.Consumable consumable in CsGlobals.consumableList) {
      if(consumable.group == GroupConsumable.UltUp) {
        consumable.quantity = SM.SocialData[SM.UserId].Items.ContainsKey(consumable.name) ? SM.SocialData[SM.UserId].Items[consumable.name] : 0;
        if(SM.SocialData[SM.UserId].Items.ContainsKey(consumable.name) && SM.SocialData[SM.UserId].Items[consumable.name] >= 1) {
          int count = 0;
          foreach(CsGlobals.MyCar car in CsGlobals.myCarList) {
            if(car.mountedUltUpName == consumable.name) count++;
          }
          // Follows the same rule as for consumables: 1 owned and mounted on one car leaves 0
          // free, so it is not listed.
          if(SM.SocialData[SM.UserId].Items[consumable.name] - count > 0) {
            item = Instantiate(DropdownItemConsumablePrefab) as GameObject;
            item.transform.parent = UltUpGrid.transform;
            item.transform.localPosition = new Vector3(0, 170*i, 0);
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.name = consumable.name;
            item.transform.Find("PodlogkaItem/Item").GetComponent<UISprite>().spriteName = consumable.name;
            if(CsGlobals.myCurrentCar.MountedUltUpName == consumable.name) {
              item.transform.Find("Button/Mounted").gameObject.SetActive(true);
              item.transform.Find("Button/NotMounted").gameObject.SetActive(false);
              item.transform.Find("Button/Label").GetComponent<UILabel>().text = "Установлено";
              item.transform.Find("NameMounted").GetComponent<UILabel>().text = consumable.title;
              item.transform.Find("NameMounted").gameObject.SetActive(true);
              item.transform.Find("Button/Mounted").GetComponent<MountDropdownItems>().type = MountedType.ULTUP;
              item.transform.Find("NameNotMounted").gameObject.SetActive(false);
            } else {
              item.transform.Find("Button/Mounted").gameObject.SetActive(false);
              item.transform.Find("Button/NotMounted").gameObject.SetActive(true);
              item.transform.Find("Button/Label").GetComponent<UILabel>().text = "Установить";
              item.transform.Find("NameNotMounted").GetComponent<UILabel>().text = consumable.title;
              item.transform.Find("NameMounted").gameObject.SetActive(false);
              item.transform.Find("NameNotMounted").gameObject.SetActive(true);
              item.transform.Find("Button/NotMounted").GetComponent<MountDropdownItems>().type = MountedType.ULTUP;
            }
            i++;
          }
        }
      }
    }
    UltUpGrid.GetComponent<UIGrid>().repositionNow = true;
    UltUpGrid.GetComponent<UIGrid>().Reposition();
  }

}
