using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The older selection screen: SelectionController takes the player through the hero, skill and
	/// ally steps, saves each step's slots to the profile and starts the stage; the battle's skill
	/// bar (SkillSetup) shows the skills picked there.
	/// </summary>
	public class OlderSelectionTests : GameTest
	{
		SlotController slots;
		SelectTableController table;
		GameObject next;

		/// <summary>The select scene: slots, the cell table in its scroll view, the info panel, the backgrounds and the buttons.</summary>
		void OpenSelection()
		{
			Player.LoadLevel("SelectMenu");
			Slot slotPrefab = SceneBuilder.Prefab<Slot>("Prefabs/UI/Slot", slot => {
				SceneBuilder.Fill(slot, "cancel", "slotButton", "slotIcon", "arrow", "window");
				slot.transform.Find("slotButton").gameObject.AddComponent<BoxCollider>();
				slot.transform.Find("slotButton").gameObject.AddComponent<UIButtonEventDispatcher>();
			});
			SelectTableCell cellPrefab = SceneBuilder.Prefab<SelectTableCell>("Prefabs/UI/SelectTableCell", cell => {
				UIImageButton button = SceneBuilder.Button(cell.gameObject, "Select").AddComponent<UIImageButton>();
				button.gameObject.AddComponent<UIButtonEventDispatcher>();
				button.target = SceneBuilder.Child<UISprite>(button.gameObject, "Icon");
				SceneBuilder.Wire(cell, "selectButton", button);
			});

			GameObject screen = new GameObject("Selection");
			screen.SetActive(false);
			slots = SceneBuilder.Child<SlotController>(screen, "Slots");
			SceneBuilder.Wire(slots, "slotPrefab", slotPrefab.gameObject);
			UIScrollView view = SceneBuilder.Child<UIScrollView>(screen, "ScrollView");
			view.gameObject.AddComponent<UIPanel>();
			// The table object holds its controller and the centring that the controller asks for.
			UITable grid = SceneBuilder.Child<UITable>(view.gameObject, "Table");
			table = grid.gameObject.AddComponent<SelectTableController>();
			SceneBuilder.Wire(table, "itemDragPanel", view);
			SceneBuilder.Wire(table, "itemTable", grid);
			foreach (string tab in new[] { "hero", "ally", "skill", "item" })
				SceneBuilder.Wire(table, tab + "CellPrefab", cellPrefab.gameObject);

			// The controller's Start fills the table, so it wakes after the table controller, whose Start makes its list.
			SelectionController selection = SceneBuilder.Child<SelectionController>(screen, "Controller");
			SceneBuilder.Fill(selection, "titleLabel", "stageLabel", "listLabel", "countDownMessage", "enemyPanel");
			SceneBuilder.Wire(selection, "slotController", slots);
			SceneBuilder.Wire(selection, "tableController", table);
			SceneBuilder.Wire(selection, "centerController", grid.gameObject.AddComponent<SelectUICenterController>());
			InfoPanel info = SceneBuilder.Child<InfoPanel>(screen, "InfoPanel");
			SceneBuilder.Fill(info, "objectDesc", "mapBackGround", "enemyPosTrans", "panelTween");
			SceneBuilder.Wire(selection, "infoPanel", info);
			SceneBuilder.Wire(selection, "backgroundSprites", Enumerable.Range(0, 6).Select(i => SceneBuilder.Child<UISprite>(screen, "BG" + i)).ToArray());
			SceneBuilder.Wire(selection, "backgroundBars", Enumerable.Range(0, 5).Select(i => SceneBuilder.Child<tk2dSprite>(screen, "Bar" + i)).ToArray());
			next = SceneBuilder.Button(screen, "Next");
			SceneBuilder.Wire(selection, "nextButtonDispatcher", next.AddComponent<UIButtonEventDispatcher>());
			SceneBuilder.Wire(selection, "backButtonDispatcher", SceneBuilder.Button(screen, "Back").AddComponent<UIButtonEventDispatcher>());
			screen.SetActive(true);
			Player.RunFrames(2);
		}

		void ClickCell(string key)
		{
			UICamera.Click(table.cellList.Single(cell => cell.Def.Key == key).transform.Find("Select").gameObject);
		}

		void ClickNext()
		{
			UICamera.Click(next);
			Player.RunFrames(2);
		}

		string[] SlotKeys()
		{
			return slots.GetSelectedSlotKeyList().ToArray();
		}

		[Fact]
		public void PickingAHeroTwoSkillsAndTwoAlliesSavesThemAndTheBattlesSkillBarShowsTheSkills()
		{
			Boot();
			// The options' reset unlocks the default skill and the first allies; a stage cleared
			// opens the third skill, and the two other skills are bought as the upgrade screen does.
			Manager.UserProfileManager.RestoreDefaultProfile("slot01");
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.ReloadUserProfile();
			profile.LevelProgress[1] = 2;
			profile.Gems = 9;
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.SpecialSkill, ConfigGroup.SpConfig, "HEROSP02"));
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.SpecialSkill, ConfigGroup.SpConfig, "HEROSP03"));
			SceneBuilder.UnitModelPrefabs();
			OpenSelection();

			ClickCell("Hero01");
			Assert.Equal(new[] { "Hero01" }, SlotKeys());
			ClickNext();

			// Two skill slots, the default skill in the first: the player takes it out and picks two
			// others; a third pick finds the slots full and is refused.
			Assert.Equal(new[] { "HEROSP01" }, SlotKeys());
			UICamera.Click(slots.slotList[0].transform.Find("slotButton").gameObject);
			ClickCell("HEROSP02");
			ClickCell("HEROSP03");
			ClickCell("HEROSP01");
			Assert.Equal(new[] { "HEROSP02", "HEROSP03" }, SlotKeys());
			ClickNext();

			// G01 stands in the first ally slot; G02 joins it.
			ClickCell("G02");
			Assert.Equal(new[] { "G01", "G02" }, SlotKeys());
			ClickNext();
			SceneBuilder.FollowLoadingScreen("InGame");

			// The profile the game goes on with holds both allies, and so does the save.
			Assert.Equal(new[] { "G01", "G02" }, profile.SelectedArmy);
			profile.ReloadUserProfile();
			Assert.Equal("Hero01", profile.SelectedHeroKey);
			Assert.Equal(new[] { "HEROSP02", "HEROSP03" }, profile.SelectedSP);
			Assert.Equal(new[] { "G01", "G02" }, profile.SelectedArmy);

			// The battle's skill bar: SkillSetup gives its buttons the picked skills.
			GameObject bar = new GameObject("SkillControl");
			SkillButton[] buttons = Enumerable.Range(0, 2).Select(i => SceneBuilder.Child<SkillButton>(bar, "Skill" + i)).ToArray();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].buttonIndex = i;
				SceneBuilder.Fill(buttons[i], "skillIcon", "coolDownLayer", "glowBG");
			}
			PlayMakerFSM fsm = bar.AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Skill Setup", new SkillSetup());
			fsm.Fsm.SetState("Skill Setup");
			Player.RunFrame();
			Assert.Equal(new[] { "icon_sp02", "icon_sp03" }, buttons.Select(b => b.transform.Find("skillIcon").GetComponent<UISprite>().spriteName));
		}

		[Fact]
		public void AlliesPickedBeforeGoingBackToTheSkillStepAreStillInTheSlotsWhenThePlayerComesBack()
		{
			Boot();
			Manager.UserProfileManager.RestoreDefaultProfile("slot01");
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.ReloadUserProfile();
			SceneBuilder.UnitModelPrefabs();
			OpenSelection();
			ClickNext();
			ClickNext();

			// The player swaps G01 for G02, goes back to the skill step and comes again.
			UICamera.Click(slots.slotList[0].transform.Find("slotButton").gameObject);
			ClickCell("G02");
			UICamera.Click(slots.transform.parent.Find("Back").gameObject);
			Player.RunFrames(2);
			ClickNext();

			Assert.Equal(new[] { "G02" }, SlotKeys());
			Assert.Equal(new[] { "G02" }, profile.SelectedArmy);
		}

		[Fact]
		public void APlayerWhoOwnsHero02SwitchesToItAndTheSkillStepShowsHero02sSkills()
		{
			Boot();
			Manager.UserProfileManager.RestoreDefaultProfile("slot01");
			// The save holds Hero02 and every skill unlocked.
			foreach (string key in new[] { "Hero02", "HEROSP02", "HEROSP03" })
				Manager.UserProfileManager.AddKeyPairConfig("slot01_" + key, "1");
			Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();
			OpenSelection();

			ClickCell("Hero02");
			ClickNext();

			// HEROSP03 is Hero01's own skill; the default HEROSP01 fills the slot.
			Assert.Equal(new[] { "HEROSP01", "HEROSP02" }, table.cellList.Select(cell => cell.Def.Key).OrderBy(key => key));
			Assert.Equal(new[] { "HEROSP01" }, SlotKeys());
		}
	}
}
