/*
 * Store UI tests. Each starts a Session through Menu.Start and plays the player's part with click,
 * frames and touch commands on UIRoot paths. Results are read from labels, sprite names, shown
 * state, gold, item counts and the CsGlobals car records. Two separate windows are covered. Store
 * is the one opened from the equipment slot button. Shop (StoreWnd) is the one opened from
 * StoreWndButton, with its own tabs and buy buttons. The Wiki pages and their swipe navigation are
 * tested here as well.
 */
using Xunit;

public class StoreTests
{
	/// <summary>
	/// The paths are built by concatenation, so Grids is UIRoot/Store/ScrollView/ and ShopGrids is
	/// UIRoot/StoreWnd/ModulesContainer/ScrollView/.
	/// </summary>
	const string Store = "UIRoot/Store/", Grids = Store + "ScrollView/", Shop = "UIRoot/StoreWnd/", ShopGrids = Shop + "ModulesContainer/ScrollView/";
	/// <summary>
	/// The store is opened by the button inside the equipment panel's second slot.
	/// </summary>
	const string OpenStore = "click UIRoot/MainWnd/Equipment/Slot2/Sprite/StoreBtn";

	[Fact]
	public void TheStoreLoadsTheShopAndShowsEachTabWithAnItemsPanel()
	{
		using (Session s = Menu.Start())
		{
			// The two frames after opening give the grids time to fill before their children are
			// counted.
			s.Run(OpenStore, "frames 2");
			Assert.Equal(9, Host.Find(Grids + "CarsGrid").transform.childCount);
			s.Run("click " + Store + "Tabs/Weapons");
			Assert.Equal("GunMK1", s.Text(Store + "WeaponWikiPanel/WeaponName"));
			Assert.True(Menu.Shown(Store + "WeaponWikiPanel/MountedLabel"));
			s.Run("click " + Grids + "WeaponsGrid/GunKiller");
			// The expected text includes leading padding and a space as the thousands separator,
			// so the whole string must match exactly.
			Assert.Equal("  1 500 PELF", s.Text(Store + "WeaponWikiPanel/Price"));
			Assert.True(Menu.Shown(Grids + "WeaponsGrid/GunKiller/Checkmark"));
			s.Run("click " + Store + "Tabs/Consumable", "click " + Grids + "ConsumableGrid/DeadeyeStd");
			Assert.Equal("Deadeye", s.Text(Store + "ConsumableWikiPanel/ConsumableName"));
			Assert.Equal("Hits more often.", s.Text(Store + "ConsumableWikiPanel/Params/Description"));
			s.Run("click " + Store + "Tabs/UltUp");
			Assert.Equal("UltUpStd", s.Text(Store + "UltUpWikiPanel/UltUpName"));
			// After switching to the UltUp tab, the consumable grid must be hidden.
			Assert.False(Menu.Shown(Grids + "ConsumableGrid"));
		}
	}

	[Fact]
	public void BuyingInTheStoreChargesTheGoldAndTooLittleGoldShowsNoMoney()
	{
		using (Session s = Menu.Start())
		{
			// One Run chains opening the store, choosing the tab, buying the selected consumable,
			// and two frames for the purchase to settle.
			s.Run(OpenStore, "frames 2", "click " + Store + "Tabs/Consumable", "click " + Store + "ConsumableWikiPanel/BUYButton", "frames 2");
			Assert.Equal(900, Menu.Gold);
			Assert.Equal(1, Menu.Count("RepairKitStd"));
			Assert.Equal("1", s.Text(Grids + "ConsumableGrid/RepairKitStd/Quantity/QuantityLabel"));
			Assert.True(Menu.Shown(Store + "ConsumableWikiPanel/MountButton"));
			// The header label shows the same 900 as Menu.Gold, padded to the same width as the
			// prices.
			Assert.Equal("   900 PELF", s.Text("UIRoot/HeaderPanel/Header/USER/USER/Pelfs"));

			// GunKiller costs 1 500 (see the price asserted above). With 900 gold the buy must
			// open NoMoneyWnd and change neither the gold nor the count.
			s.Run("click " + Store + "Tabs/Weapons", "click " + Grids + "WeaponsGrid/GunKiller", "click " + Store + "WeaponWikiPanel/BUYButton", "frames 2");
			Assert.True(Menu.Shown("UIRoot/NoMoneyWnd"));
			Assert.Equal("Not enough gold", s.Text("UIRoot/NoMoneyWnd/Text"));
			Assert.Equal(900, Menu.Gold);
			Assert.Equal(0, Menu.Count("GunKiller"));
		}
	}

	[Fact]
	public void TheShopShowsTheSelectedCarWithItsTabs()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/MainWnd/StoreWndButton");
			Assert.Equal("GunMK1", s.Text(Shop + "CarContainer/ParamsPanel/CarTitle"));
			// The currently mounted gun, GunMK1, shows the mounted background sprite in the shop
			// grid.
			Assert.Equal("upgrade_item_bg_mount", s.SpriteName(ShopGrids + "WeaponsGrid/GunMK1"));
			Assert.False(Menu.Shown(Shop + "CarContainer/BuyCarBtn"));
			s.Run("click " + Shop + "ModulesContainer/Tabs/Premium", "frames 1");
			Assert.True(Menu.Shown(ShopGrids + "PremiumGrid/Premium"));
			Assert.False(Menu.Shown(ShopGrids + "WeaponsGrid"));
			Assert.Equal("Premium", s.Text(Shop + "CarContainer/ParamsPanel/CarTitle"));
			s.Run("click " + Shop + "ModulesContainer/Tabs/UltUp");
			Assert.Equal("Ult Up", s.Text(Shop + "WikiInfoPanelWeapon/Title"));
		}
	}

	[Fact]
	public void AWeaponBoughtInTheShopCanBeMounted()
	{
		using (Session s = Menu.Start())
		{
			string gun = ShopGrids + "WeaponsGrid/GunMK2/";
			s.Run("click UIRoot/MainWnd/StoreWndButton", "click " + ShopGrids + "WeaponsGrid/GunMK2", "click " + gun + "BuyBtn", "frames 2");
			// Buying GunMK2 leaves the gold at 0.
			Assert.Equal(0, Menu.Gold);
			Assert.Equal(1, Menu.Count("GunMK2"));
			Assert.True(Menu.Shown(gun + "StatusLabel/MountIcon"));
			// A second click on BuyBtn for a weapon already owned mounts it instead of buying
			// again.
			s.Run("click " + gun + "BuyBtn");
			Assert.Equal("upgrade_item_bg_mount", s.SpriteName(ShopGrids + "WeaponsGrid/GunMK2"));
			Assert.Equal("GunMK2", CsGlobals.myCurrentCar.MountedWeaponName);
		}
	}

	[Fact]
	public void AConsumableBoughtInTheShopMountsOnTheCar()
	{
		using (Session s = Menu.Start())
		{
			string kit = ShopGrids + "ConsumableGrid/RepairKitStd/";
			// CoinPlusIcon buys one kit on the Consumable tab.
			s.Run("click UIRoot/MainWnd/StoreWndButton", "click " + Shop + "ModulesContainer/Tabs/Consumable", "click " + kit + "CoinPlusIcon", "frames 2");
			Assert.Equal("1", s.Text(kit + "QuantityVal"));
			Assert.Equal(900, Menu.Gold);
			s.Run("click " + kit + "MountBtn");
			Assert.True(Menu.Shown(kit + "MountedIco"));
			Assert.Equal("RepairKitStd_icon", s.SpriteName(Shop + "Equipment/Slot2/Sprite"));
			Assert.Equal("RepairKitStd", CsGlobals.myCurrentCar.MountedConsumableName);
		}
	}

	[Fact]
	public void AnUltUpBoughtInTheStoreMountsAndTheGarageShowsIt()
	{
		using (Session s = Menu.Start())
		{
			// Buys the UltUp, then mounts it in the same run.
			s.Run(OpenStore, "frames 2", "click " + Store + "Tabs/UltUp", "click " + Store + "UltUpWikiPanel/BUYButton", "frames 2",
				"click " + Store + "UltUpWikiPanel/MountButton");
			Assert.True(Menu.Shown(Store + "UltUpWikiPanel/MountedLabel"));
			// Once mounted, the grid's quantity label reads 0.
			Assert.Equal("0", s.Text(Grids + "UltUpGrid/UltUpStd/Quantity/QuantityLabel"));
			s.Run("click UIRoot/HeaderPanel/Header/Back");
			Assert.Equal("UltUpStd_icon", s.SpriteName("UIRoot/MainWnd/Equipment/Slot3/Sprite"));
			Assert.Equal("UltUpStd", s.SpriteName("UIRoot/MainWnd/CarsParam/PowerUps/MountUltUp/MountedImage"));
		}
	}

	[Fact]
	public void AnOwnedCarPickedInTheStoreBecomesTheGaragesCar()
	{
		using (Session s = Menu.Start())
		{
			// Snake is already owned, so choosing it skips FirstBuy and returns to the garage.
			s.Run(OpenStore, "frames 2", "click " + Grids + "CarsGrid/Snake");
			Assert.False(Menu.Shown("UIRoot/FirstBuy"));
			Assert.False(Menu.Shown("UIRoot/Store"));
			Assert.Equal("Snake", CsGlobals.myCurrentCar.current);
			Assert.Equal("Snake", s.Text("UIRoot/MainWnd/ParamsPanel/CarTitle"));
		}
	}

	[Fact]
	public void ACarNotOwnedIsBoughtOnTheFirstBuyScreenAndDriven()
	{
		using (Session s = Menu.Start())
		{
			const string info = "UIRoot/FirstBuy/FirstBuyWnd/Info/";
			s.Run(OpenStore, "frames 2", "click " + Grids + "CarsGrid/Buffalo");
			Assert.Equal("Buffalo", s.Text(info + "CarName"));
			// The node's name includes the parentheses, so they are part of the path.
			Assert.Equal("60", s.Text(info + "Armor()"));
			Assert.Equal("  1 000 PELF", s.Text(info + "Price"));
			// Three frames let the purchase finish before the garage is read.
			s.Run("click UIRoot/FirstBuy/FirstBuyWnd/BuyBtn", "frames 3");
			Assert.Equal(0, Menu.Gold);
			Assert.Equal(1, Menu.Count("Buffalo"));
			Assert.False(Menu.Shown("UIRoot/FirstBuy"));
			Assert.Equal("Buffalo", s.Text("UIRoot/MainWnd/ParamsPanel/CarTitle"));
			// The garage's health label reads 900 for the new car.
			Assert.Equal("900", s.Text("UIRoot/MainWnd/CarsParam/Params/CharacterInfo_bg/HealthElement/Health()"));
			Assert.Equal("Tech", s.SpriteName("UIRoot/MainWnd/CarsParam/ElementIcon"));
		}
	}

	[Fact]
	public void ACarSelectedWhileTheStoreShowsAnotherTabClosesIt()
	{
		using (Session s = Menu.Start())
		{
			s.Run(OpenStore, "frames 2", "click " + Store + "Tabs/Weapons");
			// The selected car is set directly, with no click, and that alone must close the
			// store.
			CsGlobals.mySelectedCar.selected = "Snake";
			Assert.False(Menu.Shown("UIRoot/Store"));
			Assert.True(Menu.Shown("UIRoot/MainWnd"));
		}
	}

	[Fact]
	public void TheWikisFourPagesShowTheClickedEntry()
	{
		using (Session s = Menu.Start())
		{
			const string wiki = "UIRoot/Wiki/";
			s.Run("click UIRoot/WikiButton", "frames 2");
			Assert.Equal("Snake", s.Text(wiki + "CarsWikiPanel/CarName"));
			s.Run("click " + wiki + "ScrollView/CarsGrid/Drako");
			Assert.Equal("Burns everything in its way.", s.Text(wiki + "CarsWikiPanel/Description"));
			s.Run("click " + wiki + "Tabs/Weapons", "click " + wiki + "ScrollView/WeaponsGrid/Napalm");
			Assert.Equal("Burning fuel.", s.Text(wiki + "WeaponWikiPanel/Description"));
			s.Run("click " + wiki + "Tabs/Consumable");
			Assert.Equal("RepairKitStd", s.Text(wiki + "ConsumableWikiPanel/ConsumableName"));
			s.Run("click " + wiki + "Tabs/Stihiya", "click " + wiki + "ScrollView/StihiyaGrid/Ice");
			Assert.Equal("Ice slows the enemy.", s.Text(wiki + "StihiyaWikiPanel/Description"));
		}
	}

	[Fact]
	public void SwipingInTheWikiStepsThroughTheEntries()
	{
		using (Session s = Menu.Start())
		{
			const string page = "UIRoot/Wiki/CarsWikiPanel/CarName";
			// A leftward swipe at height 600, from x 900 to 400, moves the car page from Snake to
			// Buffalo.
			s.Run("click UIRoot/WikiButton", "frames 2", "touch Began 900 600", "touch Moved 500 600", "touch Ended 400 600");
			Assert.Equal("Buffalo", s.Text(page));
			// Two rightward swipes at the same height move the page on to Wild Boar.
			s.Run("touch Began 400 600", "touch Ended 900 600", "touch Began 400 600", "touch Ended 900 600");
			Assert.Equal("Wild Boar", s.Text(page));
			// The same leftward swipe made at height 100 leaves the page where it was.
			s.Run("touch Began 900 100", "touch Ended 400 100");
			Assert.Equal("Wild Boar", s.Text(page));
		}
	}
}
