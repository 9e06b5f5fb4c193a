/*
 * Builds the menu scene from code. Small helpers do the construction: Go finds or makes each
 * object along a slash path, so repeated paths share one object, and Window, Button, Label,
 * Sprite, Loc, Grid and ScrollView each add one NGUI piece or an inactive start on top. Build
 * creates the UI under UIRoot section by section, fills the window scripts' fields with those
 * objects and registers onClick delegates, with Opens as the hide-then-show switch between
 * windows. Grid item templates come from the factory methods through Engine.BuildAsset; the
 * camera, the sounds and a few battle HUD parts are separate roots.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>The "Menu" scene: both garages (MainWnd carries MainWnd and MainWndActivate), the header, store, shop, wiki,
/// first-buy, location, mode, options, info, no-money and new-level windows, the battle button, and the bits of the
/// battle HUD that options and the first-start screen touch. Blank art; grid items are prefab assets.</summary>
public static class MenuScene
{
	/// <summary>
	/// Stat names in the order both garages use: the new one builds a percent label and a snap
	/// sprite per stat, while the old one skips Damage.
	/// </summary>
	static readonly string[] Stats = { "Damage", "Health", "Speed", "Armor" };

	/// <summary>
	/// Because Go reuses existing children, a later call on a path returns the object an earlier
	/// call made; Go(options, "Blur") gets the object Button made just before it.
	/// </summary>
	public static void Build()
	{
		var root = new GameObject("UIRoot");
		// The battle button is a direct child of UIRoot, beside the windows rather than inside the
		// garage.
		Button(root, "BattleButton").AddComponent<BattleQueue>();
		HeaderInit headerInit = root.AddComponent<HeaderInit>(); // ahead of HeaderActivate: the car list is filled before the garage redraws
		// The background texture object is made here and handed to ChangeBackground in one chain.
		root.AddComponent<ChangeBackground>().background = Go(root, "Background").AddComponent<UITexture>();
		Go(root, "CarSprite").AddComponent<UI2DSprite>();
		Go(root, "Lobby").AddComponent<EnterGame>();
		Label(root, "Lobby/NickNameLabel");
		Button(root, "LeaveQueueButton").AddComponent<LeaveQueue>();
		// Two localized labels under Message/STIHIYAinfo, both with no key.
		GameObject stihiya = Go(root, "Message/STIHIYAinfo");
		Loc(stihiya, "InfoLabel"); Loc(stihiya, "info");

		// Header: both generations
		GameObject headerPanel = Go(root, "HeaderPanel");
		// A path with a slash, such as Gold/Coins, makes the middle object too.
		Label(headerPanel, "UserTitle"); Label(headerPanel, "Gold/Coins"); Label(headerPanel, "PlayerLevel");
		Go(headerPanel, "PlayerProgress").AddComponent<UISlider>();
		Sprite(headerPanel, "AvatarAccount");
		HeaderActivate header = headerPanel.AddComponent<HeaderActivate>();
		// HeaderActivate holds the rank sprite's object, not the sprite component.
		header.RankImage = Sprite(headerPanel, "Rank").gameObject;
		header.RepairLabel = Label(headerPanel, "Prem/RepairKitPrem"); header.ExtinguisherLabel = Label(headerPanel, "Prem/ExtinguisherPrem");
		header.DeadeyeLabel = Label(headerPanel, "Prem/DeadeyePrem"); header.WeaponUpLabel = Label(headerPanel, "Prem/WeaponUpPrem");
		header.ArmorUpLabel = Label(headerPanel, "Prem/ArmorUpPrem");
		// Three labels under the doubled Header/USER/USER path.
		foreach (string l in new[] { "UserName", "Pelfs", "UserLevel" }) Label(headerPanel, "Header/USER/USER/" + l);
		headerInit.playerExp = Go(headerPanel, "Header/Exp").AddComponent<UISlider>();
		headerInit.percent = Label(headerPanel, "Header/Percent");
		Go(headerPanel, "Header/Facebook");
		Button(headerPanel, "Header/Back").AddComponent<BackButton>();

		// Garage
		GameObject main = Go(root, "MainWnd");
		MainWndActivate garage = main.AddComponent<MainWndActivate>(); // first: it picks Snake when no car is current yet
		MainWnd oldGarage = main.AddComponent<MainWnd>();
		main.AddComponent<EscapeGame>();
		Go(main, "Cars").AddComponent<AudioSource>();
		// The new garage's parameter panel is stored on MainWndActivate as it is made.
		GameObject pp = garage.ParamsPanel = Go(main, "ParamsPanel");
		Label(pp, "CarTitle");
		Loc(pp, "ParamMask/ParamsContainer/UltimateDescription");
		foreach (string e in new[] { "Water", "Fire", "Earth", "Acid", "Air", "Ether", "Metal" }) Label(pp, "ParamMask/ParamsContainer/" + e + "/Label");
		// For Damage this makes DamagePercent and DamageSnap under ParamMask/ParamsContainer.
		foreach (string s in Stats) { Label(pp, "ParamMask/ParamsContainer/" + s + "Percent"); Sprite(pp, "ParamMask/ParamsContainer/" + s + "Snap"); }
		// Three equipment slots; each sprite later gets a StoreBtn child that opens the store.
		for (int i = 1; i <= 3; i++) Sprite(main, "Equipment/Slot" + i + "/Sprite");
		// The wiki button hangs from UIRoot, not from the garage, though MainWndActivate holds it.
		garage.WikiButton = Button(root, "WikiButton");
		GameObject cp = oldGarage.CarsParam = Go(main, "CarsParam");
		// The old garage's element labels use their own name list and sit under a path segment
		// named %.
		foreach (string e in new[] { "Water", "Fire", "Stones", "Kislota", "Air", "Metal" }) Label(cp, "Params/%/" + e);
		// For Health this makes Params/CharacterInfo_bg/HealthElement/Health() with a Blocks
		// sprite beside it.
		foreach (string s in Stats.Skip(1)) { Label(cp, "Params/CharacterInfo_bg/" + s + "Element/" + s + "()"); Sprite(cp, "Params/CharacterInfo_bg/" + s + "Element/Blocks"); }
		Loc(cp, "Params/UltDescription"); Loc(cp, "CarName"); Sprite(cp, "ElementIcon");
		Go(cp, "CarImage").AddComponent<UITexture>();
		Go(cp, "ScreenCloud/MetalScreen");
		// One cloud object per Elements name, named after the member plus Cloud.
		foreach (string e in Enum.GetNames(typeof(Elements))) Go(cp, "ScreenCloud/ElementCloud/" + e + "Cloud");
		// Each window gets its own CarTextures array.
		oldGarage.carsImage = CarTextures();
		// An empty clip array, as the wiki car page also gets.
		oldGarage.Clip = new AudioClip[0];
		GameObject dropdown = oldGarage.Dropdown = Go(main, "Dropdown");
		oldGarage.WeaponsGrid = Grid(dropdown, "WeaponsGrid"); oldGarage.ConsumableGrid = Grid(dropdown, "ConsumableGrid"); oldGarage.UltUpGrid = Grid(dropdown, "UltUpGrid");
		// One dropdown item template serves both the weapon and the consumable field.
		oldGarage.DropdownItemPrefab = oldGarage.DropdownItemConsumablePrefab = Engine.BuildAsset(DropdownItem);
		// Each MountedType gets a mount slot: WEAPON maps to PowerUps/MountWeapon, CONSUMABLE to
		// PowerUps/MountConsumable, and every other member to PowerUps/MountUltUp. Each slot's
		// DropdownClick holds the dropdown and all three grids and is told its own type.
		foreach (MountedType t in Enum.GetValues(typeof(MountedType)))
		{
			string slot = "PowerUps/Mount" + (t == MountedType.WEAPON ? "Weapon" : t == MountedType.CONSUMABLE ? "Consumable" : "UltUp");
			Sprite(cp, slot + "/MountedImage"); Go(cp, slot + "/MountedImageEmpty");
			DropdownClick click = Button(cp, slot).AddComponent<DropdownClick>();
			click.type = t; click.dropDown = dropdown;
			click.weapon = oldGarage.WeaponsGrid; click.consumable = oldGarage.ConsumableGrid; click.ultUp = oldGarage.UltUpGrid;
		}

		// Store (new generation)
		GameObject store = Window(root, "Store");
		StoreWnd sw = store.AddComponent<StoreWnd>();
		store.AddComponent<EscapeGame>();
		sw.MainWnd = main;
		sw.carsImage = CarTextures();
		// The preloader gets its own UIPanel.
		sw.preloaderWindow = Go(store, "Preloader"); sw.preloaderWindow.AddComponent<UIPanel>();
		GameObject scroll = sw.ModuleScrollView = ScrollView(store);
		// The store's four grids start inactive, unlike the shop's.
		sw.CarsGrid = Grid(scroll, "CarsGrid", false); sw.WeaponsGrid = Grid(scroll, "WeaponsGrid", false);
		sw.ConsumableGrid = Grid(scroll, "ConsumableGrid", false); sw.UltUpGrid = Grid(scroll, "UltUpGrid", false);
		// Car items show a texture, the rest a sprite; weapons and consumables share one template.
		sw.ModuleCarsItemPrefab = Engine.BuildAsset(() => WikiItem(true));
		sw.ModuleWeaponItemPrefab = sw.ModuleConsumableItemPrefab = Engine.BuildAsset(() => WikiItem(false));
		// One tab button per StoreButtonType member, named Tabs/<member>, each pointing back at
		// the store window.
		foreach (StoreBtnGroup.StoreButtonType t in Enum.GetValues(typeof(StoreBtnGroup.StoreButtonType)))
		{
			StoreBtnGroup tab = Button(store, "Tabs/" + t).AddComponent<StoreBtnGroup>();
			tab.Button = t; tab.StoreWnd = store;
		}
		sw.CarsWikiPanel = Window(store, "CarsWikiPanel");
		// StorePanel adds title, price, BUY, mount, mounted label and lock under the store.
		GameObject wp = sw.WeaponWikiPanel = StorePanel(sw, "WeaponWikiPanel", "WeaponName");
		Label(wp, "Params/Damage/Value"); Label(wp, "Params/Speed/Value"); Sprite(wp, "ElementIcon"); Go(wp, "Image").AddComponent<UITexture>();
		sw.weaponWiki = wp.AddComponent<StoreWeaponWiki>();
		sw.weaponWiki.Store = sw; sw.weaponWiki.WeaponGrid = sw.WeaponsGrid;
		// The delegate reads CsGlobals.mySelectedCar and sw.prevWeaponName when clicked, not when
		// built, so it mounts whatever weapon the store last recorded.
		wp.transform.Find("MountButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(() => CsGlobals.mySelectedCar.MountWeapon(sw.prevWeaponName)));
		GameObject cwp = sw.ConsumableWikiPanel = StorePanel(sw, "ConsumableWikiPanel", "ConsumableName");
		sw.consumableWiki = cwp.AddComponent<StoreConsumableWiki>();
		sw.consumableWiki.Store = sw; sw.consumableWiki.ConsumableGrid = sw.ConsumableGrid;
		GameObject up = sw.UltUpWikiPanel = StorePanel(sw, "UltUpWikiPanel", "UltUpName");
		sw.ultUpWiki = up.AddComponent<StoreUltUpWiki>();
		sw.ultUpWiki.Store = sw; sw.ultUpWiki.UltUpGrid = sw.UltUpGrid;
		// The consumable and ult-up panels share one mount script, told apart by consumableOrUlt,
		// which is true only for the consumable panel; it goes on the MountButton that StorePanel
		// made.
		foreach (GameObject p in new[] { cwp, up })
		{
			MountConsumableNewMenu mount = p.transform.Find("MountButton").gameObject.AddComponent<MountConsumableNewMenu>();
			mount.store = sw; mount.consumableOrUlt = p == cwp;
			Loc(p, "Params/Description"); Sprite(p, "Image");
		}

		// Shop (old generation): the object named "StoreWnd" carries ShopWndActivate
		GameObject shop = Window(root, "StoreWnd");
		ShopWndActivate sa = shop.AddComponent<ShopWndActivate>();
		GameObject cc = sa.CarContainer = Go(shop, "CarContainer");
		// Five weapon stat labels under ParamsPanel/ParamMask/ParamsContainer, such as
		// Damage/DamageText.
		foreach (string p in new[] { "Damage/DamageText", "DPS/DPSText", "RechargeWeapon/RechargeWeaponText", "NumberRoundsCartridge/NumberRoundsCartridgeText", "RechargeTimeCartridge/RechargeTimeCartridgeText" })
			Label(cc, "ParamsPanel/ParamMask/ParamsContainer/" + p);
		Label(cc, "ParamsPanel/CarTitle"); Button(cc, "ParamsPanel/CharacteristicsButton");
		Button(cc, "BuyCarBtn").AddComponent<BuyButton>();
		Label(cc, "PriceContainer/CarPrice"); Button(cc, "NextBtn"); Button(cc, "PrevBtn");
		sa.ModulesContainer = Go(shop, "ModulesContainer");
		// The shop's scroll view sits in ModulesContainer, and its five grids start active.
		GameObject shopScroll = sa.ModuleScrollView = ScrollView(sa.ModulesContainer);
		sa.WeaponsGrid = Grid(shopScroll, "WeaponsGrid"); sa.ConsumableGrid = Grid(shopScroll, "ConsumableGrid");
		sa.UltUpGrid = Grid(shopScroll, "UltUpGrid"); sa.PremiumGrid = Grid(shopScroll, "PremiumGrid"); sa.RimsGrid = Grid(shopScroll, "RimsGrid");
		sa.ModuleWeaponItemPrefab = Engine.BuildAsset(ShopWeaponItem);
		sa.ModuleConsumableItemPrefab = Engine.BuildAsset(ShopConsumableItem);
		// Tabs here are toggles as well as buttons, one per ModuleButtonType member.
		foreach (ModuleGroupClick.ModuleButtonType t in Enum.GetValues(typeof(ModuleGroupClick.ModuleButtonType)))
		{
			GameObject b = Button(sa.ModulesContainer, "Tabs/" + t);
			b.AddComponent<UIToggle>();
			ModuleGroupClick tab = b.AddComponent<ModuleGroupClick>();
			tab.Button = t; tab.StoreWnd = shop;
		}
		// These Go calls fetch the tab objects the loop above made when the enum has members of
		// these names; any name it lacks becomes a fresh empty object.
		sa.WeaponsButton = Go(sa.ModulesContainer, "Tabs/Weapons"); sa.ConsumableButton = Go(sa.ModulesContainer, "Tabs/Consumable");
		sa.UltUpButton = Go(sa.ModulesContainer, "Tabs/UltUp"); sa.PremiumButton = Go(sa.ModulesContainer, "Tabs/Premium");
		GameObject info = Go(shop, "WikiInfoPanelWeapon");
		info.AddComponent<WikiInfoActivate>();
		Label(info, "Title"); Label(info, "Note");
		for (int i = 1; i <= 3; i++) Sprite(shop, "Equipment/Slot" + i + "/Sprite");
		// The back button is told that the shop is the screen it leaves.
		Button(shop, "BackBtn").AddComponent<BackButton>().ActiveScreen = shop;

		// Wiki
		GameObject wiki = Window(root, "Wiki");
		WikiWnd ww = wiki.AddComponent<WikiWnd>();
		wiki.AddComponent<EscapeGame>();
		ww.carsImage = CarTextures();
		ww.preloaderWindow = Go(wiki, "Preloader"); ww.preloaderWindow.AddComponent<UIPanel>();
		GameObject wikiScroll = ww.ModuleScrollView = ScrollView(wiki);
		ww.CarsGrid = Grid(wikiScroll, "CarsGrid", false); ww.WeaponsGrid = Grid(wikiScroll, "WeaponsGrid", false);
		ww.ConsumableGrid = Grid(wikiScroll, "ConsumableGrid", false); ww.StihiyaGrid = Grid(wikiScroll, "StihiyaGrid", false);
		// The wiki reuses the store's templates: the car one for cars, and the sprite one for
		// weapons, consumables and elements.
		ww.ModuleCarsItemPrefab = sw.ModuleCarsItemPrefab;
		ww.ModuleWeaponItemPrefab = ww.ModuleConsumableItemPrefab = ww.ModuleStihiyaItemPrefab = sw.ModuleWeaponItemPrefab;
		foreach (WikiButtonGroup.WikiButtonType t in Enum.GetValues(typeof(WikiButtonGroup.WikiButtonType)))
		{
			WikiButtonGroup tab = Button(wiki, "Tabs/" + t).AddComponent<WikiButtonGroup>();
			tab.Button = t; tab.WikiWnd = wiki;
		}
		GameObject carPage = ww.CarsWikiPanel = Window(wiki, "CarsWikiPanel");
		carPage.AddComponent<AudioSource>();
		WikiCar wikiCar = carPage.AddComponent<WikiCar>();
		// The car page gets its own textures, plus the wiki's cars grid and window.
		wikiCar.carsImage = CarTextures(); wikiCar.Clip = new AudioClip[0]; wikiCar.CarsGrid = ww.CarsGrid; wikiCar.Wiki = ww;
		GameObject weaponPage = ww.WeaponWikiPanel = Window(wiki, "WeaponWikiPanel");
		WikiWeapon wikiWeapon = weaponPage.AddComponent<WikiWeapon>();
		wikiWeapon.Wiki = ww; wikiWeapon.WeaponGrid = ww.WeaponsGrid;
		Label(weaponPage, "WeaponName");
		GameObject consumablePage = ww.ConsumableWikiPanel = Window(wiki, "ConsumableWikiPanel");
		WikiConsumable wikiConsumable = consumablePage.AddComponent<WikiConsumable>();
		wikiConsumable.Wiki = ww; wikiConsumable.ConsumableGrid = ww.ConsumableGrid;
		Label(consumablePage, "ConsumableName"); Sprite(consumablePage, "Image");
		GameObject elementPage = ww.StihiyaWikiPanel = Window(wiki, "StihiyaWikiPanel");
		WikiStihiya wikiStihiya = elementPage.AddComponent<WikiStihiya>();
		// One texture per Elements member, loaded from Textures/UI/Elements/<name> in declaration
		// order; a missing file leaves null in its place.
		wikiStihiya.Wiki = ww; wikiStihiya.stihiyaGrid = ww.StihiyaGrid; wikiStihiya.stihiyaImage = Enum.GetNames(typeof(Elements)).Select(e => Resources.Load<Texture>("Textures/UI/Elements/" + e)).ToArray();
		// The remaining page parts are shared out by list: a description on all four pages, an
		// image texture on three (the consumable page already has an Image sprite), and an element
		// icon on the car and weapon pages.
		Loc(carPage, "CarName"); Loc(elementPage, "StihiyaName");
		foreach (GameObject p in new[] { carPage, weaponPage, consumablePage, elementPage }) Loc(p, "Description");
		foreach (GameObject p in new[] { carPage, weaponPage, elementPage }) Go(p, "Image").AddComponent<UITexture>();
		foreach (GameObject p in new[] { carPage, weaponPage }) Sprite(p, "ElementIcon");
		// The swipe script knows the wiki and all four pages.
		WikiSwipe swipe = wiki.AddComponent<WikiSwipe>();
		swipe.wiki = ww;
		swipe.carWiki = carPage; swipe.weaponWiki = weaponPage; swipe.consumableWiki = consumablePage; swipe.stihiyaWiki = elementPage;

		// First-buy screen
		GameObject firstBuy = Window(root, "FirstBuy");
		// FirstBuyWnd sits on a child of the FirstBuy window, so Back hides the parent window, not
		// the script's own object.
		FirstBuyWnd fb = Go(firstBuy, "FirstBuyWnd").AddComponent<FirstBuyWnd>();
		fb.info = Go(fb.gameObject, "Info");
		// The info labels include the literal names Health(), Armor() and Speed().
		foreach (string l in new[] { "Health()", "Armor()", "Speed()", "CarName", "Price" }) Label(fb.info, l);
		fb.bg = Go(fb.gameObject, "Bg"); fb.bg.AddComponent<UITexture>();
		fb.carsImage = CarTextures(); fb.mainWnd = main;
		Button(fb.gameObject, "BuyBtn").AddComponent<BuyButton>();
		Opens(Button(fb.gameObject, "Back"), main, firstBuy);

		// Location and mode windows
		GameObject locWnd = Window(root, "LocWnd");
		LocWndActivate loc = locWnd.AddComponent<LocWndActivate>();
		loc.LocScrollView = ScrollView(locWnd);
		loc.LocGrid = Grid(loc.LocScrollView, "LocGrid");
		loc.LocItemPrefab = Engine.BuildAsset(LocItem);
		loc.LocInfoPanel = Go(locWnd, "LocInfoPanel");
		// The info panel's script points at its own object.
		loc.LocInfoPanel.AddComponent<LocInfoActivate>().LocInfoPanel = loc.LocInfoPanel;
		Go(loc.LocInfoPanel, "MaskImage/LocImage").AddComponent<UI2DSprite>();
		Loc(loc.LocInfoPanel, "LocTitle"); Label(loc.LocInfoPanel, "LocInfo");
		GameObject modeWnd = Window(root, "ModeWnd");
		ModeWndActivate mode = modeWnd.AddComponent<ModeWndActivate>();
		// Button names come from the mode: DeathmatchBtn, TDMBtn and TrainingBtn.
		mode.DeathMatchBtn = ModeButton(modeWnd, "Deathmatch"); mode.CommandBtn = ModeButton(modeWnd, "TDM"); mode.TrainingBtn = ModeButton(modeWnd, "Training");

		// Options
		GameObject options = Window(root, "Options");
		// The title's key is set after Loc made it with none.
		Loc(options, "Title").key = "Options";
		// Two language buttons, Language0 and Language1, share toggle group 1 and carry language
		// index 0 and 1.
		for (int i = 0; i < 2; i++)
		{
			GameObject b = Button(options, "Language" + i);
			b.AddComponent<UIToggle>().group = 1;
			b.AddComponent<Language>().language = i;
		}
		// Blur gets a button and a toggle here, and the next line adds BlurOnOff to that same
		// object.
		Button(options, "Blur").AddComponent<UIToggle>();
		Go(options, "Blur").AddComponent<BlurOnOff>();
		Button(options, "HideInterface").AddComponent<HideInterface>();
		// The import button lives in DevPanel, which VisInDevMode governs.
		Button(options, "DevPanel/ImportSheets").AddComponent<ImportGoogleSheetsClick>();
		Go(options, "DevPanel").AddComponent<VisInDevMode>();

		// Messages: info (a prefab: the Info button shows a fresh copy each time, as OK destroys it), no money, new level
		GameObject infoWnd = Engine.BuildAsset(() => new GameObject("InfoWnd"));
		InfoWndActivate iw = infoWnd.AddComponent<InfoWndActivate>();
		iw.InfoWnd = infoWnd; iw.Caption = Loc(infoWnd, "Caption", "Info_Caption").gameObject; iw.Text = Loc(infoWnd, "Text", "Info_Text").gameObject;
		iw.OkButton = Button(infoWnd, "OkButton");
		iw.OkButton.AddComponent<InfoWndOkClick>().Wnd = infoWnd;
		// The handler looks for a direct child of UIRoot with the template's name. A copy hidden
		// by Escape is shown again; otherwise a new copy is made under UIRoot and renamed to the
		// template's name, so the next click's lookup matches it.
		Button(main, "InfoWndButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
		{
			Transform kept = root.transform.Find(infoWnd.name); // hidden by Escape; OK destroys it
			if (kept) kept.gameObject.SetActive(true);
			else UnityEngine.Object.Instantiate(infoWnd, root.transform).name = infoWnd.name;
		}));
		GameObject noMoney = Window(root, "NoMoneyWnd");
		NoMoneyWndActivate nm = noMoney.AddComponent<NoMoneyWndActivate>();
		nm.Text = Loc(noMoney, "Text", "No_Money").gameObject; nm.AddFundsBtn = Button(noMoney, "AddFundsBtn"); nm.OkBtn = Button(noMoney, "OkBtn");
		// OK only hides the window; nothing is shown in its place.
		Opens(nm.OkBtn, null, noMoney);
		// Both message windows get MessageEscActivate with the garage, store and wiki; on the info
		// template it comes along in every copy.
		foreach (GameObject m in new[] { infoWnd, noMoney })
		{
			MessageEscActivate esc = m.AddComponent<MessageEscActivate>();
			esc.mainWnd = main; esc.storeWnd = store; esc.wikiWnd = wiki;
		}
		// The new-level window is also handed to HeaderInit.
		GameObject newLevel = headerInit.newLevelScene = Window(root, "NewLevel");
		newLevel.AddComponent<NewLevelMessage>().carsImage = CarTextures();
		Label(newLevel, "GoldCount"); Label(newLevel, "LvlCount"); Go(newLevel, "CarImage").AddComponent<UITexture>();
		Sprite(newLevel, "WeaponImage"); Sprite(newLevel, "ConsumableImage");
		Opens(Button(newLevel, "OkBtn"), null, newLevel);

		// The garage's buttons to the other windows
		for (int i = 1; i <= 3; i++) Opens(Button(main, "Equipment/Slot" + i + "/Sprite/StoreBtn"), store, main);
		Opens(garage.WikiButton, wiki, main);
		// Each of these windows gets a garage button named after it plus Button, such as
		// StoreWndButton or LocWndButton. Only the shop replaces the garage; the other three open
		// over it and have a Close button that hides only themselves.
		foreach (GameObject w in new[] { shop, locWnd, modeWnd, options })
		{
			Opens(Button(main, w.name + "Button"), w, w == shop ? main : null);
			if (w != shop) Opens(Button(w, "Close"), null, w);
		}

		// Outside the UI root: camera, sound, table reload, the battle HUD parts options and the first-start screen use
		var camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>(); camera.AddComponent<CameraMotionBlur>();
		var sounds = new GameObject("Sounds");
		sounds.AddComponent<AudioSource>();
		// The menu clip is the sound manager's first entry.
		sounds.AddComponent<GameSoundsManager>().listReproducedSounds.Add(Resources.Load<AudioClip>("Sounds/Menu"));
		new GameObject("Car3D").AddComponent<LookAtTouch>();
		new GameObject("GoogleSheetImportManager").AddComponent<GoogleSheetImportManager>();
		new GameObject("Canvas");
		// Only the HUD pieces that options and the first-start screen touch: a panel with Radar,
		// both turn buttons' Animators, and the first-start screen, whose background sprite starts
		// disabled.
		var hud = new GameObject("UIRootArea");
		hud.AddComponent<UIPanel>(); hud.AddComponent<Radar>();
		Go(hud, "TurnButtonLeft").AddComponent<Animator>(); Go(hud, "TurnButtonRight").AddComponent<Animator>();
		Sprite(hud, "FirstStartScreen/Background").enabled = false;
		Go(hud, "FirstStartScreen").AddComponent<Tutorial>();
	}

	/// <summary>
	/// Dropdown item template: an item sprite, labels, and Mounted and NotMounted buttons, each
	/// with its own MountDropdownItems.
	/// </summary>
	static GameObject DropdownItem()
	{
		var item = new GameObject("DropdownItem");
		Sprite(item, "PodlogkaItem/Item");
		Label(item, "Button/Label"); Label(item, "NameMounted"); Label(item, "NameNotMounted");
		Button(item, "Button/Mounted").AddComponent<MountDropdownItems>();
		Button(item, "Button/NotMounted").AddComponent<MountDropdownItems>();
		return item;
	}

	/// <summary>A store or wiki grid item; cars show a texture, the rest a sprite.</summary>
	static GameObject WikiItem(bool car)
	{
		var item = new GameObject("ModuleItem");
		item.AddComponent<UIButton>();
		item.AddComponent<StoreCarItemWiki>();
		if (car) Go(item, "CarBackground").AddComponent<UITexture>();
		else { Sprite(item, "CarBackground"); Label(item, "Quantity/QuantityLabel"); }
		// The checkmark starts hidden.
		Sprite(item, "Checkmark").gameObject.SetActive(false);
		return item;
	}

	/// <summary>
	/// Weapon row template for the shop; its BUY button calls WeaponItemSel.Buy by method name.
	/// </summary>
	static GameObject ShopWeaponItem()
	{
		var item = new GameObject("WeaponItem");
		item.AddComponent<UISprite>(); item.AddComponent<UIButton>();
		WeaponItemSel sel = item.AddComponent<WeaponItemSel>();
		ShopItem(item);
		Label(item, "Title"); Label(item, "DamageVal");
		sel.StatusLabel = Label(item, "StatusLabel").gameObject;
		// The mount icon under the status label starts hidden.
		Sprite(item, "StatusLabel/MountIcon").gameObject.SetActive(false);
		sel.StatusImage = Sprite(item, "StatusImage").gameObject;
		sel.BuyBtn = Button(item, "BuyBtn");
		sel.BuyBtnLabel = Label(item, "BuyBtn/Label").gameObject;
		sel.BuyBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(sel, "Buy"));
		return item;
	}

	/// <summary>
	/// Consumable row template; the coin-plus icon calls ConsumableItemSel.Buy.
	/// </summary>
	static GameObject ShopConsumableItem()
	{
		var item = new GameObject("ConsumableItem");
		item.AddComponent<UIButton>();
		ConsumableItemSel sel = item.AddComponent<ConsumableItemSel>();
		ShopItem(item);
		Loc(item, "Title");
		sel.QuantityLabel = Label(item, "QuantityVal").gameObject;
		Label(item, "Cena");
		Button(item, "CoinPlusIcon").GetComponent<UIButton>().onClick.Add(new EventDelegate(sel, "Buy"));
		// Go reuses the hidden MountedIco sprite that ShopItem made, so the script gets that
		// object.
		sel.MountedIco = Go(item, "MountedIco");
		sel.MountBtn = Button(item, "MountBtn");
		// The mount button's script is pointed at the whole item.
		sel.MountBtn.AddComponent<MountConsumableActivate>().ConsumableItem = item;
		return item;
	}

	/// <summary>
	/// Shared by both shop templates: an image sprite, plus MountedIco and Background sprites that
	/// start hidden.
	/// </summary>
	static void ShopItem(GameObject item)
	{
		Sprite(item, "Image");
		Sprite(item, "MountedIco").gameObject.SetActive(false);
		Sprite(item, "Background").gameObject.SetActive(false);
	}

	/// <summary>
	/// Location item template: a toggle in group 2, apart from the language toggles' group 1.
	/// </summary>
	static GameObject LocItem()
	{
		var item = new GameObject("LocItem");
		item.AddComponent<UIToggle>().group = 2;
		item.AddComponent<LocItemSel>();
		Sprite(item, "LocImage"); Loc(item, "TitleImage/TitleText");
		return item;
	}

	/// <summary>A store panel with title, price, BUY, mount, mounted and lock.</summary>
	static GameObject StorePanel(StoreWnd store, string name, string title)
	{
		// Lock is hidden after its level label is made under it.
		GameObject p = Window(store.gameObject, name);
		Label(p, title); Label(p, "Price");
		Button(p, "BUYButton").AddComponent<BuyButton>().Store = store;
		// A plain button; the caller adds the mount behaviour.
		Button(p, "MountButton");
		Loc(p, "MountedLabel", "Mounted");
		Label(p, "Lock/LvlLabel");
		Go(p, "Lock").SetActive(false);
		return p;
	}

	/// <summary>
	/// Makes &lt;mode&gt;Btn with a background sprite and a label localized with the mode name as
	/// key; only Training also gets ClickCreateTrainig.
	/// </summary>
	static GameObject ModeButton(GameObject wnd, string mode)
	{
		GameObject b = Button(wnd, mode + "Btn");
		// This Enum.Parse is case-sensitive, so the mode string must match a GameMode member
		// exactly, or it throws ArgumentException.
		b.AddComponent<ModeItemSel>().Mode = (CsGlobals.GameMode)System.Enum.Parse(typeof(CsGlobals.GameMode), mode);
		if (mode == "Training") b.AddComponent<ClickCreateTrainig>();
		Sprite(b, "Background");
		Loc(b, "Background/Label", mode);
		return b;
	}

	/// <summary>
	/// One texture per car in CsGlobals.carList, in list order, from Textures/Cars/&lt;car
	/// name&gt;; a car without a texture leaves null at its index.
	/// </summary>
	static Texture[] CarTextures() { return CsGlobals.carList.Select(c => Resources.Load<Texture>("Textures/Cars/" + c.name)).ToArray(); }

	/// <summary>A button whose inspector-wired onClick shows one window and hides another.</summary>
	static void Opens(GameObject button, GameObject show, GameObject hide)
	{
		// The hide runs before the show; a null on either side skips it, so OK buttons pass null
		// to only close.
		button.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
		{
			if (hide != null) hide.SetActive(false);
			if (show != null) show.SetActive(true);
		}));
	}

	/// <summary>The object at path below parent, made (with the objects on the way) when missing.</summary>
	static GameObject Go(GameObject parent, string path)
	{
		// Walks the path one segment at a time, looking only at direct children: for "Header/Back"
		// under HeaderPanel it finds or makes Header, then Back inside it.
		Transform t = parent.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				// With false, the new object keeps its default local position, rotation and scale
				// under the parent.
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>
	/// Windows start hidden, but their children are still built.
	/// </summary>
	static GameObject Window(GameObject parent, string name) { GameObject w = Go(parent, name); w.SetActive(false); return w; }
	static GameObject Button(GameObject parent, string path) { GameObject b = Go(parent, path); b.AddComponent<UIButton>(); return b; }
	static UILabel Label(GameObject parent, string path) { return Go(parent, path).AddComponent<UILabel>(); }
	static UISprite Sprite(GameObject parent, string path) { return Go(parent, path).AddComponent<UISprite>(); }

	/// <summary>
	/// Makes a label plus UILocalize; with no key given, the key stays null until a caller sets it,
	/// as the options title does.
	/// </summary>
	static UILocalize Loc(GameObject parent, string path, string key = null)
	{
		UILocalize l = Label(parent, path).gameObject.AddComponent<UILocalize>();
		l.key = key;
		return l;
	}

	/// <summary>
	/// Grids are active unless the caller passes false, as the store and wiki do.
	/// </summary>
	static GameObject Grid(GameObject parent, string name, bool active = true)
	{
		GameObject g = Go(parent, name);
		g.AddComponent<UIGrid>();
		g.SetActive(active);
		return g;
	}

	static GameObject ScrollView(GameObject parent)
	{
		// Always named ScrollView, so each parent holds at most one.
		GameObject s = Go(parent, "ScrollView");
		s.AddComponent<UIPanel>(); s.AddComponent<UIScrollView>();
		return s;
	}
}
