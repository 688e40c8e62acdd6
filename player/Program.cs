using System;
using UnityEngine;

/// <summary>
/// The start: Unity would load "InitScene", whose one object is the "Manager" prefab. This does that
/// part of the host, then runs frames until the level Manager.Awake asks for is loaded and settled.
/// The engine log goes to the console; the save lands in PERSISTENT_DATA_PATH (default: save/).
/// </summary>
public static class Program
{
	public static int Main()
	{
		ManagerPrefab.Boot();
		Player.RunFrames(60, 1f / 30f);
		Player.Quit();

		Console.WriteLine("Loaded level: " + Application.loadedLevelName);
		Console.WriteLine("Save folder: " + Application.persistentDataPath);
		return Application.loadedLevelName == "Title" ? 0 : 1;
	}
}
