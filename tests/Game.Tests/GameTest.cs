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
	/// no Muneris callbacks, no repair slot map (the game keeps it in a static) and an offline device.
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
			RepairController.inSlotData = null;
			Application.internetReachability = NetworkReachability.NotReachable;
		}

		/// <summary>Starts the game as the player does (ManagerPrefab.Boot), then lets the Title level settle.</summary>
		protected static void Boot()
		{
			ManagerPrefab.Boot();
			Player.RunFrames(10, 1f / 30f);
		}

		/// <summary>Quits as the player does (PlayerPrefs written) and starts the game again on the same save.</summary>
		protected static void Restart()
		{
			Player.Quit();
			Player.Reset();
			Boot();
		}

		public virtual void Dispose()
		{
			Player.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
