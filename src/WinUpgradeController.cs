/*
 * Drives the garage window for one car upgrade: speed, power, winch or fuel, as chosen by
 * UI_Garage_controller.curUpg. Each time the window is enabled, it shows the matching panel with
 * level, price, current value and next-level value. An upgrade can be bought with in-game money
 * through BuyUpgrade, or for a rewarded ad through BuyUpgradeAds, which hands off to UpgradeAds
 * when the ad's finish event fires. Both paths store the new level in ObscuredPrefs under the
 * upgrade name plus the car index, bump a shared task counter, save, and then redraw the panel and
 * the garage. Update shows the ad button only while an ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;
public class WinUpgradeController : MonoBehaviour {
    /// <summary>
    /// Shown or hidden every frame according to ad readiness.
    /// </summary>
    public GameObject adsButton;
    public Text level;
    public Text price;
    /// <summary>
    /// The four about objects and the four panel objects form pairs; only the pair for the current
    /// upgrade is active at any time.
    /// </summary>
    public GameObject aboutSpeed;
    public GameObject aboutPower;
    public GameObject aboutWinch;
    public GameObject aboutFuel;
    public GameObject panelSpeed;
    public GameObject panelFuel;
    public GameObject panelPower;
    public GameObject panelWinch;
    public Text curSpeed;
    public Text upgSpeed;
    public Text curPower;
    public Text upgPower;
    public Text curFuel;
    public Text upgFuel;
    public Text curWinch;
    public Text upgWinch;
    /// <summary>
    /// Shows the icon of the selected upgrade, picked from the four sprites below.
    /// </summary>
    public Image imgUpgrade;
    public Sprite speedSpr;
    public Sprite winchSpr;
    public Sprite fuelSpr;
    public Sprite powerSpr;
    public Text name;
	// Use this for initialization
	void OnEnable () {
        GetCurProgress();
    }
    /// <summary>
    /// First asks the car's CarSettings to reload its upgrade data, so the levels read below match
    /// the car. It then hides all eight objects and turns on only the pair for curUpg. An
    /// unrecognised curUpg leaves everything hidden, with just the name text possibly updated.
    /// </summary>
    void GetCurProgress() {
        RCC_CarControllerV3.instance.gameObject.GetComponent<CarSettings>().GetUpgrade();
        aboutFuel.SetActive(false);
        aboutPower.SetActive(false);
        aboutSpeed.SetActive(false);
        aboutWinch.SetActive(false);
        panelFuel.SetActive(false);
        panelPower.SetActive(false);
        panelSpeed.SetActive(false);
        panelWinch.SetActive(false);
        Debug.Log(UI_Garage_controller.instance.curUpg);
        if (Localisation.instance) {
            name.text = Localisation.instance.GetText(UI_Garage_controller.instance.curUpg);
        }
        switch (UI_Garage_controller.instance.curUpg) {
            
            case "speed":
                imgUpgrade.sprite = speedSpr;
                // The "/20" cap appears here only as display text.
                level.text = Localisation.instance.GetText("level")+" " + GarageController.instance.speedLevel + "/20";
                // The price grows linearly, basePrice * (level + 1). With a basePrice of 1000 at
                // level 3, it reads 4000, the same amount BuyUpgrade charges.
                price.text = string.Empty + (GarageController.instance.basePrice + GarageController.instance.speedLevel * GarageController.instance.basePrice);
                aboutSpeed.SetActive(true);
                panelSpeed.SetActive(true);
                // The current value comes from the live car controller, while the next value is
                // computed from CarSettings.
                curSpeed.text = RCC_CarControllerV3.instance.maxspeed + " km/h";
                // The next level adds 5% of the base per level reached. With baseSpeed 100 and
                // speedLevel 3, this gives 100 + 100 * 0.05 * 4 = 120, and the cast truncates any
                // fraction.
                upgSpeed.text = " " + (int)(CarSettings.instance.baseSpeed + (CarSettings.instance.baseSpeed * (0.05f * (CarSettings.instance.speedLevel + 1)))) + " km/h";
                break;
            case "power":
                imgUpgrade.sprite = powerSpr;
                level.text = Localisation.instance.GetText("level")+" " + GarageController.instance.powerLevel + "/20";
                price.text = string.Empty + (GarageController.instance.basePrice + GarageController.instance.powerLevel * GarageController.instance.basePrice);
                aboutPower.SetActive(true);
                panelPower.SetActive(true);
                // Current power is read from the car controller's engineTorque field.
                curPower.text = RCC_CarControllerV3.instance.engineTorque + " W";
                upgPower.text = " " + (int)(CarSettings.instance.basePower + (CarSettings.instance.basePower * (0.05f * (CarSettings.instance.powerLevel + 1)))) + " W";
                break;
            case "winch":
                imgUpgrade.sprite = winchSpr;
                level.text = Localisation.instance.GetText("level")+" " + GarageController.instance.winchLevel + "/20";
                price.text = string.Empty + (GarageController.instance.basePrice + GarageController.instance.winchLevel * GarageController.instance.basePrice);
                aboutWinch.SetActive(true);
                panelWinch.SetActive(true);
                // The current winch value comes from the Winch singleton rather than the car
                // controller.
                curWinch.text = Winch.instance.power + " H";
                upgWinch.text = " " + (int)(CarSettings.instance.baseWinch + (CarSettings.instance.baseWinch * (0.05f * (CarSettings.instance.winchLevel + 1)))) + " H";
                break;
            case "fuel":
                imgUpgrade.sprite = fuelSpr;
                level.text = Localisation.instance.GetText("level") + " "+GarageController.instance.fuelLevel + "/20";
                price.text = string.Empty + (GarageController.instance.basePrice + GarageController.instance.fuelLevel * GarageController.instance.basePrice);
                aboutFuel.SetActive(true);
                panelFuel.SetActive(true);
                // Current fuel shows the car's fuelMax capacity.
                curFuel.text = RCC_CarControllerV3.instance.fuelMax + " L";
                upgFuel.text = " " + (int)(CarSettings.instance.baseFuel + (CarSettings.instance.baseFuel * (0.05f * (CarSettings.instance.fuelLevel + 1)))) + " L";
                break;
        }
    }

    /// <summary>
    /// Nothing happens unless an ad is ready. The handler is attached before the ad is shown so
    /// that the finish event reaches UpgradeAds.
    /// </summary>
    public void BuyUpgradeAds() {
        AudioController.instance.Play("click");
        if (AdsManager.instance.adsReady) {
            AdsManager.instance.AdsFinished += UpgradeAds;
            AdsManager.instance.ShowRewardedAd();
        }
    }

    /// <summary>
    /// Called by AdsManager.AdsFinished after a rewarded ad, and grants one level of the selected
    /// upgrade with no payment.
    /// </summary>
    void UpgradeAds() {
        if (AdsManager.instance) {
            // Counts rewards given out by the ads manager.
            AdsManager.instance.showReward++;
        }
       
        // Detaching here means a later ad started elsewhere will not grant another upgrade.
        AdsManager.instance.AdsFinished -= UpgradeAds;
        if (GoogleAnalyticsV4.instance) {
            GoogleAnalyticsV4.instance.LogEvent("upgradeAds", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
        }
        switch (UI_Garage_controller.instance.curUpg) {
            case "speed":
                
                // The key is the upgrade name plus the car index, holding level + 1. For speed at
                // level 3 on car 2, "speed2" becomes 4.
                ObscuredPrefs.SetInt("speed"+GarageController.instance.currentCar, GarageController.instance.speedLevel + 1);
                PlusUpgradeTask();
                break;
            case "power":
               
                ObscuredPrefs.SetInt("power" + GarageController.instance.currentCar, GarageController.instance.powerLevel + 1);
                PlusUpgradeTask();
                break;
            case "winch":
               
                ObscuredPrefs.SetInt("winch" + GarageController.instance.currentCar, GarageController.instance.winchLevel + 1);
                PlusUpgradeTask();
                break;
            case "fuel":
                
                ObscuredPrefs.SetInt("fuel" + GarageController.instance.currentCar, GarageController.instance.fuelLevel + 1);
                PlusUpgradeTask();
                break;
        }
        // Saves first, then redraws this panel and has GarageController reload upgrades from the
        // new stored levels.
        ObscuredPrefs.Save();
        GetCurProgress();
        GarageController.instance.GetUpgrade();
    }

    /// <summary>
    /// Charges the same basePrice * (level + 1) shown on the panel. UI_Garage_controller.Buy
    /// reports whether the money was enough. On failure no level is stored, but the save and
    /// refresh below still run.
    /// </summary>
    public void BuyUpgrade() {
        AudioController.instance.Play("click");
        switch (UI_Garage_controller.instance.curUpg) {
            case "speed":
                if (UI_Garage_controller.instance.Buy(GarageController.instance.basePrice + GarageController.instance.speedLevel * GarageController.instance.basePrice)) {
                    ObscuredPrefs.SetInt("speed"+GarageController.instance.currentCar, GarageController.instance.speedLevel + 1);
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }

                    PlusUpgradeTask();

                }
                else {
                    // Shows the not-enough-money popup and leaves the level unchanged.
                    UI_Garage_controller.instance.noMoney.SetActive(true);
                }
                break;
            case "power":
                if (UI_Garage_controller.instance.Buy(GarageController.instance.basePrice + GarageController.instance.powerLevel * GarageController.instance.basePrice)) {
                    ObscuredPrefs.SetInt("power" + GarageController.instance.currentCar, GarageController.instance.powerLevel + 1);
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }

                    PlusUpgradeTask();
                }
                else {
                    UI_Garage_controller.instance.noMoney.SetActive(true);
                }
                break;
            case "winch":
                if (UI_Garage_controller.instance.Buy(GarageController.instance.basePrice + GarageController.instance.winchLevel * GarageController.instance.basePrice)) {
                    ObscuredPrefs.SetInt("winch"+ GarageController.instance.currentCar, GarageController.instance.winchLevel + 1);
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }

                    PlusUpgradeTask();
                }
                else {
                    UI_Garage_controller.instance.noMoney.SetActive(true);
                }
                break;
            case "fuel":
                if (UI_Garage_controller.instance.Buy(GarageController.instance.basePrice + GarageController.instance.fuelLevel * GarageController.instance.basePrice)) {
                    ObscuredPrefs.SetInt("fuel" + GarageController.instance.currentCar, GarageController.instance.fuelLevel + 1);
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }

                    PlusUpgradeTask();
                }
                else {
                    UI_Garage_controller.instance.noMoney.SetActive(true);
                }
                break;
        }
        ObscuredPrefs.Save();
        GetCurProgress();
        GarageController.instance.GetUpgrade();
    }
    /// <summary>
    /// Adds one to a shared upgrade counter that starts from 0 when absent, and saves at once. Both
    /// purchase paths call it once per upgrade granted.
    /// </summary>
    void PlusUpgradeTask() {
        int upgTask = ObscuredPrefs.GetInt("upgradeTaskprogress", 0);
        ObscuredPrefs.SetInt("upgradeTaskprogress", upgTask + 1);
        ObscuredPrefs.Save();
    }
	// Update is called once per frame
	void Update () {
        // Polling each frame keeps the ad button in step with ad availability without any event.
        adsButton.SetActive(AdsManager.instance.adsReady);
	}
}
