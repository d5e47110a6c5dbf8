/*
 * Builds the boot scene and the menu scene. Loading makes one root with the loading component and
 * activates it. Menu makes services, the garage UI with its windows, the car list, the garage, the
 * multiplayer connection, resolution handling, a light, notifications and a camera, then activates
 * those roots together. Most windows start hidden so they can be opened by name. Cars.Single is
 * called in Menu and again for the loot boxes and returns the same cached array, while
 * Cars.Multiplayer registers the network car prefabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using static Build;

/// <summary>
/// The boot scene and the menu scene, wired as in the editor.
/// </summary>
public static class MenuScene
{
	public static void Loading()
	{
		GameObject g = Go("Loading");
		g.AddComponent<Loading>();
		Activate(g);
	}

	public static void Menu()
	{
		GameObject services = Services();
		GameObject ui = Go("UI");
		UI_Garage_controller gc = ui.AddComponent<UI_Garage_controller>();
		Transform u = ui.transform;
		gc.moneyText = Txt("money", u);
		gc.expText = Txt("exp", u);
		gc.recordText = Txt("record", u);
		gc.sumDistance = Txt("sumDist", u);

		GameObject main = Go("winMain", u);
		gc.winMain = main;
		gc.btnPlay = Go("btnStart", main.transform);
		gc.btnSignIn = Go("btnSignIn", main.transform);
		gc.btnSignOut = Hidden("btnSignOut", main.transform);
		gc.btnDisableAds = Go("btnDisableAds", main.transform);
		gc.btnUnlockMaps = Go("btnUnlockMaps", main.transform);
		gc.price = Txt("priceDisableAds", main.transform, "0.99");
		gc.textPriceMaps = Txt("priceMaps", main.transform, "1.99");

		GameObject cars = Go("winCars", u);
		Transform c = cars.transform;
		gc.winCars = cars;
		gc.carName = Txt("carName", c);
		gc.lockCar = Hidden("lockCar", c);
		gc.priceCar = Txt("priceCar", gc.lockCar.transform, "2.99");
		gc.panelUpg = Go("panelUpg", c);
		Transform p = gc.panelUpg.transform;
		gc.speedLevel = Txt("speedLevel", p);
		gc.speedProgress = Img("speedProgress", p);
		gc.speedPrice = Txt("speedPrice", p);
		gc.powerLevel = Txt("powerLevel", p);
		gc.powerProgress = Img("powerProgress", p);
		gc.powerPrice = Txt("powerPrice", p);
		gc.winchLevel = Txt("winchLevel", p);
		gc.winchProgress = Img("winchProgress", p);
		gc.winchPrice = Txt("winchPrice", p);
		gc.fuelLevel = Txt("fuelLevel", p);
		gc.fuelProgress = Img("fuelProgress", p);
		gc.fuelPrice = Txt("fuelPrice", p);

		gc.winUpgrade = Hidden("winUpgrade", u);
		gc.upgAnim = gc.winUpgrade.AddComponent<EMOpenCloseMotion>();
		Upgrade(gc.winUpgrade.AddComponent<WinUpgradeController>(), gc.winUpgrade.transform);
		gc.winColor = Hidden("winColor", u);
		gc.winLevels = Hidden("winLevels", u);
		// level_1 is free and each later level costs 3000 more, up to 12000 for level_5.
		int[] prices = { 0, 3000, 6000, 9000, 12000 };
		for (int i = 0; i < 5; i++)
			Level(gc.winLevels.transform, "level_" + (i + 1), prices[i]);
		gc.winLoad = Hidden("winLoad", u);
		// Four hidden load screens, load_1 to load_4.
		gc.loadScreens = new GameObject[4];
		for (int i = 0; i < 4; i++)
			gc.loadScreens[i] = Hidden("load_" + (i + 1), gc.winLoad.transform);
		gc.winRate = Hidden("winRate", u);
		gc.noMoney = Hidden("noMoney", u);
		DiskTireWindow(u);
		LootBoxes(u);
		Multiplayer(u);
		// Icons are stored in this order: coin, exp, key, ticket.
		IconPreview icons = Go("IconPreview", u).AddComponent<IconPreview>();
		icons.icons = new Sprite[] { Spr("coin"), Spr("exp"), Spr("key"), Spr("ticket") };

		CarsList list = Go("CarsList").AddComponent<CarsList>();
		list.cars = Cars.Single();
		GarageController garage = Go("Garage").AddComponent<GarageController>();
		garage.basePrice = 500;

		GameObject mp = Go("MP_Connect");
		MP_Connect con = mp.AddComponent<MP_Connect>();
		con.version = "1";
		// These names start with "map_", which is how LevelScene picks the race layout.
		con.maps = new string[] { "map_1", "map_2" };
		con.prefabCars = Cars.Multiplayer();

		GameObject res = Go("Resolution");
		res.AddComponent<ResolutionController>();
		GameObject light = Go("Light");
		light.AddComponent<Light>();
		light.AddComponent<LightController>();
		GameObject notif = Go("Notifications");
		notif.AddComponent<NotificationController>();
		GameObject cam = Go("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<EnableCameraDepthInForward>();

		Activate(services, ui, list.gameObject, garage.gameObject, mp, res, light, notif, cam);
	}

	static void Upgrade(WinUpgradeController w, Transform t)
	{
		w.adsButton = Go("btnAds", t);
		w.level = Txt("level", t);
		w.price = Txt("price", t);
		w.name = Txt("title", t);
		w.imgUpgrade = Img("icon", t);
		w.speedSpr = Spr("speed");
		w.powerSpr = Spr("power");
		w.winchSpr = Spr("winch");
		w.fuelSpr = Spr("fuel");
		w.aboutSpeed = Go("aboutSpeed", t);
		w.aboutPower = Go("aboutPower", t);
		w.aboutWinch = Go("aboutWinch", t);
		w.aboutFuel = Go("aboutFuel", t);
		w.panelSpeed = Go("panelSpeed", t);
		// Every panel has children named "cur" and "next", so Find needs a path such as
		// "panelSpeed/cur" to reach a specific one.
		w.curSpeed = Txt("cur", w.panelSpeed.transform);
		w.upgSpeed = Txt("next", w.panelSpeed.transform);
		w.panelPower = Go("panelPower", t);
		w.curPower = Txt("cur", w.panelPower.transform);
		w.upgPower = Txt("next", w.panelPower.transform);
		w.panelWinch = Go("panelWinch", t);
		w.curWinch = Txt("cur", w.panelWinch.transform);
		w.upgWinch = Txt("next", w.panelWinch.transform);
		w.panelFuel = Go("panelFuel", t);
		w.curFuel = Txt("cur", w.panelFuel.transform);
		w.upgFuel = Txt("next", w.panelFuel.transform);
	}

	static void Level(Transform parent, string scene, int price)
	{
		// Each panel object is named after its scene, for example "level_3" with price 6000.
		LevelPanelController l = Add<LevelPanelController>(scene, parent);
		l.nameScene = scene;
		l.price = price;
		l.record = Txt("record", l.transform);
		l.priceText = Txt("price", l.transform);
		l.bntPlay = Go("btnPlay", l.transform);
		l.btnBuy = Go("btnBuy", l.transform);
	}

	static void DiskTireWindow(Transform u)
	{
		// The row is built as an inactive root and registered as a prefab; it is never activated
		// here, and the window only holds a reference to it.
		GameObject row = Go("itemWheel");
		ItemListWheelsTires it = row.AddComponent<ItemListWheelsTires>();
		it.icon = Img("icon", row.transform);
		it.priceText = Txt("price", row.transform);
		it.buttonBuy = Go("buttonBuy", row.transform);
		Engine.Prefab(row);
		WindowDiskTireController w = Hidden("winDiskTire", u).AddComponent<WindowDiskTireController>();
		w.item = it;
		// The two lists are plain RectTransforms under the hidden window.
		w.listDisk = Rect("listDisk", w.transform);
		w.listTires = Rect("listTires", w.transform);
	}

	static void LootBoxes(Transform u)
	{
		LootBoxController l = Add<LootBoxController>("LootBox", u);
		Transform t = l.transform;
		l.textKeys = Txt("keys", t);
		l.bGetKey = Go("btnGetKey", t);
		l.lootBoxes = new LootBox[5];
		// Five crates, each with an active "close" object and a hidden "open" one.
		for (int i = 0; i < 5; i++) {
			GameObject crate = Go("crate" + i, t);
			l.lootBoxes[i] = new LootBox { open = Hidden("open", crate.transform), close = Go("close", crate.transform) };
		}
		l.rewardPanel = Hidden("rewardPanel", t);
		Transform r = l.rewardPanel.transform;
		l.motion_name = "Motion2f1a3";
		l.UI_Motion = l.rewardPanel.AddComponent<EMOpenCloseMotion>();
		l.rewardGold = Go("rewardGold", r);
		l.textGold = Txt("gold", l.rewardGold.transform);
		l.rewardExp = Go("rewardExp", r);
		l.textExp = Txt("exp", l.rewardExp.transform);
		l.rewardDisk = Go("rewardDisk", r);
		l.textTiresDisks = Txt("name", l.rewardDisk.transform);
		l.diskTireIcon = Img("icon", l.rewardDisk.transform);
		l.notKey = Hidden("notKey", t).AddComponent<EMOpenCloseMotion>();
		l.disks = new Sprite[] { Spr("disk0"), Spr("disk1"), Spr("disk2") };
		l.tires = new Sprite[] { Spr("tire0"), Spr("tire1"), Spr("tire2") };
		l.tiresTruck = new Sprite[] { Spr("truckTire0"), Spr("truckTire1") };
		GameObject[] single = Cars.Single();
		l.cars = single.Select(g => g.GetComponent<CarSettings>()).ToArray();
		// The last single-player car, Truck, is the only entry in the truck list.
		l.trucks = new CarSettings[] { single[single.Length - 1].GetComponent<CarSettings>() };
	}

	static void Multiplayer(Transform u)
	{
		// The multiplayer window is named "MP" and starts hidden.
		UI_Multyplayer m = Hidden("MP", u).AddComponent<UI_Multyplayer>();
		Transform t = m.transform;
		m.countTicketsText = Txt("tickets", t);
		m.notReady = new GameObject[] { Go("notReady", t), Go("notReadyText", t) };
		m.panelPrice = Go("panelPrice", t);
		m.dontHaveTicket = Hidden("noTicket", t);
		m.connecting = Hidden("connecting", t);
		m.error = Hidden("error", t);
	}
}
