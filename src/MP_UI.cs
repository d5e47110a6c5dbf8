/*
 * Holds the multiplayer race UI and shows the states that MP_Mode and MP_Sync drive. Awake
 * publishes the static instance. Start sizes both progress sliders to the spawn-to-finish distance
 * and shows the stored ticket count. viewTimer and viewAction each turn on the single child
 * matching an index. The two ad methods grant tickets or a doubled reward, then show a rewarded
 * ad.
 */
using UnityEngine;
using UnityEngine.UI;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class MP_UI : MonoBehaviour {
    // Use this for initialization
    public static MP_UI instance;
    public GameObject go_WaitPlayer;
    public GameObject go_HUD;
	public GameObject go_connect;
	public GameObject go_x2;
	public GameObject go_DontHaveTicket;

    public GameObject go_Timer;
    public GameObject[] gos_TimerCount;


    public EMOpenCloseMotion go_ActionEnemy;
    public GameObject[] gos_ActionEnemy;
    public Slider sliderMe;
    public Slider sliderEnemy;
	public Text txt_SliderMe;
	public Text txt_SliderEnemy;
	public Text txt_DistMax;
	private float distMax;
    public GameObject go_Result;
    public GameObject go_Result_Win;
    public GameObject go_Result_Defeat;

	public Text txt_placeName_1;
	public Text txt_placeName_2;
	public Text txt_placeTime_1;
	public Text txt_placeTime_2;
	public Text txt_rewardName_1;
	public Text txt_rewardName_2;
    public GameObject go_Restart;
    public GameObject go_Restart_NO;

    public Text countTicketsText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
		// The bar range is the distance from spawn to the finish along x, as the cars' progress is.
		distMax = LevelController.instance.finish.position.x - LevelController.instance.resp.transform.position.x;
		txt_DistMax.text = "" + Mathf.RoundToInt (distMax);
		sliderEnemy.maxValue = distMax;
		sliderMe.maxValue = distMax;

		countTicketsText.text = "" + ObscuredTypes.ObscuredPrefs.GetInt ("tickets", 3);
    }

	public void GetTicketAds()
	{
		if (AdsManager.instance && AdsManager.instance.adsReady) {
			
			var num = ObscuredTypes.ObscuredPrefs.GetInt ("tickets", 3);
			// Two tickets are added and saved before the ad is shown. The default of 3 matches
			// click_NextRace.
			countTicketsText.text = "" + (num = num + 2);
			ObscuredTypes.ObscuredPrefs.SetInt ("tickets", num);
			ObscuredTypes.ObscuredPrefs.Save ();
			AdsManager.instance.ShowRewardedAd ();
		}
	}
	public void GetX2Reward()
	{
		if (AdsManager.instance && AdsManager.instance.adsReady) {
			
			// With myReward at 300 this shows 3000 and 600. The extra grant adds 1500 money and
			// 300 exp, the same amount as the first.
			UI_Controller.instance.MyReward [0].text =  "" + MP_Mode.instance.myReward*10 ;
			UI_Controller.instance.MyReward [1].text =  "" + MP_Mode.instance.myReward*2 ;
			var money = ObscuredTypes.ObscuredPrefs.GetInt("money", 0);
			var exp = ObscuredTypes.ObscuredPrefs.GetInt("exp", 0);
			ObscuredTypes.ObscuredPrefs.SetInt("money", money+MP_Mode.instance.myReward*5);
			ObscuredTypes.ObscuredPrefs.SetInt("exp", exp+MP_Mode.instance.myReward);
			ObscuredTypes.ObscuredPrefs.Save();
			go_x2.SetActive (false);
			AdsManager.instance.ShowRewardedAd ();
		}
	}

    void Update() {

    }

    public void viewAction(int num)
    {
        go_ActionEnemy.gameObject.SetActive(true);
        go_ActionEnemy.Open ("Motiona8d41");

        // Exactly one entry is active when num is in range, and any other num hides them all.
        for (int i = 0; i < gos_ActionEnemy.Length; i++)
        {
            if (num == i)
                gos_ActionEnemy[i].SetActive(true);
            else
                gos_ActionEnemy[i].SetActive(false);
                
        }
    }

    public void viewTimer(int num)
    {
        // -1, sent when the countdown ends, hides the timer and brings back the HUD.
        if (num == -1)
        {
            go_Timer.SetActive(false);
            go_HUD.SetActive(true);
            return;
        }
        go_Timer.SetActive(true);
        for (int i = 0; i < gos_TimerCount.Length; i++)
        {
            if (num == i)
                gos_TimerCount[i].SetActive(true);
            else
                gos_TimerCount[i].SetActive(false);

        }
    }
}
