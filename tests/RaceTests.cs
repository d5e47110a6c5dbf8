/*
 * Plays multiplayer races from the menu through to the result screen. Connect boots and presses
 * the multiplayer play button. Raise injects an event as if the other client had sent it. Run
 * moves time, input and trigger contacts forward through commands such as wait, press and touch.
 * Tests either race the bot that joins when no one else arrives or answer for a second player with
 * events, then check rewards, prefs and which panels are shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
	// from the menu into a race map, as the Play button does
	void Connect(string wait = "3")
	{
		// The default 3 s wait leaves the player in the waiting room; "59" matches
		// RaceAgainstBot's waits of 3, 30.1, 20 and 6 s, so the race is already running.
		Boot();
		Run("click MP_Connect MP_Connect.clickPlayMP", "wait " + wait);
	}

	// an event from the other client, as the Photon stand-in delivers it
	void Raise(byte code, object content)
	{
		// ReceiverGroup.All delivers the event to this client too, and the 0.02 s wait lets it be
		// handled before the next assertion.
		PhotonNetwork.RaiseEvent(code, content, false, new RaiseEventOptions { Receivers = ReceiverGroup.All });
		Run("wait 0.02");
	}

	[Fact]
	public void RaceAgainstBot()
	{
		Connect();
		Assert.True(PhotonNetwork.inRoom && Shown("waitPlayer"));
		Assert.False(Go("player").GetComponent<RCC_CarControllerV3>().enabled);
		Run("wait 30.1");
		// After about 30 s with no opponent the bot is spawned and the 25 s countdown starts.
		Assert.True(Go("bot") && Shown("timer/t25") && !Shown("waitPlayer"));
		Run("wait 20");
		Assert.Equal(Go("resp_2").transform.position, Go("bot").transform.position);
		Run("wait 6", "press gas", "wait 2");
		Assert.True(Go("player").GetComponent<RCC_CarControllerV3>().enabled && Shown("mpHUD") && !Shown("timer"));
		// The distance label is the player's x position truncated to whole metres, and the enemy
		// slider follows the bot's x.
		Assert.Equal((int)Go("player").transform.position.x + " m.", Text("distMe"));
		Assert.Equal(Go("bot").transform.position.x, Go("sliderEnemy").GetComponent<Slider>().value);
		Run("touch endArea player", "touch endArea bot");
		// Finishing first pays 1500 money and 300 exp against the bot's 500 and 100; with fresh
		// prefs, the stored totals equal the reward.
		Assert.True(Shown("mpResult") && Shown("win") && !Shown("defeat"));
		Assert.Equal(new[] { "You", "Enemy", "1500", "300", "500", "100" }, new[] { "placeName1", "placeName2", "myMoney", "myExp", "enemyMoney", "enemyExp" }.Select(Text));
		Assert.Equal(1500, PlayerPrefs.GetInt("money"));
		Assert.Equal(300, PlayerPrefs.GetInt("exp"));
	}

	[Fact]
	public void AfterTheRace()
	{
		Connect("59");
		// Doubling turns 1500 and 300 into 3000 and 600 and hides mpX2, so it can be used once.
		Run("touch endArea player", "touch endArea bot", "click UI UI_Controller.MP_DoubleReward", "click UI UI_Controller.MP_GetTicket");
		Assert.Equal(new[] { "3000", "600", "5" }, new[] { "myMoney", "myExp", "tickets" }.Select(Text));
		Assert.Equal(3000, PlayerPrefs.GetInt("money"));
		Assert.False(Shown("mpX2"));
		Run("click mpMode MP_Mode.click_Restart");
		Assert.True(!Shown("mpResult") && Shown("timer/t25") && Go("bot"));
		Run("wait 26");
		Assert.True(Go("player").GetComponent<RCC_CarControllerV3>().enabled);
		// The next race spends a ticket, 5 to 4, and returns to the waiting room; with 0 tickets
		// it stops at noTicket.
		Run("click mpMode MP_Mode.click_NextRace", "wait 3");
		Assert.Equal(4, PlayerPrefs.GetInt("tickets"));
		Assert.True(PhotonNetwork.inRoom && Shown("waitPlayer"));
		PlayerPrefs.SetInt("tickets", 0);
		Run("click mpMode MP_Mode.click_NextRace");
		Assert.True(Shown("noTicket"));
		// Going to the menu disconnects, and the 0.1 s wait lets the menu load.
		Run("click UI UI_Controller.Menu", "wait 0.1");
		Assert.True(!PhotonNetwork.connected && Shown("winMain"));
	}

	[Fact]
	public void CrashesInRace()
	{
		Connect("59");
		// A fall after the checkpoint puts the player back near x 150 with an explosion; the bot
		// does the same after its own checkpoint and shows action3.
		Run("press gas", "touch checkpoint player", "touch fall player");
		Assert.InRange(Go("player").transform.position.x, 150f, 151f);
		Assert.True(Shown("explosion(Clone)"));
		Run("touch botCheckpoint1 bot", "touch fall bot");
		Assert.True(Shown("actionEnemy/action3"));
		Assert.InRange(Go("bot").transform.position.x, 150f, 151f);
		Go("player").transform.position = new Vector3(200, 1, 0);
		// Negative fuel brings the car back to the checkpoint within 2.1 s with fuel refilled
		// above 90.
		Go("player").GetComponent<RCC_CarControllerV3>().fuel = -1;
		Run("wait 2.1");
		Assert.InRange(Go("player").transform.position.x, 150f, 152f);
		Assert.True(Go("player").GetComponent<RCC_CarControllerV3>().fuel > 90);
	}

	[Fact]
	public void SecondPlayer()
	{
		Connect();
		// Event 1 with Ready starts the countdown without a bot, and all enemy checkpoints stay
		// inactive.
		Raise(1, "Ready");
		Assert.True(Shown("timer/t25") && !Shown("waitPlayer"));
		Assert.DoesNotContain(MP_Mode.instance.enemyCheckpoints, c => c.active);
		Run("wait 31");
		Assert.Null(LevelController.instance.carGO_bot);
		Assert.True(Go("player").GetComponent<RCC_CarControllerV3>().enabled);
		Run("touch endArea player");
		// Event 6 with a two-string payload fills the enemy's row in the result table.
		Raise(6, new[] { "2", "40" });
		Assert.Equal("Enemy", Text("placeName2"));
		// A restart click alone shows no prompt; after the other side raises event 5, restartAsk
		// appears, and a second click restarts with the countdown.
		Run("click mpMode MP_Mode.click_Restart");
		Assert.False(Shown("restartAsk"));
		Raise(5, "restart");
		Assert.True(Shown("restartAsk"));
		Run("click mpMode MP_Mode.click_Restart");
		Assert.True(!Shown("mpResult") && Shown("timer/t25"));
	}

	[Fact]
	public void RaceFinish_SecondPlace_BadPayloads_TimeExpired()
	{
		Connect("59");
		Run("touch endArea bot", "touch endArea player");
		Assert.True(Shown("defeat") && !Shown("win"));
		Assert.Equal(new[] { "Enemy", "You", "500", "100" }, new[] { "placeName1", "placeName2", "myMoney", "myExp" }.Select(Text));
		string time = Text("placeTime2");
		// Each malformed event 6 payload (null, too short, non-numeric, empty or not an array)
		// must leave money, exp and the enemy's time unchanged.
		foreach (object bad in new object[] { null, new[] { "player" }, new[] { "player", "x" }, new[] { "timeExpired", "" }, 7 })
			Raise(6, bad);
		Assert.Equal(500, PlayerPrefs.GetInt("money"));
		Assert.Equal(100, PlayerPrefs.GetInt("exp"));
		Assert.Equal(time, Text("placeTime2"));
		Assert.True(Shown("places") && !Shown("timeExpired"));
		// Setting stat_timer to 299.5 and waiting 1 s takes it to about 300.5, enough to swap the
		// places table for the timeExpired panel.
		MP_Mode.instance.stat_timer = 299.5f;
		Run("wait 1");
		Assert.True(Shown("timeExpired") && !Shown("places"));
	}

	[Fact]
	public void GetTimeText_Boundaries()
	{
		// Seconds are formatted as hours, minutes and seconds with two digits each, so 125 gives
		// 00:02:05 and 3600 gives 01:00:00.
		Assert.Equal(new[] { "00:00:59", "00:01:00", "00:02:05", "01:00:00" }, new long[] { 59, 60, 125, 3600 }.Select(s => MP_Mode.getTimeText(s)));
	}
}
