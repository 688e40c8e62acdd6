using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The daily login reward: the first login of a day gives that day's gift from the gift table,
	/// kept once claimed from the daily reward popup; a later login the same day gives nothing.
	/// </summary>
	public class DailyRewardTests : GameTest
	{
		[Fact]
		public void TheDayTwoGiftClaimedFromThePopupIsStillThereAfterARestart()
		{
			Boot();
			// Yesterday was the first day of the streak and its gift was taken.
			Manager.UserProfileManager.FirstAwardDayTime = DateTime.Today.AddDays(-1);
			Manager.UserProfileManager.LastAwardDay = 1;
			DailyRewardPopup popup = SceneBuilder.Popup<DailyRewardPopup>(PopupType.DailyReward);
			SceneBuilder.Wire(popup, "dailyRewardContentList", new DailyRewardContent[0]);
			SceneBuilder.PopupRoot(popup);

			// As the map's and the lab's reward buttons claim it.
			Manager.DailyRewardManager.ShowDailyRewardPopup();
			Player.RunFrames(30);

			// Gift "2" is 150 coins.
			Assert.Equal(2, Manager.DailyRewardManager.AwardGift);
			Player.Quit();
			Player.Reset();
			Boot();
			Assert.Equal(150, Manager.UserProfileManager.GetSelectedProfile().Coins);
			Assert.Equal(2, Manager.UserProfileManager.LastAwardDay);
		}

		[Fact]
		public void SecondLoginTheSameDayGivesNothing()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

			Manager.DailyRewardManager.ProcessDailyReward();
			Assert.Equal(100, profile.Coins);

			Manager.DailyRewardManager.ProcessDailyReward();
			Assert.Equal(100, profile.Coins);
			Assert.False(Manager.DailyRewardManager.HasDailyReward());
		}
	}
}
