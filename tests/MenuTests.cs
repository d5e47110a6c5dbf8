/*
 * Drives the main menu end to end. Most tests seed integer PlayerPrefs, boot into the menu scene
 * and fire UI actions through Run command strings such as click, open, close and wait. They then
 * compare the stored prefs and the on-screen texts and objects as arrays. A second Boot within a
 * test checks that what the first session wrote is shown again after a reload. Some crate results
 * depend on the fixed seed named in their comments.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Returns -1 when the key is absent, so an expected -1 proves the key was never written, as
	/// LevelBoughtWithTooLittleMoney checks for openlevel_2.
	/// </summary>
	static int Pref(string key)
	{
		return PlayerPrefs.GetInt(key, -1);
	}

	/// <summary>
	/// Takes alternating key and value arguments, so Set("money", 100, "exp", 50) stores two prefs;
	/// each key must be a string and each value an int for the casts to succeed.
	/// </summary>
	static void Set(params object[] kv)
	{
		for (int i = 0; i < kv.Length; i += 2)
			PlayerPrefs.SetInt((string)kv[i], (int)kv[i + 1]);
	}

	[Fact]
	public void BootOpensMenu()
	{
		Boot();
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.True(Shown("winMain"));
	}

	[Fact]
	public void Garage()
	{
		// currenCar 1 selects the Truck, and speed1 is the speed level stored for that car index,
		// which is why speedLevel reads 2 while the unset power level reads 0.
		Set("money", 1234, "exp", 50, "record", 300, "sumDist", 900, "openMenu", 3, "currenCar", 1, "speed1", 2);
		Boot();
		Assert.Equal(new[] { "1234", "50", "300 m.", "900 m." }, new[] { Text("UI/money"), Text("UI/exp"), Text("UI/record"), Text("UI/sumDist") });
		Assert.True(Shown("winRate"));
		Assert.Equal("Truck", Text("carName"));
		Assert.True(Shown("Truck(Clone)"));
		// Every upgrade price asserted in this class fits 500 × (level + 1): speed at level 2
		// costs 1500 and power at level 0 costs 500.
		Assert.Equal(new[] { "2", "1500", "0", "500" }, new[] { Text("speedLevel"), Text("speedPrice"), Text("powerLevel"), Text("powerPrice") });
		Assert.True(Shown("btnSignIn") && !Shown("btnSignOut"));
	}

	[Fact]
	public void Upgrades()
	{
		Set("money", 10000);
		Boot();
		// The argument after the method name picks the panel inside the shared winUpgrade window,
		// so speed shows panelSpeed and hides panelPower.
		Run("click UI UI_Garage_controller.OpenWinUpgrade speed");
		Assert.True(Shown("winUpgrade") && Shown("panelSpeed") && !Shown("panelPower"));
		Assert.Equal(new[] { "Level 0/20", "500", "100 km/h", " 105 km/h" }, new[] { Text("winUpgrade/level"), Text("winUpgrade/price"), Text("panelSpeed/cur"), Text("panelSpeed/next") });
		Run("click winUpgrade WinUpgradeController.BuyUpgrade");
		// Level 1 costs 500, leaving 9500; speed0 is keyed by the default car index 0, and
		// upgradeTaskprogress goes up with each upgrade.
		Assert.Equal(new[] { 9500, 1, 1 }, new[] { Pref("money"), Pref("speed0"), Pref("upgradeTaskprogress") });
		Assert.Equal(new[] { "9500", "1", "1000" }, new[] { Text("UI/money"), Text("speedLevel"), Text("winUpgrade/price") });
		// The ad path raises the level without spending money, so money stays 9500 while speed0
		// and upgradeTaskprogress both reach 2.
		Run("click winUpgrade WinUpgradeController.BuyUpgradeAds");
		Assert.Equal(new[] { 9500, 2, 2 }, new[] { Pref("money"), Pref("speed0"), Pref("upgradeTaskprogress") });
		Assert.Equal("Level 2/20", Text("winUpgrade/level"));
	}

	[Fact]
	public void ColourWindow()
	{
		Boot();
		Run("click UI UI_Garage_controller.OpenWinUpgrade color");
		Assert.True(Shown("winColor") && !Shown("winCars") && !Shown("winUpgrade"));
	}

	[Fact]
	public void LevelChoice()
	{
		Set("money", 5000, "exp", 40, "recordlevel_1", 150, "currenCar", 1);
		Boot();
		// level_1 is open from the start and shows its stored record, while level_2 has to be
		// bought for 3000.
		Run("click UI UI_Garage_controller.SignIn", "open winLevels");
		Assert.Equal(new[] { "150 m.", "3000" }, new[] { Text("level_1/record"), Text("level_2/price") });
		Assert.True(Shown("level_1/btnPlay") && !Shown("level_1/btnBuy") && Shown("level_2/btnBuy") && !Shown("level_2/btnPlay"));
		Run("click level_2 LevelPanelController.Buy");
		// 5000 minus the 3000 price leaves 2000, and openlevel_2 becomes 1, so the panel swaps
		// btnBuy for btnPlay.
		Assert.Equal(new[] { 2000, 1 }, new[] { Pref("money"), Pref("openlevel_2") });
		Assert.Equal("2000", Text("UI/money"));
		Assert.True(Shown("level_2/btnPlay") && !Shown("level_2/btnBuy"));
		Assert.Equal("40/1/0/0/0", GPS.instance.cloud);
		// Play is called on the component directly rather than through Run; it shows only the
		// matching loading panel and saves the car index and name before the scene load that the
		// short wait lets finish.
		Go("level_2").GetComponent<LevelPanelController>().Play();
		Assert.True(Shown("winLoad/load_2") && !Shown("winLoad/load_1"));
		Assert.Equal(1, Pref("currenCar"));
		Assert.Equal("Truck", PlayerPrefs.GetString("curCarName"));
		Run("wait 0.02");
		Assert.Equal("level_2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LootBoxes()
	{
		Boot();
		Assert.Equal("2", Text("LootBox/keys"));
		// Opening crate 0 spends one of the two starting keys and sets lootBox0, turning that
		// crate from close to open.
		Run("click LootBox LootBoxController.OpenLootBox 0");
		Assert.Equal(new[] { 1, 1 }, new[] { Pref("keys"), Pref("lootBox0") });
		Assert.True(Shown("rewardPanel") && Shown("crate0/open") && !Shown("crate0/close"));
		Assert.Equal("1", Text("LootBox/keys"));
		// seed 7: the first crate gives experience
		Assert.True(Shown("rewardExp"));
		// No exp is stored before the crate opens, so the reward text, the menu total and the exp
		// pref all hold the same number.
		Assert.Equal(Text("rewardExp/exp"), Text("UI/exp"));
		Assert.Equal(Text("UI/exp"), "" + Pref("exp"));
		// GetKey adds a key back, 1 to 2, and RefreshBox then closes the crate and clears lootBox0
		// to 0.
		Run("click LootBox LootBoxController.GetKey");
		Assert.Equal("2", Text("LootBox/keys"));
		Run("click LootBox LootBoxController.RefreshBox");
		Assert.True(Shown("crate0/close") && !Shown("crate0/open"));
		Assert.Equal(0, Pref("lootBox0"));
	}

	[Fact]
	public void FreeMoney()
	{
		Set("money", 100);
		Boot();
		// FreeMoney adds 2000, so 100 becomes 2100 in both the pref and the menu label.
		Run("click UI UI_Garage_controller.FreeMoney");
		Assert.Equal(2100, Pref("money"));
		Assert.Equal("2100", Text("UI/money"));
	}

	[Fact]
	public void DisksAndTires()
	{
		Set("money", 5000);
		Boot();
		Run("open winDiskTire");
		// Wheel list entries share the clone name itemWheel(Clone) and are told apart by the index
		// after #.
		string d = "listDisk/itemWheel(Clone)#";
		Assert.Equal(new[] { "1500", "3000", "4500", "3000" }, new[] { Text(d + "1/price"), Text(d + "2/price"), Text(d + "3/price"), Text("listTires/itemWheel(Clone)#3/price") });
		Assert.Equal("JeepWheelDisk1", Go(d + "2/icon").GetComponent<Image>().sprite.name);
		// Entry 1 of each list has no buy button, so it is already owned, while disk 2 is still
		// for sale.
		Assert.True(!Shown(d + "1/buttonBuy") && Shown(d + "2/buttonBuy") && !Shown("listTires/itemWheel(Clone)#1/buttonBuy"));
		Run("click " + d + "2 ItemListWheelsTires.Buy");
		// Disk 2 costs 3000, leaving 2000, and ownership is stored under the car object's clone
		// name Jeep(Clone) followed by diskOpen and the index.
		Assert.Equal(new[] { 2000, 1 }, new[] { Pref("money"), Pref("Jeep(Clone)diskOpen1") });
		Assert.False(Shown(d + "2/buttonBuy"));
		Run("click " + d + "2 ItemListWheelsTires.Choose");
		// Choosing stores the disk index and swaps the visible disk model, checked here on the
		// front right wheel.
		Assert.Equal(1, Pref("Jeep(Clone)disk"));
		Assert.True(Shown("Jeep(Clone)/wheelFR/JeepWheel(Clone)/disk1") && !Shown("Jeep(Clone)/wheelFR/JeepWheel(Clone)/disk0"));
	}

	[Fact]
	public void Purchases()
	{
		Set("money", 100);
		Boot();
		// A snapshot of every pref as one string makes any write by the four store actions fail
		// the comparison.
		string before = string.Join(",", PlayerPrefs.All);
		Run("click UI UI_Garage_controller.Buy", "click UI UI_Garage_controller.BuyUnlockMaps", "click UI UI_Garage_controller.BuyDisableAds", "click UI UI_Garage_controller.Restore");
		Assert.Equal(before, string.Join(",", PlayerPrefs.All));
		Assert.True(Shown("btnDisableAds") && Shown("btnUnlockMaps"));
	}

	[Fact]
	public void Language()
	{
		Boot();
		Run("click UI UI_Garage_controller.OpenWinUpgrade speed");
		Assert.Equal("Speed", Text("winUpgrade/title"));
		// The window is closed and reopened after each Lang click before its texts are read; a
		// second click brings the English title back.
		Run("close winUpgrade", "click UI UI_Garage_controller.Lang", "open winUpgrade");
		Assert.Equal("Скорость", Text("winUpgrade/title"));
		Assert.StartsWith("Уровень", Text("winUpgrade/level"));
		Run("close winUpgrade", "click UI UI_Garage_controller.Lang", "open winUpgrade");
		Assert.Equal("Speed", Text("winUpgrade/title"));
	}

	[Fact]
	public void SignIn()
	{
		Boot();
		Run("click UI UI_Garage_controller.SignIn");
		Assert.True(GPS.instance.Authenticated);
		// A fresh boot checks that the signed-in state survives a reload and swaps btnSignIn for
		// btnSignOut.
		Boot();
		Assert.True(Shown("btnSignOut") && !Shown("btnSignIn"));
		Run("click UI UI_Garage_controller.SignOut");
		Assert.False(GPS.instance.Authenticated);
	}

	[Fact]
	public void LinksAndExit()
	{
		Boot();
		// Run returns the output of its commands, and the regex collects the OpenURL lines in
		// click order, so urls[i] belongs to the i-th click.
		string o = Run("click UI UI_Garage_controller.Rate", "click UI UI_Garage_controller.OurGames", "click UI UI_Garage_controller.OpenSocial vk",
			"click UI UI_Garage_controller.OpenSocial fb", "click UI UI_Garage_controller.OpenSocial gp", "click UI UI_Garage_controller.OpenSocial inst");
		string[] urls = Regex.Matches(o, @"OpenURL: (\S+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(6, urls.Length);
		Assert.StartsWith("market://", urls[0]);
		Assert.Contains("play.google.com", urls[1]);
		Assert.Contains("vk.com", urls[2]);
		Assert.Contains("facebook.com", urls[3]);
		Assert.Contains("play.google.com", urls[4]);
		Assert.Contains("instagram.com", urls[5]);
		Run("click UI UI_Garage_controller.Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Settings()
	{
		// The screen size is set before the scene loads so that the stored Resolutions choice
		// scales from 1920×1080.
		Screen.width = 1920;
		Screen.height = 1080;
		Set("Resolutions", 0, "Shadows", 0, "typeControll", 2);
		Scene("level_1");
		// Resolutions 0 halves each side, 1920×1080 to 960×540; SetRes 1 gives three quarters,
		// 1440×810, and SetRes 2 restores the full size.
		Assert.Equal(new[] { 960, 540 }, new[] { Screen.width, Screen.height });
		// Shadows 0 turns off the directional light's shadows, and typeControll 2 shows the second
		// control layout instead of the first.
		Assert.Equal(LightShadows.None, Go("dirLight").GetComponent<Light>().shadows);
		Assert.True(Shown("type2") && !Shown("type1"));
		Run("click Resolution ResolutionController.SetRes 1");
		Assert.Equal(new[] { 1440, 810 }, new[] { Screen.width, Screen.height });
		Run("click Resolution ResolutionController.SetRes 2");
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
	}

	[Fact]
	public void ReturnReminders()
	{
		// Scheduled is static, so it is cleared first and seeded with one entry to prove that
		// booting with Notif 0 removes reminders the game did not create.
		NotificationManager.Scheduled.Clear();
		NotificationManager.Scheduled[111111] = new NotificationParams { Id = 111111 };
		Set("Notif", 0);
		Boot();
		Assert.Empty(NotificationManager.Scheduled);
		Set("Notif", 1);
		Boot();
		// With Notif 1 the boot schedules five reminders; each Delay is truncated to whole days
		// and sorted before comparing with 1, 3, 7, 14 and 28.
		Assert.Equal(new[] { 1, 3, 7, 14, 28 }, NotificationManager.Scheduled.Values.Select(p => (int)p.Delay.TotalDays).OrderBy(x => x));
		Assert.All(NotificationManager.Scheduled.Values, p => Assert.Equal("Your car is waiting for you!", p.Message));
	}

	[Fact]
	public void IconPreview()
	{
		Boot();
		Assert.Equal(4, Go("IconPreview").transform.childCount);
		Assert.Equal(new[] { "coin", "exp", "key", "ticket" }, Enumerable.Range(0, 4).Select(i => Go("IconPreview/icon" + i).GetComponent<Image>().sprite.name));
	}

	[Fact]
	public void MultiplayerMenu()
	{
		Set("exp", 5000);
		Boot();
		Run("open MP");
		// With no tickets pref stored the window shows 3, and AddTickets adds two more.
		Assert.Equal("3", Text("MP/tickets"));
		Assert.True(Shown("panelPrice") && !Shown("notReady") && !Shown("notReadyText"));
		Run("click MP UI_Multyplayer.AddTickets");
		Assert.Equal("5", Text("MP/tickets"));
		Run("click MP UI_Multyplayer.PlayMP");
		Assert.True(Shown("MP/connecting"));
		// Dropping the connection while connecting replaces the connecting panel with the error
		// panel.
		PhotonNetwork.Disconnect();
		Assert.True(Shown("MP/error") && !Shown("MP/connecting"));
		// A second attempt joins a room and loads one of the two maps, spending one ticket, 5 to
		// 4.
		Run("click MP UI_Multyplayer.PlayMP", "wait 2.1");
		Assert.Contains(SceneManager.GetActiveScene().name, new[] { "map_1", "map_2" });
		Assert.Equal(4, Pref("tickets"));
		Assert.True(PhotonNetwork.inRoom);
	}

	[Fact]
	public void LootBoxDailyResetAndKeys()
	{
		// lootBoxDay 0 never equals a day of the month, so the boot treats it as a new day, writes
		// today's day and closes crate 0, while the stored 3 keys stay.
		Set("keys", 3, "lootBoxDay", 0, "lootBox0", 1);
		Boot();
		Assert.Equal(DateTime.Now.Day, Pref("lootBoxDay"));
		Assert.Equal("3", Text("LootBox/keys"));
		Assert.True(Shown("crate0/close"));
		// Opening the same crate twice costs only one key, 3 to 2; crates 1 and 2 then use the
		// last two.
		Run("click LootBox LootBoxController.OpenLootBox 0", "click LootBox LootBoxController.OpenLootBox 0");
		Assert.Equal("2", Text("LootBox/keys"));
		Run("click LootBox LootBoxController.OpenLootBox 1", "click LootBox LootBoxController.OpenLootBox 2");
		string before = string.Join(",", PlayerPrefs.All);
		// With no keys left, crate 3 shows notKey, stays closed and writes no pref, as the
		// snapshot comparison proves.
		Run("click LootBox LootBoxController.OpenLootBox 3");
		Assert.True(Shown("notKey") && Shown("crate3/close"));
		Assert.Equal(before, string.Join(",", PlayerPrefs.All));
		Assert.Equal("0", Text("LootBox/keys"));
		// Setting the day back to 0 makes GetStatusCrate reset again, this time refilling keys
		// from 0 to 2 and closing all five crates.
		Set("lootBoxDay", 0);
		Run("click LootBox LootBoxController.GetStatusCrate");
		Assert.Equal("2", Text("LootBox/keys"));
		Assert.True(Enumerable.Range(0, 5).All(i => Shown("crate" + i + "/close") && Pref("lootBox" + i) == 0));
	}

	[Fact]
	public void LevelBoughtWithTooLittleMoney()
	{
		Set("money", 2999);
		Boot();
		Run("open winLevels", "click level_2 LevelPanelController.Buy");
		Assert.True(Shown("noMoney") && Shown("level_2/btnBuy") && !Shown("level_2/btnPlay"));
		// 2999 is one short of the 3000 price, and openlevel_2 still reads the -1 default, so the
		// failed purchase wrote nothing.
		Assert.Equal(new[] { 2999, -1 }, new[] { Pref("money"), Pref("openlevel_2") });
	}

	[Fact]
	public void UpgradePriceAndNextValue()
	{
		// 1999 is one short of the level 3 power price of 2000 but enough for the level 2 winch at
		// 1500.
		Set("money", 1999, "power0", 3, "winch0", 2, "fuel0", 7);
		Boot();
		Run("click UI UI_Garage_controller.OpenWinUpgrade power");
		// Power goes from 345 W at level 3 to 360 W at the next level, a step of 15 W.
		Assert.Equal(new[] { "Level 3/20", "2000", "345 W", " 360 W" }, new[] { Text("winUpgrade/level"), Text("winUpgrade/price"), Text("panelPower/cur"), Text("panelPower/next") });
		Run("click winUpgrade WinUpgradeController.BuyUpgrade");
		Assert.True(Shown("noMoney"));
		Assert.Equal(new[] { 1999, 3 }, new[] { Pref("money"), Pref("power0") });
		Run("close winUpgrade", "click UI UI_Garage_controller.OpenWinUpgrade fuel");
		// Fuel at level 7 costs 4000, which fits 500 × (7 + 1).
		Assert.Equal(new[] { "4000", " 140 L" }, new[] { Text("winUpgrade/price"), Text("panelFuel/next") });
		Run("close winUpgrade", "click UI UI_Garage_controller.OpenWinUpgrade winch");
		Assert.Equal(new[] { "1500", " 1150 H" }, new[] { Text("winUpgrade/price"), Text("panelWinch/next") });
		Run("click winUpgrade WinUpgradeController.BuyUpgrade");
		// 1999 minus 1500 leaves 499, and winch0 rises from 2 to 3, which moves the garage price
		// to 2000.
		Assert.Equal(new[] { 499, 3 }, new[] { Pref("money"), Pref("winch0") });
		Assert.Equal(new[] { "3", "2000" }, new[] { Text("winchLevel"), Text("winchPrice") });
	}

	[Fact]
	public void TicketRules()
	{
		Boot();
		// The prefs are set after Boot, and the MP window still shows them, so it reads them when
		// it opens.
		Set("tickets", 5, "ticketsDay", 0);
		Run("open MP");
		Assert.Equal("5", Text("MP/tickets"));
		Assert.True(Shown("notReady") && Shown("notReadyText") && !Shown("panelPrice"));
		Set("tickets", 1, "ticketsDay", 0);
		Run("close MP", "open MP");
		// One ticket on an old day is raised to 3, and ticketsDay is set to today.
		Assert.Equal("3", Text("MP/tickets"));
		Assert.Equal(DateTime.Now.Day, Pref("ticketsDay"));
		// ticketsDay now matches today, so 0 tickets are not refilled and PlayMP stops at noTicket
		// without connecting.
		Set("tickets", 0);
		Run("close MP", "open MP", "click MP UI_Multyplayer.PlayMP");
		Assert.Equal("0", Text("MP/tickets"));
		Assert.True(Shown("noTicket") && !Shown("MP/connecting"));
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void DiskAndTireCloneNameKeys()
	{
		Set("currenCar", 1);
		Boot();
		// Three GetKey clicks on top of the two starting keys give five, one for each crate opened
		// below.
		Run("click LootBox LootBoxController.GetKey", "click LootBox LootBoxController.GetKey", "click LootBox LootBoxController.GetKey");
		for (int i = 0; i < 5; i++)
			Run("click LootBox LootBoxController.OpenLootBox " + i);
		// seed 7: the crates give the truck its tire 1
		Assert.Equal(1, Pref("Truck(Clone)tireOpen1"));
		Run("open winDiskTire");
		// The tire won from the crates is listed without a buy button, while the next entry is
		// still for sale.
		Assert.True(!Shown("listTires/itemWheel(Clone)#2/buttonBuy") && Shown("listTires/itemWheel(Clone)#3/buttonBuy"));
		Run("click listTires/itemWheel(Clone)#2 ItemListWheelsTires.Choose");
		Assert.Equal(1, Pref("Truck(Clone)tire"));
		// A fresh boot proves the chosen tire index is stored and applied to the wheel model,
		// checked on the rear left wheel.
		Boot();
		Assert.True(Shown("Truck(Clone)/wheelRL/TruckWheel(Clone)/tire1") && !Shown("Truck(Clone)/wheelRL/TruckWheel(Clone)/tire0"));
	}
}
