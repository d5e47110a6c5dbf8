/*
 * Turns the saved upgrade levels of the current car into its controller's top speed, torque and
 * fuel and its winch power; Start registers only a car that is not a bot as instance.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CarSettings : MonoBehaviour {
	public string name;
	public float baseSpeed, basePower, baseWinch, baseFuel;
	public int speedLevel, powerLevel, winchLevel, fuelLevel;
	public float fuelMax;
	public static CarSettings instance;

	void Start()
	{
		if (!GetComponent<RCC_CarControllerV3>().isBot)
			instance = this;
	}

	public void GetUpgrade()
	{
		int car = ObscuredPrefs.GetInt ("currenCar");
		speedLevel = ObscuredPrefs.GetInt ("speed" + car);
		powerLevel = ObscuredPrefs.GetInt ("power" + car);
		winchLevel = ObscuredPrefs.GetInt ("winch" + car);
		fuelLevel = ObscuredPrefs.GetInt ("fuel" + car);
		RCC_CarControllerV3 rcc = GetComponent<RCC_CarControllerV3>();
		// Each level adds five percent of the base value: a base of 100 at level 4 gives 100 + 100
		// * 0.2 = 120.
		rcc.maxspeed = baseSpeed + baseSpeed * (0.05f * speedLevel);
		rcc.engineTorque = basePower + basePower * (0.05f * powerLevel);
		fuelMax = baseFuel + baseFuel * (0.05f * fuelLevel);
		rcc.fuelMax = fuelMax;
		rcc.fuel = fuelMax;
		GetComponent<Winch>().power = baseWinch + baseWinch * (0.05f * winchLevel);
	}
}
