using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The profile's settings: kept through EncryptedPlayerPrefs in the save folder across a restart.</summary>
	public class ProfileTests : GameTest
	{
		[Fact]
		public void WatchedOpeningAndMusicVolumeAreReadBackAfterQuitAndRestart()
		{
			Boot();
			Assert.False(Manager.UserProfileManager.isWatchedOpening);
			Manager.UserProfileManager.isWatchedOpening = true;
			Manager.UserProfileManager.BackgroundMusicVolume = 0.3f;
			Player.Quit();

			// A new run on the same save folder: nothing is carried over in memory.
			Player.Reset();
			Boot();

			Assert.True(Manager.UserProfileManager.isWatchedOpening);
			Assert.Equal(0.3f, Manager.UserProfileManager.BackgroundMusicVolume);
		}
	}
}
