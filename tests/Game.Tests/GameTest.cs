using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts from an empty world and an empty save folder of its own.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string SaveFolder;

		protected GameTest()
		{
			SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(SaveFolder);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
			Player.Reset();
		}

		public void Dispose()
		{
			Player.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
