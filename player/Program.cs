using System;
using UnityEngine;

/// <summary>
/// The start: Unity would load "InitScene", whose one object is the "Manager" prefab. This does that
/// part of the host, then runs frames until the level Manager.Awake asks for is loaded and settled.
/// The engine log goes to the console; the save lands in PERSISTENT_DATA_PATH (default: save/).
/// </summary>
public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main()
	{
		Player.LoadLevel("InitScene");
		GameObject manager = ManagerPrefab.Build();
		manager.SetActive(true);

		for (int frame = 0; frame < 600 && Application.loadedLevelName != "Title"; frame++)
			Player.RunFrame(FrameTime);
		Player.RunFrames(60, FrameTime);
		Player.Quit();

		Console.WriteLine("Loaded level: " + Application.loadedLevelName);
		Console.WriteLine("Save folder: " + Application.persistentDataPath);
		return Application.loadedLevelName == "Title" ? 0 : 1;
	}
}
