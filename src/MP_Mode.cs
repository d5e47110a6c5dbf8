/*
 * Runs one multiplayer race over Photon: the master client drives the waiting, countdown and
 * start, and every client reacts to the custom events raised. Awake subscribes to scene loads and
 * to Photon events, and builds two option sets: one reaches all receivers, the other only the
 * other players. OnDestroy removes both handlers. initLoad has a non-master send Ready, or puts
 * the master into WaitPlayer. Update then counts the master's timers down and moves play to Race.
 * OnEventHandler applies finish, restart and timer events to the result panels, the rewards and
 * the static instance's state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;

public class MP_Mode : MonoBehaviour
{
	public static MP_Mode instance;
	public float posZ;
	public GameState gameState;
	/// <summary>
	/// These codes mirror the literal case numbers in OnEventHandler, so changing one here means
	/// changing that switch as well.
	/// </summary>
	byte eventCode_playerState = 1;
	byte eventCode_gameState = 2;
	byte eventCode_timer = 3;
	byte eventCode_playerAction = 4;
	byte	eventCode_restart 	= 5;
	byte	eventCode_finish 	= 6;

	/// <summary>
	/// eventOptions reaches every player including the sender, so the sender also runs its own
	/// handler. eventOptions_other skips the sender.
	/// </summary>
	RaiseEventOptions eventOptions;
	RaiseEventOptions eventOptions_other;

	/// <summary>
	/// Collects frame time on the master so the countdown is broadcast about once per second
	/// instead of every frame.
	/// </summary>
	public float sec;

	public  bool isTimer_Wait;
	[HideInInspector]public float timerMax_Wait = 25;
	public float timer_Wait;

	public bool isTimer_WaitPlayer;
	public float timerMax_WaitPlayer = 5;
	public float timer_WaitPlayer;
	public float stat_timer;
	public float timerMax_EndRace;


	[HideInInspector]public bool single;
    public CheckPoint[] enemyCheckpoints;

	public bool isBotMode;
	public bool isRevansh;
	bool isTest;

	public bool enemyIsFinish;
	public bool  meIsFinish;

	public bool enemyisRestart;

	public int myReward = 100;

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC, read from the clock on each access.
    /// </summary>
    public static long timeCurrent
    {
        get { return (long)(System.DateTime.UtcNow - Jan1St1970).TotalMilliseconds; }
    }

    public static System.DateTime Jan1St1970 = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	// Use this for initialization
	void Awake () {
		Debug.LogError("MP_Mode Awake");
		posZ = 5.88f;
		// These assignments override any inspector values. The race time limit becomes 300 seconds
		// and the wait-for-player timeout 30.
		timerMax_EndRace = 300;
		timerMax_WaitPlayer = 30;

		// The handler is added on every Awake and removed in OnDestroy.
		SceneManager.sceneLoaded+= OnSceneLoaded;


			// Every Awake overwrites the static instance, so other scripts reach the most recently
			// created component.
			instance = this;
			initEvents ();


	}

	void Start () {


		Debug.LogError("MP_Mode Start");
		UI_Controller.instance.buttonWinch.SetActive(false);
		// initLoad is deferred by 0.1 s, so it runs on a later frame than this Start.
		Invoke ("initLoad", 0.1f);
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded-= OnSceneLoaded;
		PhotonNetwork.OnEventCall-= this.OnEventHandler;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
        Debug.LogError("OnSceneLoaded");
		enemyIsFinish = false;
		enemyisRestart = false;
		// instance is set in Awake, so this branch schedules initLoad only once the registered
		// instance has been destroyed.
		if (this && !instance) {
				Invoke ("initLoad", 1);
		}
	}
	// Update is called once per frame
	void Update () {

		// Only the master runs the two timers. Other clients follow through the events it sends.
		if (PhotonNetwork.isMasterClient) {
			if (isTimer_Wait) {
				if (timer_Wait > 0) {
					timer_Wait -= Time.deltaTime;
					// Example: the countdown starts at 25, already shown by setGameState. After a
					// little over a second of frames, sec passes 1 and about 24 is broadcast and
					// shown, then sec restarts from 0.
					if (sec < 1) {
						sec += Time.deltaTime;
					} else {
						sec = 0;
						sendTimer (Mathf.RoundToInt (timer_Wait));
						MP_UI.instance.viewTimer (Mathf.RoundToInt (timer_Wait));
					}

				} else {
					// When the countdown runs out with a second player present, state 2 goes to
					// every client, the master included, and each switches to Race through toRace.
					// A solo master switches directly. The -1 that follows hides the timer
					// everywhere.
					timer_Wait = timerMax_Wait;
					isTimer_Wait = false;
					if (PhotonNetwork.room.PlayerCount > 1) {
						sendGameState (2);
					} else {
						setGameState (GameState.Race);
					}
					sendTimer (-1);
					MP_UI.instance.viewTimer (-1);
					// If the state is still WaitTimer a second later, checkStartRace sends the
					// start again.
					Invoke ("checkStartRace", 1f);
				}
			}

			// If no Ready arrives before this timeout, the master switches to bot mode and starts
			// the countdown. It also closes and hides the room so it takes no more joins.
			if (isTimer_WaitPlayer) {
				if (timer_WaitPlayer > 0) {
					timer_WaitPlayer -= Time.deltaTime;
				} else {
					timer_WaitPlayer = timerMax_WaitPlayer;
					isTimer_WaitPlayer = false;
					setBot ();
					setGameState (GameState.WaitTimer);
					PhotonNetwork.room.IsOpen = false;
					PhotonNetwork.room.IsVisible = false;
				}
			}
		}
		// This runs on every client. After timerMax_EndRace seconds in Race, sendFinish reports
		// time expired and stat_timer restarts from 0.
		if (gameState == GameState.Race) {
			stat_timer += Time.deltaTime;
			if (stat_timer >= timerMax_EndRace) {
				stat_timer=0;
				sendFinish (false, true);
			}
		}
	}

	void checkStartRace()
	{
		if (gameState != GameState.WaitTimer)
			return;
		CancelInvoke ("checkStartRace");
		isTimer_Wait = false;
		if (PhotonNetwork.room.PlayerCount > 1) {
			sendGameState (2);
		} else {
			setGameState (GameState.Race);
		}
		sendTimer (-1);
		MP_UI.instance.viewTimer (-1);

	}

	void initEvents()
	{
		eventOptions = new RaiseEventOptions ();
		eventOptions.CachingOption = EventCaching.DoNotCache;
		eventOptions.Receivers = ReceiverGroup.All;
		eventOptions.TargetActors = null;
		eventOptions.InterestGroup = 0;
		eventOptions_other = new RaiseEventOptions ();
		eventOptions_other.CachingOption = EventCaching.DoNotCache;
		eventOptions_other.Receivers = ReceiverGroup.Others;
		eventOptions_other.TargetActors = null;
		eventOptions_other.InterestGroup = 0;
		// Each Awake adds one handler, and OnDestroy removes it.
		PhotonNetwork.OnEventCall+= this.OnEventHandler;
	}


	void initLoad()
	{
		CancelInvoke ("initLoad");
		Debug.LogError ("initLoad "+PhotonNetwork.isMasterClient);

		if (!PhotonNetwork.isMasterClient)
		{
			// eventOptions includes the sender, so this client also handles its own Ready. The
			// master's copy stops the player wait and starts the countdown.
			PhotonNetwork.RaiseEvent(eventCode_playerState, "Ready", true, eventOptions);
		}
		else
		{

			setGameState(GameState.WaitPlayer);
		}

	}

	/// <summary>
	/// Activates every enemy checkpoint and marks bot mode. The Ready handler does the reverse,
	/// deactivating them when a real opponent joins.
	/// </summary>
	public void setBot()
	{
		Debug.LogError ("setBot");
		isBotMode = true;

		for (int i = 0; i < enemyCheckpoints.Length; i++) 
		{
			enemyCheckpoints [i].active = true;
		}
		LevelController.instance.setBot (false);
	}

	void OnEventHandler(byte eventCode, object content,int senderId)
	{
		// This guards against events that arrive after the component is destroyed.
		if (!this || !gameObject)
			return;
		// Each case checks the payload's type first, so a payload of the wrong shape is ignored
		// instead of throwing.
		switch (eventCode) 
		{
			case 1:
				switch (content as string) 
				{
					// Whichever client receives Ready clears the player-wait timer, enters the
					// countdown and respawns its car.
					case "Ready":
					for (int i = 0; i < enemyCheckpoints.Length; i++) 
					{
						enemyCheckpoints [i].active = false;
				}
						isTimer_WaitPlayer = false;
						setGameState (GameState.WaitTimer);
						LevelController.instance.RespCar ();
						break;
				}
				break;
			case 2:
				if (!(content is int))
					break;
				int con2 = (int)content;
				// Only state 2 starts the race, and toRace applies it 0.1 s later.
				if (con2 == 2) {
					Invoke ("toRace", 0.1f);
				}
				break;
			case 3:
				if (content is int)
					MP_UI.instance.viewTimer ((int)content);
				break;
			case 5:
				string con5 = content as string;
				// "restart" shows the opponent's request and "no" shows the refusal. "yes" arrives
				// on both sides: each destroys its networked car, resets and respawns, and
				// restores the bot if in bot mode.
				if (con5 == "restart") {
					enemyisRestart = true;
					MP_UI.instance.go_Restart.SetActive(true);
				}
				if (con5 == "no") {
					MP_UI.instance.go_Restart.SetActive(false);
					MP_UI.instance.go_Restart_NO.SetActive(true);
				}
				if (con5 == "yes") 
				{
					isRevansh = true;
					MP_UI.instance.go_Restart.SetActive(false);
					MP_UI.instance.go_Restart_NO.SetActive(false);
					MP_UI.instance.go_Result.SetActive(false);
					if(LevelController.instance.carGO)
						PhotonNetwork.Destroy(LevelController.instance.carGO.GetComponent<PhotonView>());
					LevelController.instance.ResetRace ();
					LevelController.instance.RespCar ();
					if(isBotMode)
						LevelController.instance.setBot (false);
					setGameState (GameState.WaitTimer);
				}
				break;
			case 6:
				string[] strArray = content as string[];
				// content is {who, seconds}. who is a player ID, "player", "bot" or "timeExpired".
				// Anything shorter, or with an unparsable time, is dropped.
				if (strArray == null || strArray.Length < 2 || strArray[0] == null)
					break;
				int finishTime;
				if (!int.TryParse(strArray[1], out finishTime))
					break;
				UI_Controller.instance.go_result.SetActive(strArray[0]!="timeExpired");
				UI_Controller.instance.go_timeExpired.SetActive(strArray[0]=="timeExpired");
				if(strArray[0]=="timeExpired")
				{
					UI_Controller.instance.go_mp.SetActive(true);
					if(LevelController.instance.carGO)
						LevelController.instance.carGO.GetComponent<MP_Sync> ().isFinish = true;
					if(LevelController.instance.carGO_bot)
						LevelController.instance.carGO_bot.GetComponent<MP_Sync> ().isFinish = true;
				}

				bool isEnemyFinished = false;
				// With a bot, any entry but "player" counts as the enemy. In a two-player room,
				// any ID but this client's own does. A "timeExpired" entry counts as an enemy
				// finish in both cases.
				if (isBotMode)
				{
					isEnemyFinished = strArray[0] != "player";
				} else
				{
					isEnemyFinished = strArray[0] != PhotonNetwork.player.ID.ToString();
				}
				if (isEnemyFinished)
				{
					enemyIsFinish = true;
					if (isBotMode)
						LevelController.instance.carGO_bot.GetComponent<MP_Sync> ().isFinish = true;
					// The first finisher fills row 1 and the second fills row 2. Example: a bot
					// finishing at 95 s before the player gives row 1 "enemy" and "00:01:35".
					if(!meIsFinish)
					{
						MP_UI.instance.txt_placeName_1.text = Localisation.instance.GetText("enemy");
						MP_UI.instance.txt_placeTime_1.text = getTimeText(finishTime);
					}
					else
					{
						MP_UI.instance.txt_placeName_2.text = Localisation.instance.GetText("enemy");
						MP_UI.instance.txt_placeTime_2.text = getTimeText(finishTime);
					}
				}
				else
				{
					meIsFinish = true;
					UI_Controller.instance.go_mp.SetActive(true);
					// First place sets myReward to 300 and second place to 100. Money then grows
					// by five times myReward and exp by myReward, so a win adds 1500 money and 300
					// exp, matching the texts shown.
					if(!enemyIsFinish)
					{
						MP_UI.instance.txt_placeName_1.text = Localisation.instance.GetText("you");
						MP_UI.instance.txt_placeTime_1.text = getTimeText(finishTime);
						UI_Controller.instance.MyReward [0].text =  "" + 1500 ;
						UI_Controller.instance.MyReward [1].text =  "" + 300 ;
						UI_Controller.instance.EnemyReward [0].text =  "" + 500 ;
						UI_Controller.instance.EnemyReward [1].text =  "" + 100 ;
						myReward = 300;
					}
					else
					{
						MP_UI.instance.txt_placeName_2.text = Localisation.instance.GetText("you");
						MP_UI.instance.txt_placeTime_2.text = getTimeText(finishTime);
						UI_Controller.instance.MyReward [0].text =  "" + 500 ;
						UI_Controller.instance.MyReward [1].text =  "" + 100 ;
						UI_Controller.instance.EnemyReward [0].text =  "" + 1500 ;
						UI_Controller.instance.EnemyReward [1].text =  "" + 300 ;
						myReward = 100;
					}
					var money = ObscuredPrefs.GetInt("money", 0);
					var exp = ObscuredPrefs.GetInt("exp", 0);
					ObscuredPrefs.SetInt("money", money+instance.myReward*5);
					ObscuredPrefs.SetInt("exp", exp+instance.myReward);
					ObscuredPrefs.Save();
				}
				break;

		}
	}
	void toRace()
	{
		setGameState (GameState.Race);
	}



	/// <summary>
	/// Every state first hides the waiting panel and shows the HUD, and each case overrides that.
	/// WaitPlayer starts the player timeout, and WaitTimer starts the countdown only on the master.
	/// </summary>
	public void setGameState(GameState state)
	{
		Debug.LogError ("setGameState "+state);
		gameState = state;
		MP_UI.instance.go_WaitPlayer.SetActive (false);
		MP_UI.instance.go_HUD.SetActive (true);
		switch(gameState)
		{
			case GameState.WaitPlayer:
				Debug.Log("WaitPlayer");
				MP_UI.instance.go_WaitPlayer.SetActive (true);
				MP_UI.instance.go_HUD.SetActive (false);
				timer_WaitPlayer = timerMax_WaitPlayer;
				isTimer_WaitPlayer = true;
				break;
			case GameState.WaitTimer:
				MP_UI.instance.go_HUD.SetActive (false);
				if (PhotonNetwork.isMasterClient)
				{
					Debug.Log ("WaitTimer");
					timer_Wait = timerMax_Wait;
					isTimer_Wait = true;
					MP_UI.instance.viewTimer (Mathf.RoundToInt(timerMax_Wait));
				}
				break;

			case GameState.Race:
				LevelController.instance.car.enabled = true;
				UI_Controller.instance.buttonWinch.SetActive(true);
				break;

		}

	}

	public void viewMessage(string msg)
	{
	}

	public void updateTimer(int time)
	{

	}
	//отправка времени
	//раз в секунду мастер отправляет клиенту тайминг для сихронного отсчета
	public void sendTimer(int timer)
	{
		// Sent unreliably to all. A value of -1 makes every receiver's viewTimer hide the
		// countdown.
		PhotonNetwork.RaiseEvent(eventCode_timer, timer, false, eventOptions);
	}


	public void sendGameState(int state)
	{
		PhotonNetwork.RaiseEvent(eventCode_gameState, state, false, eventOptions);
	}


	/// <summary>
	/// numMessage//pos
	/// </summary>
	/// 
	public void sendPlayerAction(int action, Vector3 pos)
	{
		// The action and the x and y position are packed, rounded to whole units. z is not sent.
		int [] myArray = new int[3];
		myArray[0] = action;
		myArray[1] = Mathf.RoundToInt(pos.x);
		myArray[2] = Mathf.RoundToInt(pos.y);
		PhotonNetwork.RaiseEvent(eventCode_playerAction, myArray, false, eventOptions);
	}


	public void setBang(int action, Vector3 pos, bool isView = false)
	{
		if (isView)
		{
			MP_UI.instance.viewAction (action);
		}
		// Every action except 1, the finish, also spawns the explosion prefab at pos and removes
		// it after 2 s.
		if (action != 1)
		{
			GameObject GO = Instantiate (UI_Controller.instance.exp, pos, new Quaternion ());
			Destroy (GO, 2);
		}
	}

	public void click_Exit()
	{
		PhotonNetwork.Disconnect();
		SceneManager.LoadScene("menu");
	}

	public void click_Restart()
	{
		// A restart is offered only after the opponent has finished.
		if (!enemyIsFinish)
		{
			Debug.Log("соперник еще не закончил гонку!");
			return;
		}

		// Against a bot, "yes" goes straight to everyone. Otherwise, the first player to press
		// sends "restart" to the other. The second, already marked by enemyisRestart, then sends
		// "yes" to both.
		if (isBotMode)
		{
			PhotonNetwork.RaiseEvent(eventCode_restart, "yes", false, eventOptions);
		} else
		{
			if (!enemyisRestart)
			{
				PhotonNetwork.RaiseEvent(eventCode_restart, "restart", false, eventOptions_other);
			} else
			{
				PhotonNetwork.RaiseEvent(eventCode_restart, "yes", false, eventOptions);
			}
		}

	}

	public void click_NextRace()
	{
		// A default of 3 applies when no ticket count is stored. One ticket is spent and saved
		// before leaving the room.
		if (ObscuredPrefs.GetInt("tickets", 3) > 0) {
			var num = ObscuredPrefs.GetInt("tickets", 3);
			ObscuredPrefs.SetInt ("tickets", --num);
			ObscuredPrefs.Save ();
			MP_Connect.instance.isGoToNewRace = true;
			MP_UI.instance.go_connect.SetActive (true);
			PhotonNetwork.LeaveRoom (true);
		}
		else
		{
			MP_UI.instance.go_DontHaveTicket.SetActive (true);
		}
	}

	public void sendFinish(bool isBot = false, bool timeExpired = false)
	{
		string[] myArray = new string[2];
		// Time expiry takes priority over the bot flags. The second entry is always stat_timer
		// rounded to whole seconds.
		if (timeExpired)
		{
			myArray [0] = "timeExpired";
			myArray [1] = Mathf.RoundToInt(stat_timer).ToString();
		} else if (isBotMode)
		{
			if (isBot)
			{
				myArray [0] = "bot";
				myArray [1] = Mathf.RoundToInt(stat_timer).ToString();
			} else
			{
				myArray [0] = "player";
				myArray [1] = Mathf.RoundToInt(stat_timer).ToString();
			}
		} else
		{
			myArray [0] = PhotonNetwork.player.ID.ToString();
			myArray [1] = Mathf.RoundToInt(stat_timer).ToString();
		}
		PhotonNetwork.RaiseEvent(eventCode_finish, myArray, false, eventOptions);
	}
	/// <summary>
	/// The input is in seconds. It is scaled to ms and then back, and negative input returns "-".
	/// Example: 125 gives "00:02:05" and 3600 gives "01:00:00".
	/// </summary>
	public static string getTimeText(long sec_, bool isDay = false)
	{
		sec_ = sec_ * 1000;
		if(sec_ < 0)
			return "-";
		string time = string.Empty;

		long sec 	= sec_	/ 1000;
		long  min 	= sec	/ 60;
		long hour 	= min	/ 60;
		long  day 	= hour	/ 24;
		// minHour is the minutes within the hour, while hour stays the total hour count. Without
		// isDay, 90000 s gives "25:00:00".
		long minHour  = (min%60);
		if (isDay)
		{
			// With isDay, hour becomes the remainder within the day and a day field is prefixed
			// once day reaches 1. Example: 90061 s gives "1:01:01:01".
			hour = hour - day*24;
			if (day < 1)
			{
				if (min >= 60)
				{
					if (sec % 60 < 10)
					{
						if (minHour % 60 < 10)
						{
							if (hour < 10)
							{
								time = "0"+hour + ":0" + minHour + ":0" +sec%60;
							}
							else
							{
								time = hour + ":0" + minHour + ":0" +sec%60;
							}
						}
						else
						{
							if (hour < 10)
							{
								time = "0"+hour + ":" + minHour + ":0" +sec%60;
							}
							else
							{
								time = hour + ":" + minHour + ":0" +sec%60;
							}
						}
					} else
					{
						time = hour + ":" + minHour + ":" +sec%60;
					}
				} else
				{
					if (sec >= 60)
					{
						if (sec % 60 < 10)
						{
							if (minHour % 60 < 10)
							{
								time = "00:" + "0"+minHour + ":0" +sec%60;
							}
							else
							{
								time = "00:" + minHour + ":0" +sec%60;
							}
						} else
						{
							if (minHour % 60 < 10)
							{
								time = "00:"  + "0"+minHour + ":" +sec%60;
							}
							else
							{
								time = "00:"  + minHour + ":" +sec%60;
							}
						}
					} else
					{
						if (sec % 60 < 10)
						{
							time = "00:00:0" +sec%60;
						}
						else
						{
							time = "00:00:" +sec%60;
						}

					}
				}
			}
			else
			{
				if (min >= 60)
				{
					if (sec % 60 < 10)
					{
						if (minHour % 60 < 10)
						{
							if (hour < 10)
							{
								time = day+":0"+hour+":0" + minHour + ":0" +sec%60;
							}
							else
							{
								time = day+":"+hour+":0" + minHour + ":0" +sec%60;
							}
						}
						else
						{
							if (hour < 10)
							{
								time = day+":0"+hour+":" + minHour + ":0" +sec%60;
							}
							else
							{
								time = day+":"+hour+":" + minHour + ":0" +sec%60;
							}
						}
					} else
					{
						time = day+":"+hour+":" + minHour + ":" +sec%60;
					}
				} else
				{
					if (sec >= 60)
					{
						if (sec % 60 < 10)
						{
							if (minHour % 60 < 10)
							{
								time = day+":00:" + "0"+minHour + ":0" +sec%60;
							}
							else
							{
								time = day+":00:" + minHour + ":0" +sec%60;
							}
						} else
						{
							if (minHour % 60 < 10)
							{
								time = day+":00:"  + "0"+minHour + ":" +sec%60;
							}
							else
							{
								time = day+":00:"  + minHour + ":" +sec%60;
							}
						}
					} else
					{
						if (sec % 60 < 10)
						{
							time = "00:00:00:0" +sec%60;
						}
						else
						{
							time = "00:00:00:" +sec%60;
						}

					}
				}

			}
		} else
		{
			
			if (min >= 60)
			{
				if (sec % 60 < 10)
				{
					if (minHour % 60 < 10)
					{
						if (hour < 10)
						{
							time = "0"+hour + ":0" + minHour + ":0" +sec%60;
						}
						else
						{
							time = hour + ":0" + minHour + ":0" +sec%60;
						}
					}
					else
					{
						if (hour < 10)
						{
							time = "0"+hour + ":" + minHour + ":0" +sec%60;
						}
						else
						{
							time = hour + ":" + minHour + ":0" +sec%60;
						}
					}
				} else
				{
					time = hour + ":" + minHour + ":" +sec%60;
				}
			} else
			{
				if (sec >= 60)
				{
					if (sec % 60 < 10)
					{
						if (minHour % 60 < 10)
						{
							time = "00:" + "0"+minHour + ":0" +sec%60;
						}
						else
						{
							time = "00:" + minHour + ":0" +sec%60;
						}
					} else
					{
						if (minHour % 60 < 10)
						{
							time = "00:"  + "0"+minHour + ":" +sec%60;
						}
						else
						{
							time = "00:"  + minHour + ":" +sec%60;
						}
					}
				} else
				{
					if (sec % 60 < 10)
					{
						time = "00:00:0" +sec%60;
					}
					else
					{
						time = "00:00:" +sec%60;
					}

				}
			}
		}
		return time;
	}
}
