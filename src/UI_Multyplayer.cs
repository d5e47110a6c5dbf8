/*
 * Manages multiplayer entry tickets stored under "tickets", with a default of 3. OnEnable reloads
 * the count, applies the daily top-up and locks multiplayer until "exp" reaches 3000. JoinRoom
 * spends one ticket, AddTickets grants two, and PlayMP starts connecting only while at least one
 * ticket remains.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Multyplayer : MonoBehaviour {
	public Text countTicketsText;

	public GameObject[] notReady;

	public GameObject panelPrice;
	public GameObject dontHaveTicket;

	int countTickets;

	public GameObject connecting;

	public GameObject error;

	public static UI_Multyplayer instance;

	void Start()
	{
		instance = this;
	}

	void OnEnable()
	{
		connecting.SetActive (false);
		countTickets = ObscuredPrefs.GetInt ("tickets", 3);
		countTicketsText.text = string.Empty + countTickets;
		GetStatusTickets ();

		bool unlocked = true;
		if (ObscuredPrefs.GetInt ("exp", 0) < 3000) {
			unlocked = false;
		}
		foreach (GameObject g in notReady) {
			g.SetActive (!unlocked);
		}

		panelPrice.SetActive (unlocked);
	}

	public void JoinRoom()
	{
		countTickets = ObscuredPrefs.GetInt ("tickets", 3);
		countTickets--;
		countTicketsText.text = string.Empty + countTickets;
		ObscuredPrefs.SetInt ("tickets", countTickets);
		ObscuredPrefs.Save ();
	}

	public void GetStatusTickets()
	{
		// Compares the day of the month with the stored day. The default of 50 never matches, so
		// the first run counts as a new day. A count of 2 or fewer is raised to 3, and a larger
		// count is kept: 1 becomes 3, while 5 stays 5.
		if (System.DateTime.Now.Day != ObscuredPrefs.GetInt ("ticketsDay", 50)) {
			ObscuredPrefs.SetInt ("ticketsDay", System.DateTime.Now.Day);
			if (countTickets <= 2)
				countTickets = 3;
			ObscuredPrefs.SetInt ("tickets", countTickets);
			countTicketsText.text = string.Empty + countTickets;
			ObscuredPrefs.Save ();
		}
	}

	public void AddTickets()
	{
		if (AdsManager.instance.adsReady) {
			if ((bool)GoogleAnalyticsV4.instance)
				GoogleAnalyticsV4.instance.LogEvent ("game", "mp", "ad", 1);
			countTickets = ObscuredPrefs.GetInt ("tickets", 3);
			// The two tickets are saved before the rewarded ad is shown, not when it finishes.
			countTickets+=2;
			ObscuredPrefs.SetInt ("tickets", countTickets);
			ObscuredPrefs.Save ();
			countTicketsText.text = string.Empty + countTickets;
			AdsManager.instance.ShowRewardedAd ();
		}
	}
		
	public void PlayMP()
	{
		if (ObscuredPrefs.GetInt ("tickets", 3) > 0) {
			if((bool)GoogleAnalyticsV4.instance)
				GoogleAnalyticsV4.instance.LogEvent("game", "mp", "start", 1);
			connecting.SetActive (true);
			MP_Connect.instance.clickPlayMP ();
		} else {
			dontHaveTicket.SetActive (true);
		}
	}

	void Update()
	{
	}
}
