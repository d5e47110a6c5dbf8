using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;

public class UI_Garage_controller : MonoBehaviour {
	public Text fuelLevel, winchLevel, speedLevel, powerLevel;
	public Image winchProgress, fuelProgress, powerProgress, speedProgress;
	public Text fuelPrice, winchPrice, speedPrice, powerPrice;
	public Text carName;
	public static UI_Garage_controller instance;
	public GameObject winUpgrade, winColor, winMain, winCars, winLevels, winLoad, winRate, noMoney;
	[SerializeField]
	public Text moneyText, expText, recordText;
	public ObscuredInt money = 0;
	[HideInInspector]
	public ObscuredInt exp = 0;
	ObscuredInt record = 0;
	public GameObject lockCar;
	public Text priceCar;
	public GameObject panelUpg;
	public GameObject btnPlay;
	public Text sumDistance;

	public Text price, textPriceMaps;

	public GameObject[] loadScreens;

	public GameObject btnDisableAds, btnUnlockMaps;

	public GameObject btnSignIn, btnSignOut;

	public void Restore()
	{
		IAPManager.instance.RestorePurchases ();
	}

	public void Buy()
	{
		IAPManager.instance.OnPurchaseClicked ("Cars");
	}

	public void BuyUnlockMaps()
	{
		IAPManager.instance.OnPurchaseClicked ("Maps");
	}

	public void BuyDisableAds()
	{
		IAPManager.instance.OnPurchaseClicked ("disableads");
	}

	public void Click()
	{
		AudioController.instance.Play("click");
	}

	public void Lang()
	{
		SmartLocalization.Localisation.instance.ChoseLang();
	}

	public void Rate()
	{
		#if UNITY_ANDROID
		Application.OpenURL("market://details?id=com.example.hc");
		#elif UNITY_IPHONE
		#endif
	}

	public void OurGames()
	{
		#if UNITY_ANDROID
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Games");	
		#elif UNITY_IPHONE
		#endif
	}

	public void Exit()
	{
		Application.Quit();
	}

	[HideInInspector]
	public string curUpg;
	[SerializeField]
	public EMOpenCloseMotion upgAnim;

	void Awake()
	{
		instance = this;
		money = ObscuredPrefs.GetInt("money", 0);
		exp = ObscuredPrefs.GetInt("exp", 0);
		record = ObscuredPrefs.GetInt("record", 0);
		ObscuredPrefs.Save();
		expText.text = string.Empty + exp;
		recordText.text = string.Empty + record + " m.";
		sumDistance.text = string.Empty +ObscuredPrefs.GetInt("sumDist", 0) + " m.";
		int i = ObscuredPrefs.GetInt ("openMenu", 0);
		i++;
		if (i == 4)
			winRate.SetActive (true);
		ObscuredPrefs.SetInt ("openMenu", i);
		ObscuredPrefs.Save ();
		if((bool)GPS.instance && GPS.instance.Authenticated)
		{
			btnSignIn.SetActive(false);
			btnSignOut.SetActive (true);
		}
	}

	public void FreeMoney()
	{
		if (AdsManager.instance.adsReady) {
			AdsManager.instance.AdsFinished += new System.Action(GetFreeMoney);
			AdsManager.instance.ShowRewardedAd();
		}
	}

	public void SignIn()
	{
		if (!GPS.instance.Authenticated) {
			GPS.instance.login ();
		}
	}

	public void SignOut()
	{
		if (GPS.instance.Authenticated) {
			GPS.instance.logout ();
		}
	}

	public void OpenSocial(string id)
	{
		switch(id)
	{
	case "vk":
		Application.OpenURL ("https://vk.com/samplegames");
		break;
	case "fb":
		Application.OpenURL ("https://www.facebook.com/samplegames/?ref=bookmarks");
			break;
		case "gp":
			Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Games");
			break;
		case "inst":
			Application.OpenURL ("https://www.instagram.com/samplegames");
			break;
		}
	}

	void GetFreeMoney()
	{
		AdsManager.instance.AdsFinished -= new System.Action(GetFreeMoney);
		if((bool)AdsManager.instance)
		AdsManager.instance.showReward++;
		ObscuredPrefs.SetInt("money", (int)money + 2000);
		ObscuredPrefs.Save();
			if((bool)GoogleAnalyticsV4.instance)
		GoogleAnalyticsV4.instance.LogEvent("game", "freeMoney", "car " + GarageController.instance.currentCar, 1);
		money = ObscuredPrefs.GetInt("money", 0);

	}

	public bool Buy(int price)
	{
		money = ObscuredPrefs.GetInt("money", 0);
		if(price <= (int)money)
		{
			ObscuredPrefs.SetInt("money", (int)money - price);
			ObscuredPrefs.Save();
			money = ObscuredPrefs.GetInt("money", 0);
			return true;
		}
		return false;
	}

	void Update()
	{
		moneyText.text = string.Empty + money;
	}

	public void OpenWinUpgrade(string upgr)
	{
		AudioController.instance.Play("click");
		curUpg = upgr;
		Debug.Log (curUpg);
		if (upgr == "color") {
			winColor.SetActive (true);
			winCars.SetActive (false);
		} else {
			winUpgrade.SetActive (true);
			upgAnim.Open ("Motione8909");
		}
	}
}
