using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The science lab's research: resources put in the research slots are turned into a new robot,
	/// charging their coin cost.
	/// </summary>
	public class LabTests : GameTest
	{
		[Fact]
		public void ResearchWithFiveRankBResourcesMakesARobotAndChargesTheirCost()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Coins = 5000;
			profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty = 5;
			LabScene lab = LabScene.Build();

			UICamera.Click(lab.ResearchLabButton);
			// In the resource picker, drag the bar to all five and take them.
			lab.PutAllOfTheFirstResourceInTheSlot();
			Assert.Equal("3000", lab.CostCoin.text);
			UICamera.Click(lab.ConfirmButton);
			Player.RunFrames(10);

			Assert.Equal(2000, profile.Coins);
			Assert.Equal(0, profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty);
			Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("slot01_Res004_ItemQty"));
			UnitData robot = Assert.IsType<UnitData>(profile.InvData.Values.Single());
			Assert.Contains(robot.Key, ConfigGroup.ArmyUnitConfig.GachaList.Select(def => def.Key));
		}

		[Fact]
		public void TheLabTutorialWaitsOnItsLastStepForThePlayerToPressGoBack()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Coins = 5000;
			profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty = 5;
			// Stages 1 and 2 cleared after the first UI tutorial: the lab plays its tutorial.
			profile.Advance();
			profile.Advance();
			profile.UITutorialProgress = 2;
			LabScene lab = LabScene.Build();

			// Each step's one-line dialog is read before its highlighted button is pressed.
			BattleScene.ReadDialog(1);
			UICamera.Click(lab.ResearchLabButton);
			BattleScene.ReadDialog(1);
			// The slot's dialog waits behind the resource picker; the confirm button's comes next.
			lab.PutAllOfTheFirstResourceInTheSlot();
			BattleScene.ReadDialog(1);
			BattleScene.ReadDialog(1);
			UICamera.Click(lab.ConfirmButton);
			Player.RunFrames(10);
			UICamera.Click(lab.CloseResultButton);
			BattleScene.ReadDialog(1);

			Assert.True(lab.Controller.PlayTutorial);
			Assert.Equal(ScienceLabUIController.Phase.ResearchLab, lab.Controller.NowPhase);
			Assert.NotNull(lab.GobackButton.GetComponent<UIPanel>());

			UICamera.Click(lab.GobackButton);

			Assert.False(lab.Controller.PlayTutorial);
			Assert.Equal(ScienceLabUIController.Phase.RobotsTab, lab.Controller.NowPhase);
		}
	}
}
