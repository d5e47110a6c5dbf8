/*
 * Spawns the selected car in the garage and shows its four upgrade levels. Awake loads the car
 * index before Start instantiates that prefab, and GetUpgrade refreshes the UI rows and then the
 * spawned car, so it needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GarageController : MonoBehaviour {
	public static GarageController instance;
	public int currentCar;
	public int basePrice;
	CarSettings car;

	/// <summary>
	/// Each level is read from prefs on every access, keyed by stat name plus car index, e.g.
	/// "speed3" for car 3.
	/// </summary>
	public int speedLevel { get { return ObscuredPrefs.GetInt ("speed" + currentCar); } }
	public int powerLevel { get { return ObscuredPrefs.GetInt ("power" + currentCar); } }
	public int winchLevel { get { return ObscuredPrefs.GetInt ("winch" + currentCar); } }
	public int fuelLevel { get { return ObscuredPrefs.GetInt ("fuel" + currentCar); } }

	void Awake()
	{
		instance = this;
		currentCar = ObscuredPrefs.GetInt ("currenCar");
	}

	void Start()
	{
		car = Instantiate (CarsList.instance.cars [currentCar], transform.position, transform.rotation).GetComponent<CarSettings>();
		UI_Garage_controller.instance.carName.text = car.name;
		GetUpgrade ();
	}

	public void GetUpgrade()
	{
		UI_Garage_controller ui = UI_Garage_controller.instance;
		ShowLevel (speedLevel, ui.speedLevel, ui.speedProgress, ui.speedPrice);
		ShowLevel (powerLevel, ui.powerLevel, ui.powerProgress, ui.powerPrice);
		ShowLevel (winchLevel, ui.winchLevel, ui.winchProgress, ui.winchPrice);
		ShowLevel (fuelLevel, ui.fuelLevel, ui.fuelProgress, ui.fuelPrice);
		car.GetUpgrade ();
	}

	/// <summary>
	/// The bar fills in twentieths and the price grows linearly: level 4 with basePrice 500 gives
	/// fill 0.2 and price 2500.
	/// </summary>
	void ShowLevel(int level, Text text, Image progress, Text price)
	{
		text.text = "" + level;
		progress.fillAmount = level / 20f;
		price.text = "" + basePrice * (level + 1);
	}
}
