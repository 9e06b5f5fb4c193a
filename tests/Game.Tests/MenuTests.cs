/*
 * Provides helpers that read the menu's labels, sprites and player data, and uses them to test the
 * menu screens. Menu.Start gives a session that has run 40 frames; the extension methods read a
 * component property by object path through Session.Get. The tests click through the garage,
 * store, option, location and info windows, replay server messages through SocialManager/TestApi,
 * and compare what the UI shows with SocialManager's data.
 */
using UnityEngine;
using Xunit;

/// <summary>A started game in the Menu with the player's data loaded, and what the screen shows.</summary>
public static class Menu
{
	/// <summary>A fresh start, in the Menu once the server's answers are in.</summary>
	public static Session Start()
	{
		var s = new Session();
		s.Run("frames 40");
		return s;
	}

	public static string Text(this Session s, string path) { return (string)s.Get(path, "UILabel", "text"); }
	public static string SpriteName(this Session s, string path) { return (string)s.Get(path, "UISprite", "spriteName"); }
	/// <summary>
	/// activeInHierarchy is false when any parent is inactive, so a window under a hidden parent
	/// counts as not shown.
	/// </summary>
	public static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }
	public static int Gold { get { return SocialManager.Instance.gold; } }
	/// <summary>
	/// The count comes from the local user's Items dictionary in SocialManager, keyed by item name.
	/// </summary>
	public static int Count(string item) { return SocialManager.Instance.SocialData[SocialManager.Instance.UserId].Items[item]; }
}

public class MenuTests
{
	/// <summary>
	/// Old and New are the two garage panels under MainWnd, and User is the header's user block;
	/// the paths below build on these.
	/// </summary>
	const string Garage = "UIRoot/MainWnd/", Old = Garage + "CarsParam/", New = Garage + "ParamsPanel/", User = "UIRoot/HeaderPanel/Header/USER/USER/";

	[Fact]
	public void HeaderAndLobbyShowTheServersGoldNicknameLevelAndProgress()
	{
		using (Session s = Menu.Start())
		{
			// Gold is shown with two leading spaces and a space between thousands, and the level
			// is padded to two digits.
			Assert.Equal("  1 000", s.Text("UIRoot/HeaderPanel/Gold/Coins"));
			Assert.Equal("  1 000 PELF", s.Text(User + "Pelfs"));
			Assert.Equal("Player", s.Text(User + "UserName"));
			Assert.Equal("Player", s.Text("UIRoot/HeaderPanel/UserTitle"));
			Assert.Equal("Player", s.Text("UIRoot/Lobby/NickNameLabel"));
			Assert.Equal("01", s.Text(User + "UserLevel"));
			Assert.Equal("0%", s.Text("UIRoot/HeaderPanel/Header/Percent"));
		}
	}

	[Fact]
	public void BackFromABattleWithANewLevelTheRewardMessageShows()
	{
		const string Panel = "UIRoot/Store/WeaponWikiPanel/";
		string[] cannonInStore = { "click UIRoot/MainWnd/Equipment/Slot2/Sprite/StoreBtn", "frames 2", "click UIRoot/Store/Tabs/Weapons", "click UIRoot/Store/ScrollView/WeaponsGrid/GunTacticalCannon" };
		using (Session s = Menu.Start())
		{
			s.Run(cannonInStore);
			// Before the level-up, the cannon's store page is locked and shows 2 as the required
			// level.
			Assert.True(Menu.Shown(Panel + "Lock"));
			Assert.Equal("2", s.Text(Panel + "Lock/LvlLabel"));
			s.Run("send SocialManager/TestApi RoomData", "send SocialManager/TestApi RoomDataAddUser", "send SocialManager/TestApi RoomDataUsers");
			// The three TestApi messages stand for the battle's result; reloading Menu makes the
			// menu read it.
			Application.LoadLevel("Menu"); // the battle's end returns to the menu
			s.Run("frames 10");
			Assert.True(Menu.Shown("UIRoot/NewLevel"));
			Assert.Equal("200 PELF", s.Text("UIRoot/NewLevel/GoldCount"));
			Assert.Equal("2", s.Text("UIRoot/NewLevel/LvlCount"));
			Assert.Equal("GunTacticalCannon_icon", s.SpriteName("UIRoot/NewLevel/WeaponImage"));
			// The reward raises the header from 1 000 to 1 000 + 200 = 1 200 PELF.
			Assert.Equal("  1 200 PELF", s.Text(User + "Pelfs"));
			s.Run("click UIRoot/NewLevel/OkBtn");
			s.Run(cannonInStore);
			// Back in the store, the lock is gone and the buy button is shown, so level 2 unlocks
			// the cannon.
			Assert.False(Menu.Shown(Panel + "Lock"));
			Assert.True(Menu.Shown(Panel + "BUYButton"));
		}
	}

	[Fact]
	public void BothGaragesShowTheCurrentCar()
	{
		using (Session s = Menu.Start())
		{
			// The new panel and the old CarsParam panel are both checked, and both must show Snake
			// with its stats, element and mounted items.
			Assert.Equal("Snake", s.Text(New + "CarTitle"));
			Assert.Equal("+10%", s.Text(New + "ParamMask/ParamsContainer/Acid/Label"));
			Assert.Equal("70%", s.Text(New + "ParamMask/ParamsContainer/HealthPercent"));
			Assert.Equal("Venom Strike", s.Text(New + "ParamMask/ParamsContainer/UltimateDescription"));
			Assert.Equal("GunMK1_icon", s.SpriteName(Garage + "Equipment/Slot1/Sprite"));
			// Slot 2 has no weapon, so it shows None_icon, and the old panel shows its
			// empty-consumable image.
			Assert.Equal("None_icon", s.SpriteName(Garage + "Equipment/Slot2/Sprite"));
			Assert.Equal("Snake", s.Text(Old + "CarName"));
			Assert.Equal("700", s.Text(Old + "Params/CharacterInfo_bg/HealthElement/Health()"));
			Assert.Equal("+10%", s.Text(Old + "Params/%/Kislota"));
			Assert.Equal("Nature", s.SpriteName(Old + "ElementIcon"));
			Assert.Equal("Nature", s.Text("UIRoot/Message/STIHIYAinfo/InfoLabel"));
			Assert.Equal("GunMK1_icon", s.SpriteName(Old + "PowerUps/MountWeapon/MountedImage"));
			Assert.True(Menu.Shown(Old + "PowerUps/MountConsumable/MountedImageEmpty"));
		}
	}

	[Fact]
	public void TheGaragesDropdownsMountOwnedItemsOnly()
	{
		using (Session s = Menu.Start())
		{
			// The gold and update messages come first so the two store purchases can be made; the
			// mounts then pick from the dropdown grids under Garage.
			s.Run("send SocialManager/TestApi GoldData", "send SocialManager/TestApi UpdateData",
				"click UIRoot/MainWnd/Equipment/Slot2/Sprite/StoreBtn", "frames 2",
				"click UIRoot/Store/Tabs/Weapons", "click UIRoot/Store/ScrollView/WeaponsGrid/GunMK2", "click UIRoot/Store/WeaponWikiPanel/BUYButton",
				"click UIRoot/Store/Tabs/UltUp", "click UIRoot/Store/UltUpWikiPanel/BUYButton", "frames 2",
				"click UIRoot/HeaderPanel/Header/Back",
				"click " + Old + "PowerUps/MountWeapon", "click " + Garage + "Dropdown/WeaponsGrid/GunMK2/Button/NotMounted",
				"click " + Old + "PowerUps/MountUltUp", "click " + Garage + "Dropdown/UltUpGrid/UltUpStd/Button/NotMounted");
			Assert.Equal("GunMK2_icon", s.SpriteName(Old + "PowerUps/MountWeapon/MountedImage"));
			Assert.Equal("UltUpStd", s.SpriteName(Old + "PowerUps/MountUltUp/MountedImage"));

			s.Run("send SocialManager/TestApi UpdateDataUse", // the repair kit is used up while the list still shows it
				"click " + Old + "PowerUps/MountConsumable", "click " + Garage + "Dropdown/ConsumableGrid/RepairKitStd/Button/NotMounted");
			Assert.True(Menu.Shown(Old + "PowerUps/MountConsumable/MountedImageEmpty"));
			// Clicking a kit that the data no longer holds leaves the slot empty, both in the UI
			// and in the car's MountedConsumableName.
			Assert.Equal(string.Empty, CsGlobals.myCurrentCar.MountedConsumableName);
		}
	}

	[Fact]
	public void ConsumablesTheServerLeavesOutCountAsNoneInTheGaragesDropdowns()
	{
		using (Session s = Menu.Start())
		{
			// A server that lists only the consumables the player has: a Deadeye Premium and an Ult Up Premium
			var items = SocialManager.Instance.SocialData[SocialManager.Instance.UserId].Items;
			// Every consumable key is removed first, then only two are put back with a count of 1.
			foreach (CsGlobals.Consumable c in CsGlobals.consumableList) items.Remove(c.name);
			items["DeadeyePrem"] = items["UltUpPrem"] = 1;
			// Going to the wiki and back rebuilds the garage dropdowns from the changed Items.
			s.Run("click UIRoot/WikiButton", "frames 2", "click UIRoot/HeaderPanel/Header/Back");
			Assert.NotNull(Host.Find(Garage + "Dropdown/ConsumableGrid/DeadeyePrem"));
			Assert.NotNull(Host.Find(Garage + "Dropdown/UltUpGrid/UltUpPrem"));
		}
	}

	[Fact]
	public void ChoosingALocationShowsItAndTheModeWindowMarksTheCurrentMode()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/MainWnd/LocWndButton", "frames 1", "click UIRoot/LocWnd/ScrollView/LocGrid/City", "click UIRoot/MainWnd/ModeWndButton");
			// The location image is read through the sprite's name, a nested property path that
			// Session.Get accepts.
			Assert.Equal("City", s.Get("UIRoot/LocWnd/LocInfoPanel/MaskImage/LocImage", "UI2DSprite", "sprite2D.name"));
			Assert.Equal("City", s.Text("UIRoot/LocWnd/LocInfoPanel/LocTitle"));
			Assert.Equal("Team battle in the city.", s.Text("UIRoot/LocWnd/LocInfoPanel/LocInfo"));
			Assert.Equal("City", CsGlobals.nameCurLevel);
			// After City is chosen, the mode window shows TDM as active and Deathmatch as
			// inactive.
			Assert.Equal("medium_inactive", s.SpriteName("UIRoot/ModeWnd/DeathmatchBtn/Background"));
			Assert.Equal("medium_active", s.SpriteName("UIRoot/ModeWnd/TDMBtn/Background"));
		}
	}

	[Fact]
	public void AChosenLanguageRelabelsTheMenuAndIsKept()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/MainWnd/OptionsButton", "click UIRoot/Options/Language1");
			// Choosing Language1 relabels open windows and the garage's car name at once; the
			// expected strings are its translations.
			Assert.Equal("Настройки", s.Text("UIRoot/Options/Title"));
			Assert.Equal("Змей", s.Text(Old + "CarName"));
			s.Run("click UIRoot/Options/Close", "click UIRoot/MainWnd/OptionsButton");
			// Reopening the options shows the toggle still on, and the choice is kept in
			// PlayerPrefs under languageInt as 1.
			Assert.True((bool)s.Get("UIRoot/Options/Language1", "UIToggle", "value"));
			Assert.Equal(1, PlayerPrefs.GetInt("languageInt"));
		}
	}

	[Fact]
	public void OptionsSwitchBlurAndHideTheHud()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/MainWnd/OptionsButton");
			// Outside dev mode the dev panel stays hidden.
			Assert.False(Menu.Shown("UIRoot/Options/DevPanel"));
			s.Run("click UIRoot/Options/Blur");
			// Each Blur click flips the camera's CameraMotionBlur on and off.
			Assert.True((bool)s.Get("Camera", "CameraMotionBlur", "enabled"));
			s.Run("click UIRoot/Options/Blur");
			Assert.False((bool)s.Get("Camera", "CameraMotionBlur", "enabled"));
			s.Run("click UIRoot/Options/HideInterface");
			// Hiding the interface sets the UI panel's alpha to 0, and no Canvas object is left in
			// the scene.
			Assert.Equal(0f, s.Get("UIRootArea", "UIPanel", "alpha"));
			Assert.Null(GameObject.Find("Canvas"));
		}
	}

	[Fact]
	public void WithNoBlurOnTheCameraTheBlurOptionIsStillKept()
	{
		using (Session s = Menu.Start())
		{
			// Once the blur component is removed, the toggle has nothing to switch on the camera.
			Object.DestroyImmediate(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur>());
			s.Run("click UIRoot/MainWnd/OptionsButton");
			Assert.DoesNotContain("Exception", s.Run("click UIRoot/Options/Blur"));
			// The output of the click must not mention an exception, and the setting is still
			// saved as on in CameraBlurOn.
			Assert.True(PlayerPrefsX.GetBool("CameraBlurOn", false));
		}
	}

	[Fact]
	public void InDevModeTheSheetButtonReloadsTheTables()
	{
		using (var s = new Session(dev: true))
		{
			s.Run("frames 40");
			// A car title is overwritten so the import can be seen to restore it from the sheet.
			CsGlobals.carList[0].title = "stale";
			s.Run("click UIRoot/MainWnd/OptionsButton", "click UIRoot/Options/DevPanel/ImportSheets");
			Assert.Equal("Snake", CsGlobals.carList[0].title);
			// After the import, the manager's getUpdate flag is cleared.
			Assert.False((bool)s.Get("GoogleSheetImportManager", "GoogleSheetImportManager", "getUpdate"));
		}
	}

	[Fact]
	public void EscapeClosesTheInfoWindowAndOkRemovesIt()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/MainWnd/InfoWndButton");
			Assert.Equal("Info", s.Text("UIRoot/InfoWnd/Caption"));
			// Escape only deactivates the window, so it can still be found.
			s.Run("key Escape");
			Assert.False(Menu.Shown("UIRoot/InfoWnd"));
			s.Run("click UIRoot/MainWnd/InfoWndButton", "click UIRoot/InfoWnd/OkButton");
			// OK destroys the window, so it cannot be found.
			Assert.Null(Host.Find("UIRoot/InfoWnd"));
			// Opening the window again after OK builds it anew, with its OK button shown.
			s.Run("click UIRoot/MainWnd/InfoWndButton");
			Assert.True(Menu.Shown("UIRoot/InfoWnd/OkButton"));
		}
	}

	[Fact]
	public void LeavingTheQueueLeavesTheRoomAndStaysInTheMenu()
	{
		using (Session s = Menu.Start())
		{
			s.Run("click UIRoot/BattleButton", "frames 5");
			Assert.NotNull(PhotonNetwork.room);
			// Leaving the queue clears the room and keeps the Menu scene and its garage labels.
			s.Run("click UIRoot/LeaveQueueButton", "frames 5");
			Assert.Null(PhotonNetwork.room);
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.Equal("Snake", s.Text(Old + "CarName"));
			s.Run("wait 2", "click UIRoot/BattleButton", "wait 9"); // the first queue's wait must not start this one
			// By now more than 11 seconds have passed since the first queue began but only 9 since
			// the second, so the Menu is still loaded.
			Assert.Equal("Menu", Application.loadedLevelName);
		}
	}
}
