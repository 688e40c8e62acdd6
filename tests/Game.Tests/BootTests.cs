using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: InitScene's Manager restores the first save slot and loads the Title level.</summary>
	public class BootTests : GameTest
	{
		[Fact]
		public void FirstBootOnAnEmptySaveMakesSlot01WithHero01AndLoadsTitle()
		{
			Boot();

			Assert.Equal("Title", Application.loadedLevelName);
			Assert.Equal("Hero01", PlayerPrefs.GetString("slot01_SelectedHero"));
			Assert.Equal("Hero01", Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey);
		}
	}
}
