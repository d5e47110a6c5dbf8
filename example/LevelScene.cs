/*
 * Builds a level or race scene by name: services, the car list, the HUD and result UI, the race UI
 * for "map_" names, touch controls, the level controller, the world, a track generator for level_4
 * and level_5, and the race mode. Every root is created inactive, collected in a list and
 * activated together at the end. UI is built before MpUI because the race UI reuses the result
 * objects that UI creates. Effect and block prefabs are cached in static fields on first use and
 * shared by later builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The level scenes "level_1".."level_5" and the race maps "map_1", "map_2".</summary>
public static class LevelScene
{
	/// <summary>
	/// Created on first use and kept for later builds.
	/// </summary>
	static GameObject explosion, fuelEffect;
	static Block[] blocks, oldBlocks;
	static Block finishBlock, oldFinishBlock;

	public static void Build(string name)
	{
		bool mp = name.StartsWith("map_");
		List<GameObject> roots = new List<GameObject> { Services() };
		GameObject cars = Go("CarsList");
		cars.AddComponent<CarsList>().cars = Cars.Single();
		roots.Add(cars);
		UI_Controller ui = UI();
		roots.Add(ui.gameObject);
		// MpUI runs after UI because it hangs its panels under UI's mpResult.
		if (mp)
			roots.Add(MpUI(ui).gameObject);
		roots.Add(Controls());
		roots.Add(Level());
		roots.AddRange(World());
		// level_4 uses the new generator and level_5 the old one.
		if (name == "level_4")
			roots.Add(Generator(false));
		if (name == "level_5")
			roots.Add(Generator(true));
		if (mp)
			roots.Add(Mode());
		// Roots are switched on in list order, so services come first.
		Activate(roots.ToArray());
	}

	/// <summary>
	/// Sets the world position rather than the local one, so children are placed in world
	/// coordinates too; roots sit at the origin until moved.
	/// </summary>
	static GameObject At(GameObject g, float x, float y = 0f, float z = 0f)
	{
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.center = center;
		c.size = size;
		return c;
	}

	/// <summary>
	/// The shared prefab is created only when cache is still null; later calls return it unchanged.
	/// </summary>
	static GameObject Effect(ref GameObject cache, string name)
	{
		if (cache == null) {
			cache = Go(name);
			cache.AddComponent<ParticleSystem>();
			Engine.Prefab(cache);
		}
		return cache;
	}

	// the HUD, pause and result screens; the race's result panel lives here too
	static UI_Controller UI()
	{
		GameObject g = Go("UI");
		UI_Controller u = g.AddComponent<UI_Controller>();
		u.HUD = Go("HUD", g.transform);
		Transform hud = u.HUD.transform;
		u.fuel = Txt("fuelText", hud);
		u.dist = Txt("dist", hud, "0 m.");
		u.hudRec = Txt("hudRec", hud);
		u.ArrowSpeed = Go("ArrowSpeed", hud).AddComponent<RectTransform>();
		u.ArrowFuel = Go("ArrowFuel", hud).AddComponent<RectTransform>();
		u.buttonWinch = Go("winch", hud);
		u.buttonWinchClose = Hidden("winchClose", hud);
		u.lowFuel = Hidden("lowFuel", hud);
		Transform pause = Hidden("pause", g.transform).transform;
		u.btnRot = Img("btnRot", pause);
		u.btnGas = Img("btnGas", pause);
		u.go_pauseBtnRestart = Go("pauseRestart", pause);
		u.result = Hidden("result", g.transform);
		Transform res = u.result.transform;
		u.whyEnd = Txt("whyEnd", res);
		u.curResult = Txt("curResult", res);
		u.curRecord = Txt("curRecord", res);
		u.sumDist = Txt("sumDist", res);
		u.reward = Txt("reward", res);
		u.rewardExp = Txt("rewardExp", res);
		u.btnX2 = Go("x2", res);
		u.btnCheck = Go("continue", res);
		// A single-element array holding the result window's motion.
		u.winAnim = new EMOpenCloseMotion[] { Add<EMOpenCloseMotion>("resultWindow", res) };
		u.Loading = Hidden("loadScreen", g.transform);
		u.exp = Effect(ref explosion, "explosion");
		u.go_mp = Hidden("mpResult", g.transform);
		// places is an active child of the hidden mpResult, so it shows only when mpResult is
		// opened.
		u.go_result = Go("places", u.go_mp.transform);
		u.go_timeExpired = Hidden("timeExpired", u.go_mp.transform);
		Transform rw = Go("rewards", u.go_result.transform).transform;
		// Index 0 is money and index 1 is experience, for both players.
		u.MyReward = new Text[] { Txt("myMoney", rw), Txt("myExp", rw) };
		u.EnemyReward = new Text[] { Txt("enemyMoney", rw), Txt("enemyExp", rw) };
		return u;
	}

	// the race's waiting, countdown, distance bars and action panels; its result is UI's mpResult
	static MP_UI MpUI(UI_Controller ui)
	{
		GameObject g = Go("MP");
		MP_UI m = g.AddComponent<MP_UI>();
		m.go_WaitPlayer = Hidden("waitPlayer", g.transform);
		m.go_HUD = Hidden("mpHUD", g.transform);
		Transform hud = m.go_HUD.transform;
		m.sliderMe = Add<Slider>("sliderMe", hud);
		m.sliderEnemy = Add<Slider>("sliderEnemy", hud);
		m.txt_SliderMe = Txt("distMe", hud);
		m.txt_SliderEnemy = Txt("distEnemy", hud);
		m.txt_DistMax = Txt("distMax", hud);
		m.go_connect = Hidden("connect", g.transform);
		m.go_DontHaveTicket = Hidden("noTicket", g.transform);
		m.go_Timer = Hidden("timer", g.transform);
		// Twenty-six hidden timer objects, named t0 to t25.
		m.gos_TimerCount = new GameObject[26];
		for (int i = 0; i < m.gos_TimerCount.Length; i++)
			m.gos_TimerCount[i] = Hidden("t" + i, m.go_Timer.transform);
		m.go_ActionEnemy = Hidden("actionEnemy", g.transform).AddComponent<EMOpenCloseMotion>();
		m.gos_ActionEnemy = new GameObject[5];
		for (int i = 0; i < m.gos_ActionEnemy.Length; i++)
			m.gos_ActionEnemy[i] = Hidden("action" + i, m.go_ActionEnemy.transform);
		// No separate race result panel is made: the race UI points at UI's mpResult, and its win,
		// defeat and restart panels go under it.
		m.go_Result = ui.go_mp;
		Transform res = m.go_Result.transform;
		m.go_Result_Win = Hidden("win", res);
		m.go_Result_Defeat = Hidden("defeat", res);
		m.go_x2 = Hidden("mpX2", res);
		m.go_Restart = Hidden("restartAsk", res);
		m.go_Restart_NO = Hidden("restartNo", res);
		m.countTicketsText = Txt("tickets", res);
		Transform places = ui.go_result.transform;
		m.txt_placeName_1 = Txt("placeName1", places);
		m.txt_placeTime_1 = Txt("placeTime1", places);
		m.txt_placeName_2 = Txt("placeName2", places);
		m.txt_placeTime_2 = Txt("placeTime2", places);
		// The parent of myMoney is the "rewards" object, so both reward names sit next to the
		// reward texts.
		m.txt_rewardName_1 = Txt("rewardName1", ui.MyReward[0].transform.parent);
		m.txt_rewardName_2 = Txt("rewardName2", ui.MyReward[0].transform.parent);
		return m;
	}

	// touch buttons: layout 1 gas and brake, layout 2 also left and right
	static GameObject Controls()
	{
		GameObject g = Go("Controls");
		MobileInputController m = g.AddComponent<MobileInputController>();
		m.type1 = Go("type1", g.transform);
		m.type2 = Go("type2", g.transform);
		m.gas = Add<RCC_UIController>("gas", m.type1.transform);
		m.brake = Add<RCC_UIController>("brake", m.type1.transform);
		m.gas1 = Add<RCC_UIController>("gas1", m.type2.transform);
		m.brake1 = Add<RCC_UIController>("brake1", m.type2.transform);
		m.left = Add<RCC_UIController>("left", m.type2.transform);
		m.right = Add<RCC_UIController>("right", m.type2.transform);
		return g;
	}

	// start points and finish, measured along +x
	static GameObject Level()
	{
		GameObject g = Go("level");
		LevelController l = g.AddComponent<LevelController>();
		// The second start point is 5 units along z, the same lane as the bot checkpoints in Mode.
		l.resp = At(Go("resp", g.transform), 0f, 1f).transform;
		l.resp_2 = At(Go("resp_2", g.transform), 0f, 1f, 5f).transform;
		// The finish is 500 units along x, where the endArea zone also sits.
		l.finish = At(Go("finish", g.transform), 500f, 1f).transform;
		return g;
	}

	static List<GameObject> World()
	{
		List<GameObject> w = new List<GameObject>();
		// camera at the side, behind the track
		GameObject cam = At(Go("Camera"), 0f, 5f, -20f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<EnableCameraDepthInForward>();
		w.Add(cam);
		// light and weather
		GameObject light = Go("dirLight");
		Light l = light.AddComponent<Light>();
		light.AddComponent<LightController>();
		WeatherManager wm = Go("weather").AddComponent<WeatherManager>();
		wm.dirLight = l;
		wm.setFog = true;
		wm.distActivFog = 300f;
		wm.weathers = new Weather[] {
			new Weather { sky = Mat("skySunny"), skyColor = Color.white, fogColor = Color.white, fogEnd = 500f, lightRot = new Vector3(50f, -30f, 0f) },
			new Weather { sky = Mat("skyCloudy"), skyColor = Color.gray, fogColor = Color.gray, fogEnd = 200f, lightRot = new Vector3(30f, 60f, 0f), lightInt = 0.6f, lightColor = Color.gray }
		};
		w.Add(light);
		w.Add(wm.gameObject);
		// ground: wide and low, so taps from the camera hit it
		GameObject ground = Go("ground");
		ground.tag = "ground";
		// Centred at x = 500 and 2000 wide, the box spans x -500 to 1500, with its top surface at
		// y = 0.
		Box(ground, new Vector3(500f, -1f, 0f), new Vector3(2000f, 2f, 50f));
		w.Add(ground);
		// zones
		w.Add(Zone("checkpoint", 150f));
		GameObject fall = Zone("fall", 300f, -10f);
		// Fall zone sits 10 units below the track at x = 300.
		fall.GetComponent<CheckPoint>().Fall = true;
		w.Add(fall);
		GameObject end = Zone("endArea", 500f);
		end.GetComponent<CheckPoint>().EndArea = true;
		end.GetComponent<CheckPoint>().isFinish = true;
		w.Add(end);
		// Both cans share one fuel effect prefab through the fuelEffect cache.
		w.Add(FuelCan("fuel1", 100f));
		w.Add(FuelCan("fuel2", 250f));
		w.Add(Prop());
		GameObject dirt = At(Go("dirt"), 200f);
		Box(dirt, Vector3.zero, new Vector3(20f, 2f, 10f));
		dirt.AddComponent<Dirt>();
		w.Add(dirt);
		// collision spheres following their anchors, and a stray one to be removed
		GameObject col = Go("collision");
		CollisionController cc = col.AddComponent<CollisionController>();
		cc.s1 = Sphere("sphere1", col.transform).transform;
		cc.s2 = Sphere("sphere2", col.transform).transform;
		cc.p1 = At(Go("anchor1", col.transform), 10f, 2f).transform;
		cc.p2 = At(Go("anchor2", col.transform), 20f, 2f).transform;
		w.Add(col);
		// With no parent the stray sphere becomes a root of its own, inactive until Activate.
		w.Add(Sphere("straySphere", null));
		return w;
	}

	/// <summary>
	/// With a parent the zone is an active child; either way At places it at world coordinates and
	/// it gets a 4 by 10 by 20 trigger box.
	/// </summary>
	static GameObject Zone(string name, float x, float y = 1f, float z = 0f, Transform parent = null)
	{
		GameObject g = At(Go(name, parent), x, y, z);
		Box(g, Vector3.zero, new Vector3(4f, 10f, 20f));
		g.AddComponent<CheckPoint>();
		return g;
	}

	static GameObject FuelCan(string name, float x)
	{
		GameObject g = At(Go(name), x, 1f);
		Box(g, Vector3.zero, Vector3.one);
		g.AddComponent<FuelController>().fullFuel = Effect(ref fuelEffect, "fuelEffect");
		return g;
	}

	// breakable prop, put back by DynamicObj
	static GameObject Prop()
	{
		GameObject g = At(Go("prop"), 60f, 1f);
		DestController d = g.AddComponent<DestController>();
		d.destr = g.AddComponent<ParticleSystem>();
		d.mr = g.AddComponent<MeshRenderer>();
		d.mc = g.AddComponent<MeshCollider>();
		d.audio = g.AddComponent<AudioSource>();
		d.d = Clip("break");
		g.AddComponent<DynamicObj>();
		g.AddComponent<Rigidbody>();
		return g;
	}

	static GameObject Sphere(string name, Transform parent)
	{
		GameObject g = Go(name, parent);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<sphereContr>();
		return g;
	}

	// level_4 and level_5: the generated track
	static GameObject Generator(bool old)
	{
		GameObject g = Go(old ? "generatorOld" : "generator");
		Transform start = At(Go("startPoint", g.transform), 50f).transform;
		// The first generator build creates both block sets and both finish blocks, whichever
		// generator was asked for.
		if (blocks == null) {
			blocks = Blocks("block", 12);
			oldBlocks = Blocks("oldBlock", 7);
			finishBlock = MakeBlock("blockFinish", 0f, 0f);
			oldFinishBlock = MakeBlock("oldBlockFinish", 0f, 0f);
		}
		if (old) {
			GenerationOldLevel o = g.AddComponent<GenerationOldLevel>();
			o.blocks = oldBlocks;
			o.finish = oldFinishBlock;
			// Both track ends start at the same point, x = 50.
			o.pointLeft = o.pointRight = start;
		} else {
			GenarationLevel n = g.AddComponent<GenarationLevel>();
			n.blocks = blocks;
			n.finish = finishBlock;
			n.pointLeft = n.pointRight = start;
		}
		return g;
	}

	static Block[] Blocks(string name, int count)
	{
		Block[] b = new Block[count];
		for (int i = 0; i < count; i++)
			b[i] = MakeBlock(name + i, (i % 3) * 2f, (i % 4) * 3f - 3f);
		return b;
	}

	static Block MakeBlock(string name, float left, float right)
	{
		GameObject g = Go(name);
		g.tag = "ground";
		// The 100-wide box matches the end points at x = -50 and +50, with its top at y = 0.
		Box(g, new Vector3(0f, -1f, 0f), new Vector3(100f, 2f, 50f));
		Block b = g.AddComponent<Block>();
		b.pointLeft = At(Go("pointLeft", g.transform), -50f, left).transform;
		b.pointRight = At(Go("pointRight", g.transform), 50f, right).transform;
		Engine.Prefab(g);
		return b;
	}

	// the race: the bot's checkpoints
	static GameObject Mode()
	{
		GameObject g = Go("mpMode");
		MP_Mode m = g.AddComponent<MP_Mode>();
		// Bot checkpoints at x = 150 and 350, on the z = 5 lane, are children of the mode object.
		m.enemyCheckpoints = new CheckPoint[] { Zone("botCheckpoint1", 150f, 1f, 5f, g.transform).GetComponent<CheckPoint>(), Zone("botCheckpoint2", 350f, 1f, 5f, g.transform).GetComponent<CheckPoint>() };
		return g;
	}
}
