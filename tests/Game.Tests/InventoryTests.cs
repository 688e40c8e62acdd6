using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The science lab's inventory: a robot's cell shows its level and lives, tapping it shows its
	/// name and stats from the config in the info panel, and recycling it turns it into resources.
	/// </summary>
	public class InventoryTests : GameTest
	{
		LabScene lab;

		[Fact]
		public void TappingARobotsCellShowsItsNameLevelAndThatLevelsStats()
		{
			Boot();
			// 150 exp is level 2; 12 of its 20 lives left.
			Manager.UserProfileManager.GetSelectedProfile().AddInvData(new UnitData("G01", 150, 12));
			lab = LabScene.Build();
			InvCell cell = Cell("G01");
			Assert.Equal("2", cell.lv.text);
			Assert.Equal("12", cell.life.text);
			Assert.Equal("icon_life_c", cell.spHeart.spriteName);
			Assert.NotEqual("Guard Bot", Info("Name"));

			LabScene.Tap(cell);

			Assert.Equal("Guard Bot", Info("Name"));
			Assert.Equal("2", Info("Lv"));
			Assert.Equal("375", Info("Life"));
			Assert.Equal("37", Info("Power"));
		}

		[Fact]
		public void RecyclingARobotRemovesItAndSavesTheResourcesTheResultPopupShows()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			profile.AddInvData(new UnitData("G01", 0, 20));
			profile.SaveInvData();
			lab = LabScene.Build();
			LabScene.Tap(Cell("G01"));

			UICamera.Click(lab.DeleteButton);
			UICamera.Click(((MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message)).ConfirmBtn);
			Player.RunFrames(10);

			Assert.DoesNotContain(lab.Controller.GetComponentsInChildren<InvCell>(), c => c.BaseData.Key == "G01");
			string[] shown = Manager.PopupManager.GetPopupByType(PopupType.RecycleResult).GetComponentsInChildren<ResourceCell>()
				.Select(c => c.Icon.spriteName).OrderBy(icon => icon).ToArray();
			profile.ReloadUserProfile();
			Assert.Empty(profile.InvData);
			ItemData[] gained = profile.GetItemInfo(UserProfile.ItemDictIndex.Resource).Values.Where(r => r.Qty > 0).ToArray();
			// G01 is worth 2000: one resource of that rank.
			Assert.Equal(1, gained.Sum(r => r.Qty));
			Assert.Equal(gained.Select(r => ConfigGroup.ItemConfig.GetDefinitionByInternalKey(r.Key).GetAttributeValue("icon")).OrderBy(icon => icon), shown);
		}

		[Fact]
		public void TheHerosCellOffersNoRecycling()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			profile.AddInvData(new UnitData("G01", 0, 20));
			lab = LabScene.Build();

			// The hero's cell comes first and is selected on opening.
			Assert.False(lab.DeleteButton.activeSelf);
			LabScene.Tap(Cell("G01"));
			Assert.True(lab.DeleteButton.activeSelf);
			LabScene.Tap(Cell(profile.SelectedHeroKey));
			Assert.False(lab.DeleteButton.activeSelf);
		}

		/// <summary>The inventory cell showing the robot with this key.</summary>
		InvCell Cell(string key)
		{
			return lab.Controller.GetComponentsInChildren<InvCell>().Single(c => c.BaseData.Key == key);
		}

		string Info(string label)
		{
			return lab.Controller.transform.Find("Inventory/InfoViewer/" + label).GetComponent<UILabel>().text;
		}
	}
}
