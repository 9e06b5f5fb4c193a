/*
 * Shows the store's detail panel for one weapon: its name, damage, recharge, element icon and
 * large image. It also fills the shared element popup's text and picks the buy, mount, mounted or
 * lock state from the player's owned count. OnEnable caches the widgets and picks the weapon: the
 * store's prevWeaponName, else the current car's mounted weapon, else the grid's first child. It
 * then subscribes to onChangeWeapon on a freshly created mySelectedCar. Update redraws on the
 * frame gold changes from -1 to another value. The choice is stored on StoreWnd, so it is kept
 * across re-enables.
 */
using UnityEngine;

public class StoreWeaponWiki : MonoBehaviour {
	GameObject weaponTitle;
	GameObject price;
    GameObject buy;
    GameObject mount;
	GameObject mountedLabel;
    GameObject checkmark;
	GameObject damage;
	GameObject speed;
	GameObject recharge;
	GameObject bullets;
	GameObject element;
    GameObject locked;
	GameObject stihiya;
	
	UILocalize stihiyaInfo;
	UILocalize stihiyaName;
	
	public StoreWnd Store;
	public GameObject WeaponGrid;
	public GameObject scroll;


	private SocialManager SM { get { return SocialManager.Instance; } }
	
    /// <summary>
    /// Only redraws the panel; unlike the ult-up panel, the weapon grid is not rebuilt, since its
    /// items carry no quantity labels.
    /// </summary>
    public void SelectWeaponHandler(string weaponName)
    {
		RefreshPanel(weaponName);
    }

    void OnEnable()
    {
		weaponTitle = transform.Find("WeaponName").gameObject;
		price = transform.Find("Price").gameObject;
		buy = transform.Find("BUYButton").gameObject;
		mount = transform.Find("MountButton").gameObject;
		mountedLabel = transform.Find("MountedLabel").gameObject;
		damage = transform.Find("Params/Damage/Value").gameObject;
		speed = transform.Find("Params/Speed/Value").gameObject;
		element = transform.Find("ElementIcon").gameObject;
        locked = transform.Find("Lock").gameObject;
		
		// The element popup sits under the root's Message object, outside this panel; WikiCar
		// fills the same popup.
		stihiya = transform.root.transform.Find("Message/STIHIYAinfo").gameObject;
		stihiyaName = stihiya.transform.Find("InfoLabel").gameObject.GetComponent<UILocalize>();
		stihiyaInfo = stihiya.transform.Find("info").gameObject.GetComponent<UILocalize>();
		CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.myCurrentCar.CurrentCar.name);
		
		if(Store.prevWeaponName != string.Empty) {
			RefreshPanel(Store.prevWeaponName);
		}
		else {
			if(CsGlobals.myCurrentCar.MountedWeaponName == null || CsGlobals.myCurrentCar.MountedWeaponName == string.Empty) {
				RefreshPanel(WeaponGrid.transform.GetChild(0).gameObject.name);
			}
			else {
				RefreshPanel(CsGlobals.myCurrentCar.MountedWeaponName);
			}
		}
		
		CsGlobals.mySelectedCar.onChangeWeapon += SelectWeaponHandler;
	}
	
	void OnDisable()
	{
		CsGlobals.mySelectedCar.onChangeWeapon -= SelectWeaponHandler;
	}
	
	/// <summary>
	/// Previous frame's SM.gold, used to detect the change from -1 in Update.
	/// </summary>
	int gold_sav;

    void Update()
    {
		if(gold_sav == -1 && SM.gold != -1) {
			RefreshPanel(Store.prevWeaponName);
		}
		gold_sav = SM.gold;
	}
	
	
	
    /// <summary>
    /// Moves the grid checkmark from the previous weapon to this one and saves the name in
    /// Store.prevWeaponName. It fills the stats and element texts, then sets the buttons from
    /// Items. The name must be both a weaponList entry and a WeaponGrid child.
    /// </summary>
    public void RefreshPanel(string name)
    {
		if(Store.prevWeaponName != name && Store.prevWeaponName != string.Empty) {
			string checkMark = Store.prevWeaponName + "/Checkmark";
			WeaponGrid.transform.Find(checkMark).gameObject.SetActive(false);
		}
		
		Store.prevWeaponName = name;
		
		CsGlobals.Weapon item = CsGlobals.weaponList.Find(p => p.name == name);
		
		string checkMarkCurr = name + "/Checkmark";
		WeaponGrid.transform.Find(checkMarkCurr).gameObject.SetActive(true);
		
		// Damage shown is dps times rechange: dps 20 with rechange 1.5 shows 30. The speed label
		// shows rechange itself.
		float damageValue = item.dps * item.rechange;
		
		weaponTitle.GetComponent<UILabel>().text = item.name;
		damage.GetComponent<UILabel>().text = damageValue.ToString();
		speed.GetComponent<UILabel>().text = item.rechange.ToString();
		element.GetComponent<UISprite>().spriteName = item.element.ToString();
		// The path is built from the name, so weapon X loads
		// Textures/UI/wiki/big_icons/big_icon_X. A missing asset gives null through the as-cast,
		// which leaves the image without a texture.
		transform.Find("Image").GetComponent<UITexture>().mainTexture = Resources.Load("Textures/UI/wiki/big_icons/big_icon_" + name) as Texture;
		
		stihiyaInfo.key = item.element+"_info";
		stihiyaInfo.OnLocalize();
		
		stihiyaName.key = item.element+"_title";
		stihiyaName.OnLocalize();
		
		// Owned count 0 means unlocked but not bought, so price and buy show. A positive count
		// shows the mounted label when this is the current car's weapon, and the mount button
		// otherwise.
		if(SM.SocialData[SM.UserId].Items.ContainsKey(name) && SM.SocialData[SM.UserId].Items[name] >= 0) {
			locked.SetActive(false);
			
			if(SM.SocialData[SM.UserId].Items[name] == 0) {
				price.SetActive(true);
				price.GetComponent<UILabel>().text = string.Format("{0:# ### ### ###}",item.price) + " PELF";
				buy.SetActive(true);
				mount.SetActive(false);
				mountedLabel.SetActive(false);
			}
			else if(SM.SocialData[SM.UserId].Items[name] > 0 && name == CsGlobals.myCurrentCar.MountedWeaponName) {
				buy.SetActive(false);
				price.SetActive(false);
				mount.SetActive(false);
				mountedLabel.SetActive(true);
			}
			else if(SM.SocialData[SM.UserId].Items[name] > 0) {
				buy.SetActive(false);
				price.SetActive(false);
				mount.SetActive(true);
				mountedLabel.SetActive(false);
			}
		}
		else {
			mountedLabel.SetActive(false);
			mount.SetActive(false);
			buy.SetActive(false);
			price.SetActive(false);
			locked.SetActive(true);
			
			// Without an ItemLevels entry, the lock's level label keeps its earlier text.
			if(SM.SocialData[SM.UserId].ItemLevels.ContainsKey(name)) {
				locked.transform.Find("LvlLabel").GetComponent<UILabel>().text = SM.SocialData[SM.UserId].ItemLevels[name].ToString();
			}
		}
    }
}
