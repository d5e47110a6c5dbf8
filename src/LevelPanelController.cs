/*
 * Drives one level's panel in the level list. It shows the buy or play button from the
 * "open"+nameScene flag in ObscuredPrefs and reads the "record"+nameScene key for the record. Buy
 * takes the price from "money", unlocks the level, refreshes the garage money display and, if
 * signed in, sends a cloud save. Play stores the current car's name and index, shows a loading
 * window, then loads the level's scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes; 

public class LevelPanelController : MonoBehaviour {
	
	public Text record;						//Рекорд
	public GameObject bntPlay;				//Кнопка Играть
	public GameObject btnBuy;				//Кнопка купить
	public Text priceText;					//цена
	public int price;						//Цена на уровень
	public string nameScene;				//Имя сцены связанной с этим уровнем

	void OnEnable ()
	{
		priceText.text = "" + price;
		// A level counts as open when its flag is set or its price is zero, so free levels never
		// need buying; the record shows in both branches.
		if(ObscuredPrefs.GetBool("open" + nameScene) || price == 0 )
		{
			btnBuy.SetActive(false);
			bntPlay.SetActive(true);
			record.text = "" + ObscuredPrefs.GetInt("record" + nameScene) + " m.";
		} else {
			btnBuy.SetActive(true);
			bntPlay.SetActive(false);
			record.text = "" + ObscuredPrefs.GetInt("record" + nameScene) + " m.";
		}
	}
	
	public void Buy() {
		AudioController.instance.Play("click");
		// Buying needs money at least equal to the price: 500 money for a 500 level passes and
		// leaves 0. Anything less shows the noMoney panel.
		if(ObscuredPrefs.GetInt("money") >= price)
		{
			if(GoogleAnalyticsV4.instance) GoogleAnalyticsV4.instance.LogEvent ("game", "levelBuy", nameScene,1);
			ObscuredPrefs.SetInt("money",ObscuredPrefs.GetInt("money",0)-price);
			ObscuredPrefs.SetBool("open" + nameScene, true);
			// Saving here stores the deduction and the unlock flag together.
			ObscuredPrefs.Save();
			btnBuy.SetActive(false);
			bntPlay.SetActive(true);
			record.text = "" + ObscuredPrefs.GetInt("record" + nameScene) + " m.";
			// Both the garage text and its money field are refreshed from the stored value so they
			// agree.
			UI_Garage_controller.instance.moneyText.text =  "" + ObscuredPrefs.GetInt("money",0);
			UI_Garage_controller.instance.money = ObscuredPrefs.GetInt("money",0);
			
			//Облачное сохранение
			if(GPS.instance && GPS.instance.Authenticated)
			{
				// The cloud string is exp (default 1) followed by a /1 or /0 flag for levels 2 to
				// 5 in fixed order: exp 3 with only level 2 open gives "3/1/0/0/0".
				GPS.instance.saveString = "" + ObscuredPrefs.GetInt("exp",1);
				if(ObscuredPrefs.GetBool("openlevel_2", false))
				{
					GPS.instance.saveString += "/1";
				} else {
					GPS.instance.saveString += "/0";
				}
				if(ObscuredPrefs.GetBool("openlevel_3", false))
				{
					GPS.instance.saveString += "/1";
				} else {
					GPS.instance.saveString += "/0";
				}
				if(ObscuredPrefs.GetBool("openlevel_4", false))
				{
					GPS.instance.saveString += "/1";
				} else {
					GPS.instance.saveString += "/0";
				}
				if(ObscuredPrefs.GetBool("openlevel_5", false))
				{
					GPS.instance.saveString += "/1";
				} else {
					GPS.instance.saveString += "/0";
				}
				GPS.instance.SaveToCloud();
			}
		} else {
			UI_Garage_controller.instance.noMoney.SetActive(true);
		}

	}
	public void Play()
	{
		//Расчет позиции текущей машины для GArageController
		ObscuredPrefs.SetString("curCarName", CarSettings.instance.name);
		// The index stays 0 if no car in the list matches the current name; if several match, the
		// last one wins.
		ObscuredPrefs.SetInt("currenCar",0);
		for(int i=0; i<CarsList.instance.cars.Length; i++)
		{
			if(CarsList.instance.cars[i].GetComponent<CarSettings>().name == CarSettings.instance.name)
				ObscuredPrefs.SetInt("currenCar",i);
		}
		ObscuredPrefs.Save();
		
		AudioController.instance.Play("click");
		UI_Garage_controller.instance.winLoad.SetActive(true);  		//Активация окна загрузки перед сценой
		// level_1 to level_3 use screens 0 to 2; every other name, level_4 and level_5 included,
		// uses screen 3.
		if(nameScene == "level_1"){
			UI_Garage_controller.instance.loadScreens[0].SetActive(true);
		} else if(nameScene == "level_2"){
			UI_Garage_controller.instance.loadScreens[1].SetActive(true);
		}  else if(nameScene == "level_3"){
			UI_Garage_controller.instance.loadScreens[2].SetActive(true);
		} else {
			UI_Garage_controller.instance.loadScreens[3].SetActive(true);
		}
		
		//Google Analytics
		if(GoogleAnalyticsV4.instance) GoogleAnalyticsV4.instance.LogEvent ("game", "begin", "car " + GarageController.instance.currentCar,1);
		if(GoogleAnalyticsV4.instance) GoogleAnalyticsV4.instance.LogEvent ("game", "level", nameScene,1);
		SceneManager.LoadScene(nameScene);							//Загрузка сцены
	}

	void Update () {
	
	}
}
