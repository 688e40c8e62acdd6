using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Upgrades bought with coins or gems: the facility lab's upgrade button and the upgrade manager
	/// that the upgrade screens call.
	/// </summary>
	public class UpgradeTests : GameTest
	{
		[Fact]
		public void FacilityUpgradeButtonSpendsTheCoinsAndSavesTheNextLevel()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Coins = 600;

			GameObject lab = new GameObject("FacilityLab");
			FacilityLabUIController ui = lab.AddComponent<FacilityLabUIController>();
			SceneBuilder.Wire(ui, "rawCellPrefab", SceneBuilder.Prefab(FacilityCell(), "Prefabs/UI/FacilityCell").gameObject);
			UIGrid grid = SceneBuilder.Child<UIGrid>(lab, "Grid");
			SceneBuilder.Wire(ui, "ListViewGrid", grid);
			Player.RunFrame();
			FacilityCell cell = System.Array.Find(grid.GetComponentsInChildren<FacilityCell>(), c => c.spIcon.spriteName == "icon_support_inventory");
			Assert.Equal("500", cell.lblPrice.text);

			UICamera.Click(cell.btnUpgrade.gameObject);

			Assert.Equal(100, profile.Coins);
			Assert.Equal("2", profile.AllSupportLevel["invSlotLimit"].LevelNum);
			Assert.Equal("2", Manager.UserProfileManager.GetKeyPairConfig("slot01_invSlotLimit"));
			// What the upgrade popup and buttons read back to show the new level.
			Assert.Equal("2", profile.GetCurrectLevel(ConfigGroup.GameConfig, "invSlotLimit").LevelNum);
			Assert.Equal("100", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
			Assert.Equal("1000", cell.lblPrice.text);
		}

		[Fact]
		public void UpgradeIsRefusedWhenTheGemsAreShortAndNothingChanges()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Gems = 19;

			// inGameSlotLimit's next level costs 20 gems.
			bool upgraded = Manager.UpgradeManager.Upgrade(PurchaseType.Support, ConfigGroup.GameConfig, "inGameSlotLimit");

			Assert.False(upgraded);
			Assert.Equal(19, profile.Gems);
			Assert.Equal("1", profile.AllSupportLevel["inGameSlotLimit"].LevelNum);
			Assert.Equal("1", Manager.UserProfileManager.GetKeyPairConfig("slot01_inGameSlotLimit"));
		}

		/// <summary>The facility lab's cell: labels, icons and its upgrade button wired to UpgradeButtonClick.</summary>
		static FacilityCell FacilityCell()
		{
			FacilityCell cell = SceneBuilder.Child<FacilityCell>(null, "FacilityCell");
			SceneBuilder.Fill(cell, "lblAttributeName", "lblnowLv", "lblnowAttributeValue", "lblnextLvAttributeValue", "lblName", "lblDesc",
				"lblPrice", "spIcon", "spBuyUnitIcon");
			GameObject button = SceneBuilder.Button(cell.gameObject, "BtnUpgrade");
			cell.lblUpgrade = SceneBuilder.Child<UILabel>(button, "Label");
			cell.btnUpgrade = button.AddComponent<UIEnhancedImageButton>();
			cell.btnUpgrade.onClick.Add(new EventDelegate(cell.UpgradeButtonClick));
			return cell;
		}
	}
}
