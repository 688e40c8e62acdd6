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
		public void TheDayFourGiftClaimedFromThePopupIsStillThereAfterARestart()
		{
			Boot();
			// The streak began three days ago and yesterday's gift was taken.
			Manager.UserProfileManager.FirstAwardDayTime = DateTime.Today.AddDays(-3);
			Manager.UserProfileManager.LastAwardDay = 3;
			DailyRewardPopup popup = SceneBuilder.Popup<DailyRewardPopup>(PopupType.DailyReward);
			SceneBuilder.Wire(popup, "dailyRewardContentList", new DailyRewardContent[0]);
			SceneBuilder.PopupRoot(popup);

			// As the map's and the lab's reward buttons claim it.
			Manager.DailyRewardManager.ShowDailyRewardPopup();
			Player.RunFrames(30);

			// Gift "4" is 250 coins and an energy cell.
			Assert.Equal(4, Manager.DailyRewardManager.AwardGift);
			Restart();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			Assert.Equal(250, profile.Coins);
			Assert.Equal(1, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
			Assert.Equal(4, Manager.UserProfileManager.LastAwardDay);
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
