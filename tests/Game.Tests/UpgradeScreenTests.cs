/*
 * Tests that build the upgrade scene by hand: an UpgradePopup under the popup root, an UpgradeCell
 * prefab, and a PlayMakerFSM whose "Upgrade" state holds LoadUpgradeTableCells. A tab is chosen by
 * writing the FSM's "tab" int and setting the state again, after which the cells in the grid are
 * read back by child order. Buy chains a tab choice, a click on the cell's Upgrade button and a
 * click on the popup's Confirm, running 30 frames of 1/30 s after each click. Screen must run
 * after Boot; it returns the action and, through out, its FSM.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The upgrade screen: the FSM state holding LoadUpgradeTableCells lists the profile's hero,
	/// skills, allies, support and items from a cloned cell, and a cell's upgrade button opens the
	/// upgrade popup whose confirm buys the next level or one more item.
	/// </summary>
	public class UpgradeScreenTests : GameTest
	{
		[Fact]
		public void TheListShowsEveryTabAndItsPurchasesAreKeptOverARestart()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// Coins and gems are set before anything is bought, so the totals at 503 and 504
			// follow from the costs alone.
			profile.Coins = 2000;
			profile.Gems = 20;
			// Unlocked as the unlock notice offers them: the skill for 3 gems, the ally for 200 coins.
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.SpecialSkill, ConfigGroup.SpConfig, "HEROSP01"));
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.Unit, ConfigGroup.ArmyUnitConfig, "G01"));
			LoadUpgradeTableCells screen = Screen(out PlayMakerFSM fsm);

			// Every tab's cells sit in the grid together, in this order, with item cells such as
			// BI01 after them.
			Assert.Equal(new[] { "Hero01", "HEROSP01", "HEROSP02", "HEROSP03", "G01", "G02", "PortalA", "mpGeneratorLevel" },
				Cells(screen).Take(8).Select(cell => cell.name));
			Assert.Contains(Cells(screen), cell => cell.name == "BI01");
			// On tab 0 only the hero and its three skills are active.
			Assert.Equal(new[] { "Hero01", "HEROSP01", "HEROSP02", "HEROSP03" }, Cells(screen).Where(cell => cell.gameObject.activeSelf).Select(cell => cell.name));

			// The four purchases span tabs 0, 0, 1 and 3.
			Buy(screen, fsm, 0, "Hero01");
			Buy(screen, fsm, 0, "HEROSP01");
			Buy(screen, fsm, 1, "G01");
			Buy(screen, fsm, 3, "BI01");

			// 2000 − 200 − 500 − 300 − 300 leaves 700 coins; 20 − 3 − 5 leaves 12 gems.
			Assert.Equal(2000 - 200 - 500 - 300 - 300, profile.Coins);
			Assert.Equal(20 - 3 - 5, profile.Gems);
			// After Restart the profile is fetched again, so the levels below come from the save.
			Restart();
			profile = Manager.UserProfileManager.GetSelectedProfile();
			Assert.Equal(2, profile.HeroLevel);
			Assert.Equal("2", profile.SPLevel["HEROSP01"].LevelNum);
			Assert.Equal("2", profile.AllArmyLevel["G01"].LevelNum);
			Assert.Equal(1, profile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)["BI01"].Qty);
		}

		[Fact]
		public void TheUpgradePopupOfAnOwnedItemShowsTheOwnedQuantity()
		{
			Boot();
			// The quantity is set before Screen builds the list.
			Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI01"].Qty = 1;
			LoadUpgradeTableCells screen = Screen(out PlayMakerFSM fsm);

			// Tab 3 is written, then the state is set again, so the list is shown for that tab.
			screen.targetIndex.Value = 3;
			fsm.Fsm.SetState("Upgrade");
			UICamera.Click(Cells(screen).Single(c => c.name == "CI01").transform.Find("Upgrade").gameObject);
			Player.RunFrames(30, 1f / 30f);

			// The popup's ninth label is the quantity.
			Assert.Equal("x 1", SceneBuilder.Label(Manager.PopupManager.GetPopupByType(PopupType.Upgrade), "Label8").text);
		}

		[Fact]
		public void TheBaseCellShowsTheLifeOfItsLevel()
		{
			Boot();
			LoadUpgradeTableCells screen = Screen(out _);

			// Single throws unless exactly one cell has the name.
			UpgradeCell portal = Cells(screen).Single(c => c.name == "PortalA");
			Assert.Equal("1500", SceneBuilder.Label(portal, "Attributes/attLabel").text);
			Assert.Equal("icon_hp_a", portal.transform.Find("Attributes/attIcon").GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void AnAllyUnlockedWhileTheScreenIsOpenShowsUnlockedAndOpensItsUpgradeOnTheTabsNextShow()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Coins = 2000;
			LoadUpgradeTableCells screen = Screen(out PlayMakerFSM fsm);
			screen.targetIndex.Value = 1;
			fsm.Fsm.SetState("Upgrade");
			UpgradeCell g01 = Cells(screen).Single(c => c.name == "G01");
			// A locked ally's background is gray.
			Assert.Equal(Color.gray, g01.transform.Find("bg").GetComponent<UISprite>().color);

			// Unlocked as the unlock notice offers it, then the ally tab is shown again.
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.Unit, ConfigGroup.ArmyUnitConfig, "G01"));
			// Setting the state again is the tab's next show, after the unlock.
			fsm.Fsm.SetState("Upgrade");
			UICamera.Click(g01.transform.Find("Upgrade").gameObject);
			Player.RunFrames(30, 1f / 30f);

			Assert.Equal(Color.white, g01.transform.Find("bg").GetComponent<UISprite>().color);
			Assert.Equal(Color.white, g01.transform.Find("icon").GetComponent<UISprite>().color);
			Assert.True(Manager.PopupManager.GetPopupByType(PopupType.Upgrade).gameObject.activeInHierarchy);
		}

		/// <summary>Shows the tab, clicks the cell's upgrade button and confirms the popup.</summary>
		static void Buy(LoadUpgradeTableCells screen, PlayMakerFSM fsm, int tab, string key)
		{
			// The tab is written to the FSM int that targetIndex is bound to, then the state is
			// set again so the list is built for that tab.
			screen.targetIndex.Value = tab;
			fsm.Fsm.SetState("Upgrade");
			UpgradeCell cell = Cells(screen).Single(c => c.name == key);
			UICamera.Click(cell.transform.Find("Upgrade").gameObject);
			Player.RunFrames(30, 1f / 30f);
			// The popup is fetched again after the frames have run, and its Confirm button buys.
			UICamera.Click(Manager.PopupManager.GetPopupByType(PopupType.Upgrade).transform.Find("Confirm").gameObject);
			Player.RunFrames(30, 1f / 30f);
		}

		static UpgradeCell[] Cells(LoadUpgradeTableCells screen)
		{
			Transform grid = screen.cellContainer.transform;
			// Cells come back in child order; a child without an UpgradeCell gives null.
			return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<UpgradeCell>()).ToArray();
		}

		/// <summary>The upgrade scene: its popup root with the upgrade popup, the list and the FSM state that fills it.</summary>
		static LoadUpgradeTableCells Screen(out PlayMakerFSM fsm)
		{
			UpgradePopup popup = SceneBuilder.Popup<UpgradePopup>(PopupType.Upgrade, false);
			GameObject go = popup.gameObject;
			SceneBuilder.Fill(popup, "levelPanel", "atkIcon", "upgradeIcon", "iconBase", "iconShadow", "iconLight", "buyUnitIcon", "warningIcon", "desc");
			// Four info transforms, two arrows and ten labels (Label0 to Label9), wired as arrays.
			SceneBuilder.Wire(popup, "infoTransform", Enumerable.Range(0, 4).Select(i => SceneBuilder.Child(go, "Info" + i).transform).ToArray());
			SceneBuilder.Wire(popup, "lvupArrow", Enumerable.Range(0, 2).Select(i => SceneBuilder.Child<UISprite>(go, "Arrow" + i)).ToArray());
			SceneBuilder.Wire(popup, "infoLabels", Enumerable.Range(0, 10).Select(i => SceneBuilder.Child<UILabel>(go, "Label" + i)).ToArray());
			SceneBuilder.Wire(popup, "confirmBtnGO", SceneBuilder.Button(go, "Confirm"));
			SceneBuilder.Wire(popup, "cancelBtnGO", SceneBuilder.Button(go, "Cancel"));
			SceneBuilder.PopupRoot(popup);
			SceneBuilder.SoundControl();
			// One frame lets the popup root and sound control start before the list exists.
			Player.RunFrame(1f / 30f);

			// The callback builds the cell's children and its Attributes block before it becomes
			// the prefab.
			UpgradeCell cell = SceneBuilder.Prefab<UpgradeCell>("Prefabs/UI/UpgradeCell", upgradeCell => {
				SceneBuilder.Fill(upgradeCell, "icon", "nameLabel", "levelLabel", "price", "bg");
				UICellAttributes attributes = SceneBuilder.Child<UICellAttributes>(upgradeCell.gameObject, "Attributes");
				SceneBuilder.Fill(attributes, "attIcon", "attLabel");
				SceneBuilder.Wire(upgradeCell, "attributes", attributes);
				SceneBuilder.Wire(upgradeCell, "upgradeButton", SceneBuilder.Button(upgradeCell.gameObject, "Upgrade"));
			});

			fsm = new GameObject("UpgradeUI").AddComponent<PlayMakerFSM>();
			LoadUpgradeTableCells screen = new LoadUpgradeTableCells();
			screen.panel = SceneBuilder.Child<UIScrollView>(fsm.gameObject, "Panel");
			screen.cellContainer = SceneBuilder.Child<UIGrid>(screen.panel.gameObject, "Grid");
			screen.upgradeCellPrefab = cell;
			// targetIndex is bound to the FSM's "tab" int, so writing the int chooses the tab that
			// the action reads.
			screen.targetIndex = fsm.Fsm.GetFsmInt("tab");
			fsm.Fsm.AddState("Upgrade", screen);
			// Entering the state fills the grid, with tab 0 chosen at first.
			fsm.Fsm.SetState("Upgrade");
			return screen;
		}
	}
}
