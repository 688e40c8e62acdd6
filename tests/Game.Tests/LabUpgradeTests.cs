using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The science lab's upgrade: a robot picked in the inventory is fed resources in the upgrade
	/// lab, which turns their exp into the robot's level and charges its level x 10 coins for each
	/// resource.
	/// </summary>
	public class LabUpgradeTests : GameTest
	{
		[Fact]
		public void FeedingFiveResourcesToARobotRaisesItsLevelAndChargesTheCoins()
		{
			UnitData robot = OwnRobotAndResources(1000);
			LabScene lab = LabScene.Build();

			FeedAllResourcesToTheRobot(lab);
			// Level 1 x 10 coins for each of the five resources.
			Assert.Equal("50", lab.CostCoin.text);
			UICamera.Click(lab.ConfirmButton);
			Player.RunFrames(10);

			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			Assert.Equal(950, profile.Coins);
			Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("slot01_Res004_ItemQty"));
			// Five rank B resources give 5 x 50 exp: past the 100 of level 1.
			Assert.Equal(250, robot.Exp);
			Assert.Equal(2, robot.Level);
			profile.ReloadUserProfile();
			UnitData saved = Assert.IsType<UnitData>(Assert.Single(profile.InvData.Values));
			Assert.Equal(2, saved.Level);

			// Closing the result window shows the new level in the upgrade lab.
			UICamera.Click(lab.CloseResultButton);
			Assert.Equal("2", lab.UpgradeInfoLevel.text);
		}

		[Fact]
		public void AnUpgradeTheCoinsDoNotCoverIsRefusedAndSpendsNothing()
		{
			UnitData robot = OwnRobotAndResources(49);
			LabScene lab = LabScene.Build();

			FeedAllResourcesToTheRobot(lab);
			UICamera.Click(lab.ConfirmButton);
			Player.RunFrames(10);

			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			Assert.Equal(49, profile.Coins);
			Assert.Equal(5, profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty);
			Assert.Equal(0, robot.Exp);
			Assert.Equal(Localization.instance.Get("txt_NotEnoughCoinMsg"), SceneBuilder.PopupMessage(PopupType.Message));
		}

		/// <summary>Boots with the coins given, a level 1 robot in the inventory and five rank B resources.</summary>
		static UnitData OwnRobotAndResources(int coins)
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Coins = coins;
			profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty = 5;
			profile.SaveResoures();
			UnitData robot = new UnitData("G01", 0, 20);
			profile.AddInvData(robot);
			profile.SaveInvData();
			return robot;
		}

		/// <summary>
		/// In the inventory, taps the robot's cell (the one after the hero's), goes to the upgrade lab
		/// and puts all five resources in its first slot with the picker's bar.
		/// </summary>
		static void FeedAllResourcesToTheRobot(LabScene lab)
		{
			LabScene.Tap(lab.InventoryGrid.GetComponentsInChildren<InvCell>()[1]);
			UICamera.Click(lab.UpgradeLabButton);
			lab.PutAllOfTheFirstResourceInTheSlot();
		}
	}
}
