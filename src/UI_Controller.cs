/*
 * Drives the in-race HUD and the end-of-run result screen. Each frame, Update reads the player's
 * car through RCC_CarControllerV3.instance. It moves the fuel and speed needles, shows the
 * distance from the respawn point and toggles the low-fuel warning. Once fuel has stayed below
 * zero for the grace period, it calls EndFuel, which stores progress and calls EndGame to swap the
 * HUD for the result panel. Restart and LastCP swap the panels back, regenerate the level and hand
 * control back to LevelController. Other scripts, such as Winch, reach this object through the
 * static instance that Start assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Controller : MonoBehaviour {
	/// <summary>
	/// на экране
	/// </summary>
	public Text fuel;
	public Text dist;
	public Text hudRec;

	public GameObject buttonWinch;
	public GameObject buttonWinchClose;

	public GameObject HUD;
	public GameObject result;

	public static UI_Controller instance;
	public RectTransform ArrowSpeed;
	public RectTransform ArrowFuel;

	public Text sumDist;
	public Text curResult;
	public Text curRecord;
	public Text reward;
	public Text rewardExp;

	public GameObject btnX2, btnCheck;

	public GameObject Loading;

	public GameObject lowFuel;
	/// <summary>
	/// True only when the active scene is "level_4"; Update then keeps btnCheck hidden.
	/// </summary>
	bool is4;
	[SerializeField]
	public EMOpenCloseMotion[] winAnim;
	public GameObject exp;

	public Text whyEnd;

	public Text[] MyReward;
	public Text[] EnemyReward;

	public GameObject go_mp, go_result, go_timeExpired, go_pauseBtnRestart;

	public Image btnRot, btnGas;

	public void x2()
	{
		LevelController.instance.x2Reward ();
	}

	/// <summary>
	/// Passing true freezes the game with a time scale of 0 and recolours the control-scheme
	/// buttons. Type 1 greys btnRot and whitens btnGas; any other type does the reverse, as SetType
	/// does. Passing false restores normal time.
	/// </summary>
	public void Pause(bool i)
	{
		if (i) {
			if (MobileInputController.instance.type == 1) {
				btnRot.color = Color.gray;
				btnGas.color = Color.white;
			} else {
				btnRot.color = Color.white;
				btnGas.color = Color.gray;
			}
			Time.timeScale = 0f;
		} else
			Time.timeScale = 1f;
	}

	/// <summary>
	/// Set by EndFuel and cleared by Restart and LastCP. While it is true, Update stops refreshing
	/// the gauges and the fuel countdown.
	/// </summary>
	bool endGame;

	public bool endFuel;
	/// <summary>
	/// Grace period in seconds after fuel drops below zero. It is reset to 2 when it runs out.
	/// </summary>
	public float timerFuelEnd = 2f;


	public void SetType(int i)
	{
		MobileInputController.instance.type = i;
		MobileInputController.instance.SetType ();

		if (MobileInputController.instance.type == 1) {
			btnRot.color = Color.gray;
			btnGas.color = Color.white;
		} else {
			btnRot.color = Color.white;
			btnGas.color = Color.gray;
		}
	}

	/// <summary>
	/// Passing true opens each winAnim with its own motionName; passing false closes each one, with
	/// !i evaluating to true.
	/// </summary>
	public void OpenAnimResult(bool i)
	{
		foreach (EMOpenCloseMotion a in winAnim) {
			if (i)
				a.Open (a.motionName);
			else
				a.Close (!i);
		}
	}

	public void Menu()
	{
		if((bool)GoogleAnalyticsV4.instance)
		GoogleAnalyticsV4.instance.LogEvent("game", "result", "menu", 1);
		Time.timeScale = 1f;
		if((bool)AudioController.instance)
		AudioController.instance.Play("click");
		// In an online session, leaving goes through MP_Mode's exit handling instead of loading
		// the menu scene directly.
		if (PhotonNetwork.connected && (bool)MP_Mode.instance) {
			MP_Mode.instance.click_Exit ();
		} else
			SceneManager.LoadScene ("menu");
	}
		
	void Start()
	{
		instance = this;
		// The key includes the scene name, so each level keeps its own best distance: on level_4
		// the key is "recordlevel_4".
		hudRec.text = ObscuredPrefs.GetInt("record" + SceneManager.GetActiveScene().name) + " m.";
		if (SceneManager.GetActiveScene ().name == "level_4")
			is4 = true;

		if ((bool)go_pauseBtnRestart) {
			// The pause menu's restart button is hidden whenever an MP_Mode instance exists.
			go_pauseBtnRestart.SetActive (!(bool)MP_Mode.instance);
		}
	}

	public void MP_DoubleReward()
	{
		MP_UI.instance.GetX2Reward ();
	}

	public void MP_GetTicket()
	{
		MP_UI.instance.GetTicketAds ();
	}

	/// <summary>
	/// Spawns the exp prefab at the car and removes it after 2 seconds, shows an ad, and replaces
	/// the HUD with the result panel and its animation.
	/// </summary>
	public void EndGame()
	{
		Debug.LogError ("EndGame");
		GameObject e = Instantiate (exp, RCC_CarControllerV3.instance.gameObject.transform.position, new Quaternion ());
		Destroy (e, 2f);
		if((bool)AdsManager.instance)
		AdsManager.instance.ShowAds();
		HUD.SetActive (false);
		result.SetActive (true);
		OpenAnimResult (true);

		btnX2.SetActive(true);

		// Zeroes every on-screen RCC_UIController and the car's own inputs, so a button held at
		// the moment the run ends does not keep driving.
		RCC_UIController[] ui = FindObjectsOfType<RCC_UIController>();
		foreach (RCC_UIController u in ui) {
			u.pressing = false;
			u.input = 0f;
		}
		RCC_CarControllerV3.instance.gasInput = 0f;
		RCC_CarControllerV3.instance.brakeInput = 0f;
		// A networked car is destroyed through Photon so that the other clients lose it too.
		if (PhotonNetwork.connectedAndReady && (bool)RCC_CarControllerV3.instance.GetComponent<PhotonView> ()) {
			PhotonNetwork.Destroy (RCC_CarControllerV3.instance.GetComponent<PhotonView> ());
		}
}

	/// <summary>
	/// Regenerates whichever level generator is present and resets the time scale to 1, because
	/// Pause may have left it at 0. It then restarts through LevelController and picks a random
	/// weather preset.
	/// </summary>
	public void Restart()//restart
	{
		if ((bool)GenarationLevel.instance) {
			GenarationLevel.instance.Generate ();
		}
		if ((bool)GenerationOldLevel.instance) {
			GenerationOldLevel.instance.Generate ();
		}
		endGame = false;
		Time.timeScale = 1f;
		HUD.SetActive(true);
		OpenAnimResult (false);
		result.SetActive(false);
		LevelController.instance.RestartGame();
		if((bool)WeatherManager.instance)
		WeatherManager.instance.SetWeather(false);
	}

	/// <summary>
	/// Like Restart, but it leaves the time scale and weather unchanged and resumes from the last
	/// checkpoint through LevelController.
	/// </summary>
	public void LastCP()
	{
		if ((bool)GenarationLevel.instance) {
			GenarationLevel.instance.Generate ();
		}
		if ((bool)GenerationOldLevel.instance) {
			GenerationOldLevel.instance.Generate ();
		}
		endGame = false;
		HUD.SetActive(true);
		OpenAnimResult (false);
		result.SetActive(false);
		LevelController.instance.LastCP();
	}

	/// <summary>
	/// Winch calls this after setting can to true when the rope releases, so can ends up false
	/// here. The player must press the winch button again, which calls Winch(), before aiming a new
	/// rope.
	/// </summary>
	public void CloseWinch()
	{
		if ((bool)RCC_CarControllerV3.instance) {
			RCC_CarControllerV3.instance.GetComponent<Winch>().goWingh = false;
			RCC_CarControllerV3.instance.GetComponent<Winch>().can = false;
		}
		buttonWinch.SetActive(true);
		buttonWinchClose.SetActive(false);
		buttonWinchClose.SetActive(false);
	}

	/// <summary>
	/// Arms the winch. The next click on ground attaches the rope in Winch.Update.
	/// </summary>
	public void Winch()
	{
		RCC_CarControllerV3.instance.GetComponent<Winch>().can = true;
		buttonWinch.SetActive(false);
	}

	/// <summary>
	/// Inside a Photon room there is no end screen: the car returns to the last checkpoint.
	/// Otherwise the car's fuelMax is added to "fuelTaskprogress" (a stored 300 with a fuelMax of
	/// 100 becomes 400), the record is checked and EndGame runs.
	/// </summary>
	public void EndFuel()
	{
		whyEnd.text = SmartLocalization.Localisation.instance.GetText("endFuel");
		if (PhotonNetwork.inRoom) {
			instance.LastCP ();
			return;
		}
		int i = ObscuredPrefs.GetInt ("fuelTaskprogress", 0);
		ObscuredPrefs.SetInt ("fuelTaskprogress", i + ((int)RCC_CarControllerV3.instance.fuelMax));
		ObscuredPrefs.Save ();
		if((bool)GoogleAnalyticsV4.instance)
		GoogleAnalyticsV4.instance.LogEvent("endFuel", SceneManager.GetActiveScene().name, "car " + ObscuredPrefs.GetInt("currenCar"), 1);
		LevelController.instance.CheckRecord ();
		EndGame ();
		endGame = true;
		RCC_UIController[] u = FindObjectsOfType<RCC_UIController>();
		foreach (RCC_UIController r in u) {
			r.pressing = false;
			r.input = 0f;
		}
		RCC_CarControllerV3.instance.gasInput = 0f;
		RCC_CarControllerV3.instance.brakeInput = 0f;
	}

	/// <summary>
	/// актуализирует всё данные
	/// </summary>
	void Update()
	{
		if((bool)RCC_CarControllerV3.instance && !RCC_CarControllerV3.instance.isBot && !endGame)
		{
			// The warning shows below 20% of CarSettings' fuelMax: with a fuelMax of 50, it shows
			// under 10. Fuel of exactly 10 changes neither branch.
			if (RCC_CarControllerV3.instance.fuel < CarSettings.instance.fuelMax * 0.2f & !lowFuel.activeInHierarchy)
				lowFuel.SetActive (true);

			if (RCC_CarControllerV3.instance.fuel > CarSettings.instance.fuelMax * 0.2f && lowFuel.activeInHierarchy)
				lowFuel.SetActive (false);

		// Straight-line distance from LevelController.resp, truncated to whole units.
		dist.text =  string.Empty + (int)Vector3.Distance (RCC_CarControllerV3.instance.gameObject.transform.position, LevelController.instance.resp.position) + " m.";
			if (RCC_CarControllerV3.instance.fuel < 0)
				endFuel = true;
			else
				endFuel = false;

			// During the grace period, gas and brake are forced to zero every frame.
			if (endFuel && timerFuelEnd > 0f) {
				timerFuelEnd -= Time.deltaTime;

				RCC_CarControllerV3.instance.gasInput = 0f;
				RCC_CarControllerV3.instance.brakeInput = 0f;

			} else if (endFuel && timerFuelEnd <= 0f) {
				endFuel = false;
				timerFuelEnd = 2f;
				   EndFuel ();
				
				// Only the owner of the car's PhotonView sends the "bang" RPC, with its view id
				// and 4, to all clients.
				if ((bool)RCC_CarControllerV3.instance.GetComponent<PhotonView> () && RCC_CarControllerV3.instance.GetComponent<PhotonView> ().isMine) {
					PhotonNetwork.RPC (RCC_CarControllerV3.instance.GetComponent<PhotonView> (), "bang", 
						PhotonTargets.All,
						false, new object[1] {

							new int[2] {  RCC_CarControllerV3.instance.GetComponent<PhotonView>().viewID, 4 } 


						});
				}

			}

			// Negative fuel is clamped to 0, so the needle stops at the empty mark.
			float lerpValue = RCC_CarControllerV3.instance.fuel;

			if (RCC_CarControllerV3.instance.fuel < 0)
				lerpValue = 0;

			// The target runs from -94 degrees when empty to -171 when full: half a tank gives -94
			// - 38.5 = -132.5. LerpAngle with deltaTime*5 eases the needle toward the target.
			float rotFuel = Mathf.LerpAngle (ArrowFuel.eulerAngles.z, -94f - 77f * (lerpValue / CarSettings.instance.fuelMax), Time.deltaTime * 5f);
			ArrowFuel.eulerAngles = new Vector3 (0f, 0f, rotFuel);
			// The target runs from -360 degrees at speed 0 to -626 at 140: a speed of 70 gives
			// -493. Speeds above 140 go past that mark.
			float rotSpeed = Mathf.LerpAngle (ArrowSpeed.eulerAngles.z, -360f - 266f * (RCC_CarControllerV3.instance.speed / 140f), Time.deltaTime * 5f);
			ArrowSpeed.eulerAngles = new Vector3 (0f, 0f, rotSpeed);
		}

		// Runs even after the run ends, so the ad-based button tracks ad availability on the
		// result screen.
		if((bool)AdsManager.instance)
		btnCheck.SetActive (AdsManager.instance.adsReady && !is4);
	}
}
