using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty prefs and a fresh boot, and drives the game with the host's own commands.
/// A command that fails, or a script that throws inside a frame, fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter stderr = Console.Error;
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		Engine.Reset();
		PhotonNetwork.Disconnect();
		if ((object)GPS.instance != null)
			GPS.instance.logout();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		UnityEngine.Random.InitState(7);
		Screen.SetResolution(1920, 1080, true);
		Console.SetError(log);
	}

	/// <summary>Boots as the program does and runs until the menu is up.</summary>
	protected string Boot()
	{
		Program.Boot();
		return Run("wait 0.1");
	}

	/// <summary>Boots, then loads a scene as a level's Play button does.</summary>
	protected void Scene(string name)
	{
		Boot();
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		Run("wait 0.1");
	}

	protected string Run(params string[] lines)
	{
		string all = "";
		foreach (string l in lines) {
			string o = Commands.Run(l);
			Assert.DoesNotContain("  error:", o);
			all += o;
		}
		return all;
	}

	protected static GameObject Go(string path)
	{
		return Commands.Find(path);
	}

	protected static string Text(string path)
	{
		return Go(path).GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static bool Shown(string path)
	{
		return Go(path).activeInHierarchy;
	}

	public void Dispose()
	{
		Console.SetError(stderr);
		Assert.DoesNotContain("[Exception]", log.ToString());
	}
}
