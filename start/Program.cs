using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the splash scene, then advances frames at a fixed step until the
/// game loads another scene. Later scenes are not written, so they load empty.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
		Application.dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");

		Host.LoadScene("Splash");
		Host.Deferred(() =>
		{
			new GameObject("SplashZDriver").AddComponent<MeshButton>();
			new GameObject("SplashMenu").AddComponent<SplashMenu>();
		});

		for (int frame = 0; frame < 3000 && Application.loadedLevelName == "Splash"; frame++)
		{
			Host.Step(1f / 30f);
		}
		Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
		return Application.loadedLevelName == "Splash" ? 1 : 0;
	}
}
