using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the boot scene, then runs the typed commands of standard input.
/// </summary>
public static class Program
{
	public static void Boot()
	{
		Engine.SceneBuilder = Scenes;
		SceneManager.LoadScene("loading");
		Engine.Step(0.02f);
	}

	static void Scenes(string name)
	{
		if (name == "loading")
			MenuScene.Loading();
		else if (name == "menu")
			MenuScene.Menu();
		else
			LevelScene.Build(name);
	}

	public static void Main()
	{
		Boot();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			Console.Write(Commands.Run(line));
		}
	}
}
