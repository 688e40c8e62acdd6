using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts from an empty world, an empty save folder of its own, an empty Parse server,
	/// no Muneris callbacks and an offline device.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string SaveFolder;

		protected GameTest()
		{
			SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
			Player.Reset();
			Parse.ParseStore.Reset();
			Muneris.Muneris.Reset();
			Application.internetReachability = NetworkReachability.NotReachable;
		}

		/// <summary>
		/// Starts the game as the player does: InitScene with the Manager prefab, then frames until
		/// Manager.Awake's Title level is loaded.
		/// </summary>
		protected static GameObject Boot()
		{
			Player.LoadLevel("InitScene");
			GameObject manager = ManagerPrefab.Build();
			manager.SetActive(true);
			for (int frame = 0; frame < 300 && Application.loadedLevelName != "Title"; frame++)
				Player.RunFrame(1f / 30f);
			Player.RunFrames(10, 1f / 30f);
			return manager;
		}

		public void Dispose()
		{
			Player.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
