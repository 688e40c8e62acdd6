using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The repair lab: a press on a repair slot goes through ClickObjectEventListener to
	/// RepairController, which fills a free slot from the unit picker or offers to finish a repair.
	/// </summary>
	public class RepairTests : GameTest
	{
		RepairSlot slot;

		/// <summary>The RepairLab scene: its popups and the controller with one repair slot.</summary>
		void OpenRepairLab(UnitData damaged)
		{
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.AddInvData(damaged);
			profile.SaveInvData();
			Player.LoadLevel("RepairLab");

			SelectCellViewPopup picker = SceneBuilder.Popup<SelectCellViewPopup>(PopupType.SelectCellView);
			SceneBuilder.Fill(picker, "widgetContainer", "scrollView");
			SceneBuilder.PopupRoot(picker, SceneBuilder.MessagePopup(PopupType.MessageWithCoin));

			GameObject lab = new GameObject("RepairLab");
			slot = SceneBuilder.Child<RepairSlot>(lab, "RepairSlot");
			slot.gameObject.AddComponent<BoxCollider>();
			SceneBuilder.Fill(slot, "label", "icon", "spriteLife", "spriteRedLife", "spriteClose", "spriteLabelBG", "spriteCoinIcon", "spriteBlocker", "labelState", "labelLife");

			RobotCell cell = new GameObject("RobotCell").AddComponent<RobotCell>();
			SceneBuilder.Fill(cell, "label", "icon", "lblLife", "lblLifeMax", "lblLv", "spriteRankBase");
			SceneBuilder.Prefab(cell, "Prefabs/RobotCell");

			RepairController controller = lab.AddComponent<RepairController>();
			SceneBuilder.Wire(controller, "repairSlotList", new[] { slot });
			SceneBuilder.Wire(controller, "rawCellPref", cell.gameObject);
			Player.RunFrames(2);
		}

		[Fact]
		public void PressingAFreeSlotAndPickingADamagedRobotStartsItsRepairAndSavesIt()
		{
			Boot();
			OpenRepairLab(new UnitData("G01", 0, 5));

			UICamera.Click(slot.gameObject);
			Player.RunFrames(30);
			SelectCellViewPopup picker = (SelectCellViewPopup)Manager.PopupManager.GetPopupByType(PopupType.SelectCellView);
			RobotCell robot = picker.WidgetContainer.GetComponentInChildren<RobotCell>();
			Assert.Equal("5", robot.transform.Find("lblLife").GetComponent<UILabel>().text);
			UICamera.Click(robot.gameObject);
			Player.RunFrames(30);

			Assert.False(Manager.PopupManager.IsShowing);
			Assert.False(slot.IsFreeSlot);
			Assert.Equal("5/20", slot.transform.Find("labelLife").GetComponent<UILabel>().text);
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.ReloadUserProfile();
			UnitData saved = profile.InvData.Values.OfType<UnitData>().Single();
			Assert.Equal(0, saved.RepairSlotIndex);
		}

		[Fact]
		public void FinishingARepairNowCostsGemsAndIsRefusedWithoutThem()
		{
			Boot();
			// 15 lives to go at 600 s each: 9000 s, one gem per started 150 s plus one.
			UnitData robot = new UnitData("G01", 0, 5);
			robot.RepairSlotIndex = 0;
			robot.RepairStartTime = System.DateTime.Now;
			OpenRepairLab(robot);
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Gems = 60;

			FinishRepairNow();
			Assert.Equal(60, profile.Gems);
			Assert.Equal(5, robot.SummonLife);

			profile.Gems = 61;
			FinishRepairNow();
			Assert.Equal(0, profile.Gems);
			Assert.Equal(20, robot.SummonLife);
		}

		/// <summary>Presses the repairing slot and confirms the offer to finish the repair for gems.</summary>
		void FinishRepairNow()
		{
			UICamera.Click(slot.gameObject);
			Player.RunFrames(30);
			UICamera.Click(((MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.MessageWithCoin)).ConfirmBtn);
			Player.RunFrames(30);
		}
	}
}
