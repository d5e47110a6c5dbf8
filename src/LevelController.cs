/*
 * Runs one level: spawns and places the player's car, tracks the last checkpoint of the car and of
 * the bot, restarts or resets the race, and turns the distance driven into records, money and
 * experience. Start gathers the scene's dynamic objects, checkpoints and fuel pickups once and
 * then spawns the car; RestartGame and ResetRace reuse those arrays. Crash flags are handled in
 * the next Update, and the ad reward doubles the payout by paying it a second time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;

public class LevelController : MonoBehaviour {
	public static LevelController instance;
	/// <summary>
	/// resp is the spawn point of the player's car, and resp_2 is the spawn point of the bot.
	/// </summary>
	public Transform resp, resp_2, finish;
	public Vector3 lastCheckPoint, lastCheckPoint_bot;
	public int countCrash;
	public GameObject carGO, carGO_bot;
	public RCC_CarControllerV3 car;
	public bool crash, crash_bot;

	DynamicObj[] dynamicObjs;
	CheckPoint[] checkPoints;
	FuelController[] fuels;
	int lastReward;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// SetPosition runs on each dynamic object before the car exists; RestartGame later calls
		// Restart on this same array.
		dynamicObjs = FindObjectsOfType<DynamicObj>();
		foreach (DynamicObj d in dynamicObjs)
			d.SetPosition ();
		checkPoints = FindObjectsOfType<CheckPoint>();
		fuels = FindObjectsOfType<FuelController>();
		// The bot's checkpoint starts at its spawn, so setBot(true) before any checkpoint still
		// places the bot there.
		lastCheckPoint_bot = resp_2.position;
		RespCar ();
	}

	void Update()
	{
		if (crash) {
			// Clearing the flag first means each crash is counted and reported once, not again on
			// every frame.
			crash = false;
			countCrash++;
			UI_Controller.instance.EndFuel ();
			UI_Controller.instance.whyEnd.text = Localisation.instance.GetText ("crash");
		}
		if (crash_bot) {
			crash_bot = false;
			// The bot is replaced at its last checkpoint.
			setBot (true);
		}
		// The bot drives only while the race lets the player's car drive.
		if (carGO_bot)
			carGO_bot.GetComponent<RCC_CarControllerV3>().enabled = (bool)car && car.enabled;
	}

	// In a room the car is spawned anew each time (the old one may already be on its way out), and
	// stays disabled until MP_Mode starts the race.
	public void RespCar()
	{
		if (PhotonNetwork.inRoom) {
			if (carGO)
				PhotonNetwork.Destroy (carGO.GetComponent<PhotonView>());
			carGO = PhotonNetwork.Instantiate (MP_Connect.instance.getRandomCar ().name, resp.position, resp.rotation, 0);
		} else if (!carGO)
			carGO = Instantiate (CarsList.instance.cars [ObscuredPrefs.GetInt ("currenCar")], resp.position, resp.rotation);
		// car is reassigned after either branch because Place and GetUpgrade both read it;
		// offline, an existing carGO is reused instead of being spawned again.
		car = carGO.GetComponent<RCC_CarControllerV3>();
		if (PhotonNetwork.inRoom)
			car.enabled = false;
		// Place refills to the old fuelMax, then GetUpgrade sets the upgraded fuelMax and refills
		// again, so the order leaves a full tank of the new size.
		Place (resp.position);
		carGO.GetComponent<CarSettings>().GetUpgrade ();
		lastCheckPoint = resp.position;
	}

	public void setBot(bool atCheckPoint)
	{
		if (carGO_bot)
			PhotonNetwork.Destroy (carGO_bot.GetComponent<PhotonView>());
		// atCheckPoint picks between the bot's last checkpoint and its spawn, while the rotation
		// is always that of the spawn.
		carGO_bot = PhotonNetwork.Instantiate (MP_Connect.instance.getRandomCar ().name, atCheckPoint ? lastCheckPoint_bot : resp_2.position, resp_2.rotation, 0);
		carGO_bot.GetComponent<MP_Sync>().isBot = true;
		carGO_bot.GetComponent<RCC_CarControllerV3>().isBot = true;
		carGO_bot.GetComponent<RCC_CarControllerV3>().enabled = (bool)car && car.enabled;
	}

	public void LastCP()
	{
		// Moves the car back with a full tank, but keeps the checkpoints and the crash count.
		Place (lastCheckPoint);
	}

	public void RestartGame()
	{
		Place (resp.position);
		lastCheckPoint = resp.position;
		countCrash = 0;
		foreach (CheckPoint c in checkPoints)
			c.active = true;
		foreach (DynamicObj d in dynamicObjs)
			d.Restart ();
		// Destroyed pickups test false and are skipped; all the others are shown again.
		foreach (FuelController f in fuels) {
			if (f)
				f.gameObject.SetActive (true);
		}
	}

	public void ResetRace()
	{
		// Clears only the race state and the checkpoints; unlike RestartGame, it leaves the car
		// where it stands.
		MP_Mode.instance.stat_timer = 0;
		MP_Mode.instance.meIsFinish = false;
		MP_Mode.instance.enemyIsFinish = false;
		foreach (CheckPoint c in checkPoints)
			c.active = true;
		lastCheckPoint = resp.position;
		lastCheckPoint_bot = resp_2.position;
		crash = false;
		crash_bot = false;
	}

	// The player's car at pos: upright, stopped, with a full tank.
	void Place(Vector3 pos)
	{
		carGO.transform.position = pos;
		carGO.transform.rotation = Quaternion.identity;
		carGO.GetComponent<Rigidbody>().velocity = Vector3.zero;
		car.speed = 0f;
		car.fuel = car.fuelMax;
	}

	public void CheckRecord()
	{
		// This is the straight-line distance from the spawn, truncated, so 123.9 m counts as 123.
		int metres = (int)Vector3.Distance (carGO.transform.position, resp.position);
		string scene = SceneManager.GetActiveScene ().name;
		// The record for the scene and the overall record are checked separately, and each is
		// written only when beaten.
		if (metres > ObscuredPrefs.GetInt ("record" + scene))
			ObscuredPrefs.SetInt ("record" + scene, metres);
		if (metres > ObscuredPrefs.GetInt ("record"))
			ObscuredPrefs.SetInt ("record", metres);
		ObscuredPrefs.SetInt ("sumDist", ObscuredPrefs.GetInt ("sumDist") + metres);
		lastReward = metres;
		// Money grows by metres and exp by metres / 10 with integer division, so 123 m pays 123
		// money and 12 exp.
		GiveReward ();
		UI_Controller.instance.curResult.text = metres + " m.";
		UI_Controller.instance.curRecord.text = ObscuredPrefs.GetInt ("record" + scene) + " m.";
		UI_Controller.instance.sumDist.text = ObscuredPrefs.GetInt ("sumDist") + " m.";
		UI_Controller.instance.reward.text = "" + lastReward;
		UI_Controller.instance.rewardExp.text = "" + lastReward / 10;
	}

	public void x2Reward()
	{
		if ((bool)AdsManager.instance && AdsManager.instance.adsReady) {
			// The handler is subscribed before the ad is shown, so it still runs if the ad
			// finishes inside ShowRewardedAd.
			AdsManager.instance.AdsFinished += X2Finished;
			AdsManager.instance.ShowRewardedAd ();
		}
	}

	void X2Finished()
	{
		// Unsubscribing first makes one ad pay only once.
		AdsManager.instance.AdsFinished -= X2Finished;
		AdsManager.instance.showReward++;
		// Paying lastReward again doubles the total; 125 m thus pays 125 + 125 money and 12 + 12 =
		// 24 exp, which the labels show.
		GiveReward ();
		UI_Controller.instance.reward.text = "" + lastReward * 2;
		UI_Controller.instance.rewardExp.text = "" + lastReward / 10 * 2;
		UI_Controller.instance.btnX2.SetActive (false);
	}

	void GiveReward()
	{
		ObscuredPrefs.SetInt ("money", ObscuredPrefs.GetInt ("money") + lastReward);
		ObscuredPrefs.SetInt ("exp", ObscuredPrefs.GetInt ("exp") + lastReward / 10);
		ObscuredPrefs.Save ();
	}
}
