using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene, with cleared PlayerPrefs and id.net server, after
/// its first frame; what the game and the stand-ins print is kept in Output.
/// </summary>
public abstract class SceneTest
{
	private readonly StringWriter output = new StringWriter();

	protected SceneTest()
	{
		File.Delete("IdnetServer.txt");
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
		Scene();
		PlayerLoop.Run(0);
	}

	protected string Output { get { return output.ToString(); } }

	/// <summary>Builds the scene again, keeping PlayerPrefs and the server; its first frame is the caller's.</summary>
	protected static void Scene(bool withIdNet = true, string url = "https://games.example/play")
	{
		Application.absoluteURL = url;
		Program.Build(withIdNet);
	}

	protected static void Play(params string[] lines)
	{
		Array.ForEach(lines, Program.Play);
	}

	protected static GameManager Game { get { return ALRORIOSingleton<GameManager>.I; } }
	protected static IdNetManager IdNet { get { return IdNetManager.I; } }
	protected static string Label(string name) { return GameObject.Find(name).GetComponent<MenuText>().Text; }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }
}
