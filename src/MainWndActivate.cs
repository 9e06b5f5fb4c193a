/*
 * Shows the selected car in the main window: element resistances, stat bars and percentages,
 * ultimate name, title and three equipment slots. OnEnable caches UI references under ParamsPanel,
 * makes sure CsGlobals.myCurrentCar exists (default Snake), subscribes RefreshCar to its onChange
 * and draws once. OnDisable unsubscribes. HeaderActivate also calls RefreshCar after it clears
 * items the player no longer owns.
 */
using UnityEngine;

public class MainWndActivate : MonoBehaviour
{
    public GameObject ParamsPanel;
    public GameObject PlatformPrefab;
    public GameObject Root3D;
    public GameObject WikiButton;

    public Texture2D[] backgrounds;
    private GameObject background;
    private ChangeBackground changeBackground;

    private GameObject shop3D;
    private GameObject platform;
    private GameObject car;

    private GameObject etherLabel, airLabel, waterLabel, fireLabel, acidLabel, metalLabel, earthLabel;

    private UILabel damagePercent;
    private UILabel healthPercent;
    private UILabel speedPercent;
    private UILabel armorPercent;
    private UILocalize ultimateTitle;

    private GameObject DamageSnap;
    private GameObject HealthSnap;
    private GameObject SpeedSnap;
    private GameObject ArmorSnap;

    private GameObject CarTitle;

    private Transform[] CarWeapons;

    /// <summary>
    /// Passed to Utils.RefreshCarParams together with the four snap objects for the stat bars.
    /// </summary>
    const int ProgressItemCount = 10;

    public void RefreshCar()
    {
        if (car != null)
        {
            CsGlobals.carCurrentRotation = car.transform.localRotation;

            Destroy(car);
        }

        // Read again on every call, so a redraw started by onChange shows the newly selected car.
        CsGlobals.Car curCar = CsGlobals.myCurrentCar.CurrentCar;

        Utils.RefreshCar2(curCar);

        transform.root.Find("HeaderPanel/AvatarAccount").GetComponent<UISprite>().spriteName = curCar.name + "_icon";

        // The background follows the car's element.
        changeBackground.UpdateBG(curCar.carElement);

        UpdateResistElement(waterLabel.GetComponent<UILabel>(), curCar.resistWater);
        UpdateResistElement(fireLabel.GetComponent<UILabel>(), curCar.resistFire);
        UpdateResistElement(earthLabel.GetComponent<UILabel>(), curCar.resistEarth);
        UpdateResistElement(acidLabel.GetComponent<UILabel>(), curCar.resistAcid);
        UpdateResistElement(airLabel.GetComponent<UILabel>(), curCar.resistAir);
        UpdateResistElement(etherLabel.GetComponent<UILabel>(), curCar.resistEther);
        UpdateResistElement(metalLabel.GetComponent<UILabel>(), curCar.resistMetal);

        // Start empty and are filled by reference in Utils.RefreshCarParams.
        string damagePercentString = string.Empty, healthPercentString = string.Empty, speedPercentString = string.Empty, armorPercentString = string.Empty;

        Utils.RefreshCarParams(curCar.damage,
                               curCar.hp,
                               curCar.speed,
                               curCar.armor,
                               DamageSnap,
                               HealthSnap,
                               SpeedSnap,
                               ArmorSnap,
                               ProgressItemCount,
                               ref damagePercentString,
                               ref healthPercentString,
                               ref speedPercentString,
                               ref armorPercentString);

        damagePercent.text = damagePercentString;
        healthPercent.text = healthPercentString;
        speedPercent.text = speedPercentString;
        armorPercent.text = armorPercentString;
 
        // The localization key is the car name plus _ult_name, e.g. Snake_ult_name; OnLocalize
        // applies it at once.
        ultimateTitle.key = curCar.name + "_ult_name";
        ultimateTitle.OnLocalize();

        CarTitle.transform.GetComponent<UILabel>().text = curCar.title;

        // Mounted names come from the current car's entry in myCarList, found by matching nameCar.
        string mountedWeaponName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedWeaponName;
        string mountedRamName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedRamName;
        string mountedConsumableName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedConsumableName;
        string mountedUltUpName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedUltUpName;

        // Slot 1 holds the weapon, slot 2 the consumable and slot 3 the ult-up. A null or empty
        // name shows None with the store button visible; otherwise the item shows and the button
        // is hidden. Example: a consumable HeaderActivate cleared leaves slot 2 showing None with
        // its store button.
        if (mountedWeaponName != null && mountedWeaponName != string.Empty)
        {      
            Utils.ShowWeapon2(transform, mountedWeaponName, 1);
            transform.Find("Equipment/Slot1/Sprite/StoreBtn").gameObject.SetActive(false);
        } else
        {
            Utils.ShowWeapon2(transform, "None", 1);
            transform.Find("Equipment/Slot1/Sprite/StoreBtn").gameObject.SetActive(true);
        }

        if (mountedConsumableName != null && mountedConsumableName != string.Empty)
        {      
            Utils.ShowWeapon2(transform, mountedConsumableName, 2);
            transform.Find("Equipment/Slot2/Sprite/StoreBtn").gameObject.SetActive(false);
        }
        else
        {
            Utils.ShowWeapon2(transform, "None", 2);
            transform.Find("Equipment/Slot2/Sprite/StoreBtn").gameObject.SetActive(true);
        }

        if (mountedUltUpName != null && mountedUltUpName != string.Empty)
        {     
            Utils.ShowWeapon2(transform, mountedUltUpName, 3);
            transform.Find("Equipment/Slot3/Sprite/StoreBtn").gameObject.SetActive(false);
        }
        else
        {
            Utils.ShowWeapon2(transform, "None", 3);
            transform.Find("Equipment/Slot3/Sprite/StoreBtn").gameObject.SetActive(true);
        }
    }

    void Awake()
    {
        
    }

    void OnEnable()
    {
        // The wiki button is shown only while this window is enabled.
        WikiButton.SetActive(true);

        background = GameObject.Find("MainWnd3D(Clone)/Background");
        changeBackground = transform.root.GetComponent<ChangeBackground>();

        waterLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Water/Label").gameObject;
        fireLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Fire/Label").gameObject;
        earthLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Earth/Label").gameObject;
        acidLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Acid/Label").gameObject;
        airLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Air/Label").gameObject;
        etherLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Ether/Label").gameObject;
        metalLabel = ParamsPanel.transform.Find("ParamMask/ParamsContainer/Metal/Label").gameObject;

        damagePercent = ParamsPanel.transform.Find("ParamMask/ParamsContainer/DamagePercent").gameObject.GetComponent<UILabel>();
        healthPercent = ParamsPanel.transform.Find("ParamMask/ParamsContainer/HealthPercent").gameObject.GetComponent<UILabel>();
        speedPercent = ParamsPanel.transform.Find("ParamMask/ParamsContainer/SpeedPercent").gameObject.GetComponent<UILabel>();
        armorPercent = ParamsPanel.transform.Find("ParamMask/ParamsContainer/ArmorPercent").gameObject.GetComponent<UILabel>();
        ultimateTitle = ParamsPanel.transform.Find("ParamMask/ParamsContainer/UltimateDescription").gameObject.GetComponent<UILocalize>();

        DamageSnap = ParamsPanel.transform.Find("ParamMask/ParamsContainer/DamageSnap").gameObject;
        HealthSnap = ParamsPanel.transform.Find("ParamMask/ParamsContainer/HealthSnap").gameObject;
        SpeedSnap = ParamsPanel.transform.Find("ParamMask/ParamsContainer/SpeedSnap").gameObject;
        ArmorSnap = ParamsPanel.transform.Find("ParamMask/ParamsContainer/ArmorSnap").gameObject;

        CarTitle = ParamsPanel.transform.Find("CarTitle").gameObject;

        shop3D = GameObject.Find("CarSprite");

        // Falls back to Snake when no car has been chosen, so RefreshCar has a car to draw.
        if (CsGlobals.myCurrentCar == null)
        {
            CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar("Snake");
        }
        // Paired with the unsubscribe in OnDisable, so each enable adds exactly one handler and
        // repeated enables do not pile up handlers.
        CsGlobals.myCurrentCar.onChange += RefreshCar;

        RefreshCar();

    }

    void OnDisable()
    {
        WikiButton.SetActive(false);

        CsGlobals.myCurrentCar.onChange -= RefreshCar;

        if (car != null)
        {
            CsGlobals.carCurrentRotation = car.transform.localRotation;

            Destroy(car);
        }
    }

    /// <summary>
    /// Negative values turn red and keep their minus sign, zero turns grey as +0%, and positive
    /// values turn green with a plus sign. Example: -15 gives -15% in red, and 20 gives +20% in
    /// green.
    /// </summary>
    void UpdateResistElement(UILabel labelElement, float resistElement)
    {
        if (resistElement < 0)
        {
            labelElement.text = resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(1f, 0.29019f, 0.29019f);
            labelElement.gradientBottom = new Color(0.62745f, 0f, 0f);
        }
        else if (resistElement == 0)
        {
            labelElement.text = "+" + resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(0.9294f, 0.9294f, 0.9294f);
            labelElement.gradientBottom = new Color(0.5882f, 0.5882f, 0.5882f);
        }
        else if (resistElement > 0)
        {
            labelElement.text = "+" + resistElement.ToString() + "%";
            labelElement.gradientTop = new Color(0.29019f, 1f, 0.29019f);
            labelElement.gradientBottom = new Color(0f, 0.62745f, 0f);
        }

        // Turned on after the colours are set, in every case.
        labelElement.applyGradient = true;
    }
}
