/*
 * Builds the car prefabs on first request and caches them in static fields, so every later call
 * returns the same array. Car assembles each vehicle from a collider, a rigidbody, the controller,
 * the settings, a winch with a rope, four wheel colliders and a per-car wheel model. Multiplayer
 * cars also get the two network components and are registered in PhotonNetwork.PrefabCache under
 * their object names. Every built object is passed through Engine.Prefab, and its result is what
 * the arrays hold.
 */
using UnityEngine;
using static Build;

/// <summary>The car prefabs, built once: prefabs live outside the scenes and survive scene loads.</summary>
public static class Cars
{
	/// <summary>
	/// Both arrays stay null until their first request and are never rebuilt after that.
	/// </summary>
	static GameObject[] single, multi;

	public static GameObject[] Single()
	{
		if (single == null)
			single = new GameObject[] { Car("Jeep", "Jeep", 100f, 300f, false), Car("Truck", "Truck", 80f, 400f, false) };
		return single;
	}

	public static GameObject[] Multiplayer()
	{
		if (multi == null) {
			// Registration sits inside the null check, so each car is added to the cache once,
			// under keys such as "JeepMP".
			multi = new GameObject[] { Car("JeepMP", "Jeep", 100f, 300f, true), Car("TruckMP", "Truck", 80f, 400f, true) };
			foreach (GameObject g in multi)
				PhotonNetwork.PrefabCache[g.name] = g;
		}
		return multi;
	}

	/// <summary>
	/// name becomes the object name and carName goes to CarSettings; speed and power feed both the
	/// controller and the settings' base values.
	/// </summary>
	static GameObject Car(string name, string carName, float speed, float power, bool mp)
	{
		GameObject g = Go(name);
		g.tag = "Player";
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(4f, 2f, 2f);
		g.AddComponent<Rigidbody>();
		// the car controller with designer values
		RCC_CarControllerV3 rcc = g.AddComponent<RCC_CarControllerV3>();
		rcc.maxspeed = speed;
		rcc.engineTorque = power;
		rcc.fuelMax = 100f;
		rcc.fuel = 100f;
		CarSettings cs = g.AddComponent<CarSettings>();
		cs.name = carName;
		cs.baseSpeed = speed;
		cs.basePower = power;
		cs.baseWinch = 1000f;
		cs.baseFuel = 100f;
		// winch: rope from a point at the front
		Winch w = g.AddComponent<Winch>();
		w.beginWinch = Go("winchPoint", g.transform).transform;
		w.beginWinch.localPosition = new Vector3(2f, 1f, 0f);
		w.winch = Add<LineRenderer>("rope", g.transform);
		// wheels: right and left colliders, the wheel model spawned on each
		WheelsTiresCarController wt = g.AddComponent<WheelsTiresCarController>();
		// Right-side wheels sit at z = -1 and left-side wheels at z = +1, with front wheels at x =
		// 1.5 and rear wheels at x = -1.5.
		wt.wheels = new Transform[] { Wheel("wheelFR", g, 1.5f, -1f), Wheel("wheelRR", g, -1.5f, -1f) };
		wt.wheelsLeft = new Transform[] { Wheel("wheelFL", g, 1.5f, 1f), Wheel("wheelRL", g, -1.5f, 1f) };
		// A separate wheel model is built for each car, for example "JeepWheel" and "JeepMPWheel".
		wt.wheel = WheelModel(name + "Wheel");
		wt.s = 1f;
		if (mp) {
			g.AddComponent<PhotonView>();
			g.AddComponent<MP_Sync>();
		}
		return Engine.Prefab(g);
	}

	static Transform Wheel(string name, GameObject car, float x, float z)
	{
		GameObject w = Go(name, car.transform);
		w.transform.localPosition = new Vector3(x, 0.5f, z);
		w.AddComponent<WheelCollider>();
		return w.transform;
	}

	static GameObject WheelModel(string name)
	{
		GameObject g = Go(name);
		DiskTire dt = g.AddComponent<DiskTire>();
		// Three disk and three tire variants are made, each starting hidden, each with a
		// placeholder icon such as "JeepWheelDisk0".
		dt.disks = new GameObject[3];
		dt.tires = new GameObject[3];
		dt.iconsDisks = new Sprite[3];
		dt.iconsTires = new Sprite[3];
		for (int i = 0; i < 3; i++) {
			dt.disks[i] = Hidden("disk" + i, g.transform);
			dt.tires[i] = Hidden("tire" + i, g.transform);
			dt.iconsDisks[i] = Spr(name + "Disk" + i);
			dt.iconsTires[i] = Spr(name + "Tire" + i);
		}
		return Engine.Prefab(g);
	}
}
