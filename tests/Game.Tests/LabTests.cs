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
	}
}
