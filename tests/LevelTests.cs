/*
 * Plays level scenes through the host's text commands and checks the state the game leaves behind:
 * object positions and visibility, HUD and result texts, PlayerPrefs counters, and fields read
 * straight from game scripts. Each test first loads a level with Scene. It then alternates Run
 * calls (press, release, wait, touch, click, tap, get) with assertions. Several tests also write a
 * script field or a transform directly, then run a short wait such as 0.02 so the scripts react
 * before the next check.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tap maps a world point to screen pixels at 20 pixels per unit from the centre, which is the
/// inverse of Camera.ScreenPointToRay. At 1920x1080, Tap(10, -1) gives tap 1160 420.
/// ScreenPointToRay then turns that back into x = 0 + (1160 - 960) / 20 = 10 and y = 5 + (420 -
/// 540) / 20 = -1.
/// </summary>
public class LevelTests : GameTest
{
	// a tap on the world point (x, y) as the side camera at (0,5,-20) sees it
	static string Tap(int x, int y) => FormattableString.Invariant($"tap {Screen.width / 2f + 20 * x} {Screen.height / 2f + 20 * (y - 5)}");

	/// <summary>
	/// Blocks are sorted by world x, so index 0 is the leftmost block on the track and the last
	/// index is the newest one ahead.
	/// </summary>
	static Block[] Blocks() => UnityEngine.Object.FindObjectsOfType<Block>().OrderBy(b => b.transform.position.x).ToArray();

	[Fact]
	public void DrivingAndHud()
	{
		Scene("level_1");
		RCC_CarControllerV3 car = Go("player").GetComponent<RCC_CarControllerV3>();
		Run("press gas", "wait 3");
		float x = Go("player").transform.position.x, v = car.speed;
		Assert.True(x > 20 && v > 50);
		// The distance label is x cut down to whole metres with " m." added, so x = 23.8 must show
		// "23 m.".
		Assert.Equal((int)x + " m.", Text("dist"));
		Assert.NotEqual(0f, Go("ArrowSpeed").transform.eulerAngles.z);
		Assert.NotEqual(0f, Go("ArrowFuel").transform.eulerAngles.z);
		Assert.False(Shown("lowFuel"));
		Run("release gas", "press brake", "wait 1");
		// One second of braking must take more than 40 off the speed reached after three seconds
		// of gas.
		Assert.True(car.speed < v - 40);
		// Lowering fuel to 15 must bring up the low-fuel warning within one 0.02 wait, while
		// earlier it stayed hidden.
		car.fuel = 15;
		Run("wait 0.02");
		Assert.True(Shown("lowFuel"));
	}

	[Fact]
	public void OutOfFuel()
	{
		Scene("level_1");
		// From a fresh start, 63 seconds of gas uses up the tank; fuelTaskprogress below ends at
		// 100.
		Run("press gas", "wait 63");
		Assert.True(Shown("result") && !Shown("HUD"));
		Assert.Equal("Out of fuel", Text("whyEnd"));
		int m = PlayerPrefs.GetInt("recordlevel_1");
		Assert.True(m > 1000);
		// The reward texts follow from the record m. For example, m = 1234 shows "1234 m." twice,
		// a reward of "1234", and "123" experience by integer division.
		Assert.Equal(new[] { m + " m.", m + " m.", m + "", m / 10 + "" }, new[] { "curResult", "sumDist", "reward", "rewardExp" }.Select(Text));
		// With empty prefs at the start of the test, a single run makes record, sumDist and money
		// all equal m.
		Assert.Equal(new[] { m, m, m, m / 10, 100 }, new[] { "record", "sumDist", "money", "exp", "fuelTaskprogress" }.Select(k => PlayerPrefs.GetInt(k)));
		// a fuel upgrade (a 150 tank) drives further
		PlayerPrefs.SetInt("fuel0", 10);
		UnityEngine.SceneManagement.SceneManager.LoadScene("level_1");
		Run("wait 0.1", "press gas", "wait 93");
		// A longer 93-second wait is allowed for the bigger tank, and the new record must beat the
		// first one by over 40 percent.
		Assert.True(PlayerPrefs.GetInt("recordlevel_1") > m * 1.4);
	}

	[Fact]
	public void Checkpoints()
	{
		Scene("level_1");
		Run("touch checkpoint player", "touch fall player");
		Assert.True(Shown("result"));
		Assert.Equal("Crash!", Text("whyEnd"));
		Run("click UI UI_Controller.LastCP");
		// LastCP puts the car back at the checkpoint touched before the crash, at x 150 and y 1.
		Assert.Equal(new Vector3(150, 1, 0), Go("player").transform.position);
		Run("touch endArea player");
		Assert.Equal("Finish!", Text("whyEnd"));
		Assert.Equal(1, PlayerPrefs.GetInt("level_1EndTaskprogress"));
	}

	[Fact]
	public void FuelCans()
	{
		Scene("level_1");
		RCC_CarControllerV3 car = Go("player").GetComponent<RCC_CarControllerV3>();
		Run("press gas", "wait 6");
		float f = car.fuel;
		Run("touch fuel1 player");
		Assert.True(car.fuel > 99.9f);
		// The task counts the fuel refilled, cut to whole units. For example, f = 93.7 adds
		// (int)6.3 = 6.
		Assert.Equal((int)(100 - f), PlayerPrefs.GetInt("fuelTaskprogress"));
		Assert.False(Shown("fuel1"));
		Assert.True(Shown("fuelEffect(Clone)"));
	}

	[Fact]
	public void ResultScreen()
	{
		Scene("level_1");
		// The run collects a checkpoint and a can, drives for 2 seconds, then crashes, so the
		// result screen's buttons can be tried in turn.
		Run("touch checkpoint player", "touch fuel1 player", "press gas", "wait 2", "touch fall player");
		int money = PlayerPrefs.GetInt("money");
		Run("click UI UI_Controller.x2");
		Assert.Equal(2 * money, PlayerPrefs.GetInt("money"));
		Assert.Equal(2 * money + "", Text("reward"));
		// After doubling, the x2 button is hidden, so the reward cannot be doubled a second time.
		Assert.False(Shown("x2"));
		Run("click UI UI_Controller.LastCP");
		Assert.True(Shown("HUD") && !Shown("result"));
		Assert.Equal(150f, Go("player").transform.position.x);
		Run("touch fall player", "click UI UI_Controller.Restart");
		// Restart puts the car back at x 0 and brings back the fuel can that was taken at 1120.
		Assert.True(Shown("HUD") && Shown("fuel1"));
		Assert.Equal(0f, Go("player").transform.position.x);
		Run("click UI UI_Controller.Menu", "wait 0.1");
		Assert.True(Shown("winMain"));
	}

	[Fact]
	public void Pause()
	{
		Scene("level_1");
		RCC_CarControllerV3 car = Go("player").GetComponent<RCC_CarControllerV3>();
		Run("open pause", "click UI UI_Controller.Pause true", "press gas", "wait 1");
		// While paused, one second of gas leaves the car at its start.
		Assert.Equal(0f, Go("player").transform.position.x);
		Assert.Equal(Color.gray, Go("btnRot").GetComponent<Image>().color);
		Run("click UI UI_Controller.SetType 2");
		Assert.Equal(Color.gray, Go("btnGas").GetComponent<Image>().color);
		Assert.True(Shown("type2") && !Shown("type1"));
		// Choosing control type 2 is saved under typeControll and swaps the type1 controls for
		// type2.
		Assert.Equal(2, PlayerPrefs.GetInt("typeControll"));
		// After unpausing, gas1 and left are the type 2 inputs, and left is read back as leftInput
		// = 1.
		Run("close pause", "click UI UI_Controller.Pause false", "press gas1", "press left", "wait 1");
		Assert.True(Go("player").transform.position.x > 1);
		Assert.Equal(1f, car.leftInput);
	}

	[Fact]
	public void Winch()
	{
		Scene("level_1");
		Winch w = Go("player").GetComponent<Winch>();
		Run("click UI UI_Controller.Winch", Tap(10, -1), "wait 4");
		Assert.True(w.goWingh && Shown("winchClose") && !Shown("winch"));
		// The tap at world (10, -1) becomes the far end of the winch line.
		Assert.Equal(new Vector3(10, -1, 0), w.winch.GetPosition(1));
		// pulled from rest toward the anchor, along the ground
		Assert.InRange(Go("player").transform.position.x, 3f, 10f);
		// The car is pulled along the ground, so its height stays at 1.
		Assert.Equal(1f, Go("player").transform.position.y);
		Run("click UI UI_Controller.CloseWinch");
		Assert.False(w.goWingh || Shown("winchClose"));
		// An anchor 25 units ahead and one 5 units behind are both refused: the winch stays off
		// and its button stays shown.
		Run("click UI UI_Controller.Winch", Tap(25, -1), "wait 0.1");
		Assert.False(w.goWingh);
		Assert.True(Shown("winch"));
		Run("click UI UI_Controller.Winch", Tap(-5, -1), "wait 0.1");
		Assert.False(w.goWingh);
		Assert.True(Shown("winch"));
	}

	[Fact]
	public void GeneratedTracks()
	{
		Scene("level_4");
		// A generated level starts with three blocks 100 units apart; moving the player to x 250
		// adds a fourth block at 400.
		Assert.Equal(new[] { 100f, 200f, 300f }, Blocks().Select(b => b.transform.position.x));
		Go("player").transform.position = new Vector3(250, 1, 0);
		Run("wait 0.02");
		Assert.Equal(400f, Blocks().Last().transform.position.x);
		Run("click UI UI_Controller.Restart");
		Assert.Equal(new[] { 100f, 200f, 300f }, Blocks().Select(b => b.transform.position.x));
	}

	[Fact]
	public void BreakableProps()
	{
		Scene("level_1");
		DestController d = Go("prop").GetComponent<DestController>();
		Run("touch prop player");
		// Touching the prop hides it and removes its collider, starts its particles, and plays the
		// "break" clip.
		Assert.False(d.mr.enabled || d.mc.enabled);
		Assert.True(d.destr.isPlaying);
		Assert.Equal("break", d.audio.clip.name);
		// a broken prop has no collider to hit
		d.audio.clip = null;
		Run("touch prop player");
		Assert.Null(d.audio.clip);
		d.transform.position = new Vector3(70, 3, 0);
		Run("click UI UI_Controller.Restart");
		Assert.True(d.mr.enabled && d.mc.enabled);
		// Restart rebuilds the prop where it started, even after it has been moved.
		Assert.Equal(new Vector3(60, 1, 0), d.transform.position);
	}

	[Fact]
	public void Dirt()
	{
		Scene("level_1");
		Run("touch dirt wheelFR");
		// Only the wheel that touched dirt gets stiffness 8; the rear right wheel keeps 0.
		Assert.Contains("stiffness=8}", Run("get wheelFR WheelCollider.forwardFriction"));
		Assert.Equal(0f, Go("wheelRR").GetComponent<WheelCollider>().forwardFriction.stiffness);
	}

	[Fact]
	public void Weather()
	{
		Scene("level_1");
		Assert.Equal("skySunny", RenderSettings.skybox.name);
		Assert.Contains("  = 500\n", Run("get RenderSettings.fogEndDistance"));
		// Far along the track, the fog closes in within one second; back at x 100, it returns to
		// 500 within a single frame.
		Go("player").transform.position = new Vector3(400, 1, 0);
		Run("wait 1");
		Assert.InRange(RenderSettings.fogEndDistance, 41f, 400f);
		Go("player").transform.position = new Vector3(100, 1, 0);
		Run("wait 0.02");
		Assert.Equal(500f, RenderSettings.fogEndDistance);
		// Weather is picked at random on each start, with the generator seeded to 7 by the base
		// class. Up to 20 restarts are tried until the sky turns cloudy, which sets fog to 200 and
		// the light to 0.6.
		for (int i = 0; i < 20 && RenderSettings.skybox.name == "skySunny"; i++)
			Run("click UI UI_Controller.Restart");
		Assert.Equal("skyCloudy", RenderSettings.skybox.name);
		Assert.Equal(200f, RenderSettings.fogEndDistance);
		Assert.Equal(0.6f, Go("dirLight").GetComponent<Light>().intensity);
	}

	[Fact]
	public void CollisionSpheres()
	{
		Scene("level_1");
		Assert.Equal(new Vector3(10, 2, 0), Go("sphere1").transform.position);
		Go("anchor2").transform.position = new Vector3(30, 3, 0);
		Run("wait 0.02");
		// sphere2 follows anchor2 within one frame and is not drawn.
		Assert.Equal(new Vector3(30, 3, 0), Go("sphere2").transform.position);
		Assert.False(Go("sphere2").GetComponent<MeshRenderer>().enabled);
		// Go throws when no object has the given path, so straySphere must not exist.
		Assert.Throws<Exception>(() => Go("straySphere"));
	}

	[Fact]
	public void CameraDepth()
	{
		Scene("level_1");
		Assert.Equal(DepthTextureMode.Depth, Go("Camera").GetComponent<Camera>().depthTextureMode);
	}

	[Fact]
	public void FuelEnd_OnlyTwoSecondsBelowZero()
	{
		Scene("level_1");
		RCC_CarControllerV3 car = Go("player").GetComponent<RCC_CarControllerV3>();
		// Fuel at exactly 0 does not end the run.
		car.fuel = 0;
		Run("wait 3");
		Assert.False(Shown("result"));
		car.fuel = -1;
		// Fuel below zero ends the run only after it has stayed below zero for between 1.9 and 2.1
		// seconds.
		Run("wait 1.9");
		Assert.False(Shown("result"));
		Run("wait 0.2");
		Assert.True(Shown("result"));
	}

	[Fact]
	public void CheckPoints_OnlyActiveZonesAndPlayer_NoCrashTask()
	{
		Scene("level_1");
		// Zones touched by something other than the player do nothing: the checkpoint stays at the
		// start and no result screen appears.
		Run("touch checkpoint prop", "touch fall prop", "touch endArea prop");
		Assert.Equal(new Vector3(0, 1, 0), LevelController.instance.lastCheckPoint);
		Assert.False(Shown("result"));
		LevelController.instance.crash = true;
		Run("wait 0.02");
		Assert.Equal("Crash!", Text("whyEnd"));
		Run("click UI UI_Controller.LastCP", "touch endArea player");
		Assert.Equal("Finish!", Text("whyEnd"));
		// This finish comes after a crash and a LastCP, and it adds nothing to the end task.
		Assert.Equal(0, PlayerPrefs.GetInt("level_1EndTaskprogress"));
		Run("click UI UI_Controller.LastCP", "touch endArea player");
		Assert.False(Shown("result"));
		// After a Restart, a clean finish counts toward the end task.
		Run("click UI UI_Controller.Restart", "touch endArea player");
		Assert.Equal(1, PlayerPrefs.GetInt("level_1EndTaskprogress"));
	}

	[Fact]
	public void Blocks_JoinEdgeToEdge_FinishAt50And30()
	{
		foreach ((string scene, string finish, int at) in new[] { ("level_4", "blockFinish(Clone)", 50), ("level_5", "oldBlockFinish(Clone)", 30) }) {
			Scene(scene);
			// The player moves ahead 100 units at a time so that new blocks keep being generated
			// until the finish block appears. The x < 10000 limit stops the loop if it never does.
			for (int x = 250; x < 10000 && !Blocks().Any(k => k.name == finish); x += 100) {
				Go("player").transform.position = new Vector3(x, 1, 0);
				Run("wait 0.02");
			}
			Block[] b = Blocks();
			Assert.Equal(at + 1, b.Length);
			Assert.Equal(finish, b[at].name);
			for (int i = 1; i < b.Length; i++) {
				// Each block's left joint must sit on the previous block's right joint, to 3
				// decimal places in both x and y.
				Assert.Equal(b[i - 1].pointRight.position.x, b[i].pointLeft.position.x, 3);
				Assert.Equal(b[i - 1].pointRight.position.y, b[i].pointLeft.position.y, 3);
			}
		}
	}
}
