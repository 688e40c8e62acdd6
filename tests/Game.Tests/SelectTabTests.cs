using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The older select screen: skill, ally and item tabs in a UITabHost over one row of slots;
	/// continue saves the tab's picks and moves on, and after the item tab starts the stage.
	/// </summary>
	public class SelectTabTests : GameTest
	{
		[Fact]
		public void ASkillTwoAlliesAndAnItemPickedOnTheTabsReachTheStage()
		{
			Boot();
			// The options' reset unlocks the default skill and allies; the upgrade screen sells the item.
			Manager.UserProfileManager.RestoreDefaultProfile("slot01");
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.ReloadUserProfile();
			profile.Coins = 300; // won in earlier stages
			Assert.True(Manager.UpgradeManager.PurchaseItem("BI01"));
			GameObject screen = OpenSelectTabs();
			GameObject next = screen.transform.Find("Continue").gameObject;

			// The reset's default skill fills the first slot: tapped, it goes back to its button.
			UICamera.Click(screen.GetComponentInChildren<Slot>().transform.Find("Button").gameObject);
			UICamera.Click(Button(screen, "HEROSP01"));
			UICamera.Click(next);
			UICamera.Click(Button(screen, "G01"));
			UICamera.Click(Button(screen, "G02"));
			UICamera.Click(next);
			UICamera.Click(Button(screen, "BI01"));
			UICamera.Click(next);
			SceneBuilder.FollowLoadingScreen("InGame");

			Assert.Equal(new[] { "BI01" }, profile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem).Keys);
			profile.ReloadUserProfile();
			Assert.Equal(new[] { "HEROSP01" }, profile.SelectedSP);
			Assert.Equal(new[] { "G01", "G02" }, profile.SelectedArmy);
		}

		/// <summary>A button of the shown tab: only its buttons are on the UI layer, the one the UI camera hits.</summary>
		static GameObject Button(GameObject screen, string key)
		{
			SelectButton button = screen.GetComponentsInChildren<SelectButton>().Single(b => b.Def.Key == key);
			Assert.Equal(LayerMask.NameToLayer("UI"), button.gameObject.layer);
			return button.gameObject;
		}

		/// <summary>
		/// The SelectMenu scene's tab screen: the tab host with a tab and a panel (a table of
		/// SelectButton copies) per step, the slot row, the info panel, continue and back.
		/// </summary>
		static GameObject OpenSelectTabs()
		{
			Player.LoadLevel("SelectMenu");
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message));
			SceneBuilder.UnitModelPrefabs();
			GameObject buttonPrefab = SceneBuilder.Prefab<SelectButton>("Prefabs/SelectButton", select => {
				select.gameObject.AddComponent<BoxCollider>();
				SceneBuilder.Fill(select, "selectName", "attributeIcon", "background");
				SceneBuilder.Wire(select, "labels", Enumerable.Range(0, 3).Select(i => SceneBuilder.Child<UILabel>(select.gameObject, "Label" + i)).ToArray());
				select.gameObject.AddComponent<UIImageButton>().target = SceneBuilder.Child<UISprite>(select.gameObject, "Icon");
			}).gameObject;

			GameObject screen = new GameObject("SelectUI");
			screen.SetActive(false);
			UITabHost host = SceneBuilder.Child<UIPanel>(screen, "TabHost").gameObject.AddComponent<UITabHost>();
			SlotGroupControl slotGroup = SceneBuilder.Child<SlotGroupControl>(screen, "SlotGroup");
			SelectPanel[] panels = { SceneBuilder.Child<UIPanel>(host.gameObject, "Skill").gameObject.AddComponent<SelectSkill>(),
				SceneBuilder.Child<UIPanel>(host.gameObject, "Ally").gameObject.AddComponent<SelectAlly>(),
				SceneBuilder.Child<UIPanel>(host.gameObject, "Item").gameObject.AddComponent<SelectItem>() };
			UITab[] tabs = new UITab[panels.Length];
			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].gameObject.AddComponent<UITable>();
				SceneBuilder.Wire(panels[i], "selectButtonObject", buttonPrefab);
				SceneBuilder.Wire(panels[i], "slotGroupControl", slotGroup);
				tabs[i] = SceneBuilder.Button(host.gameObject, panels[i].name + "Tab").AddComponent<UITab>();
				SceneBuilder.Wire(tabs[i], "tabHost", host);
				SceneBuilder.Wire(tabs[i], "panel", panels[i].GetComponent<UIPanel>());
				SceneBuilder.Wire(tabs[i], "tabController", tabs[i].gameObject.AddComponent<UITabController>());
			}
			SceneBuilder.Wire(host, "defaultTab", tabs[0]);

			Slot[] slots = new Slot[4];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = SceneBuilder.Child<Slot>(slotGroup.gameObject, "Slot" + i);
				SceneBuilder.Fill(slots[i], "cancel", "slotIcon", "arrow", "window");
				SceneBuilder.Wire(slots[i], "slotButton", SceneBuilder.Button(slots[i].gameObject, "Button").AddComponent<UIButtonEventDispatcher>().transform);
			}
			InfoPanel info = SceneBuilder.Child<InfoPanel>(screen, "InfoPanel");
			SceneBuilder.Fill(info, "objectDesc", "mapBackGround", "enemyPosTrans", "panelTween");
			SceneBuilder.Wire(slotGroup, "infoPanel", info);
			SceneBuilder.Wire(slotGroup, "tabHost", host);
			SceneBuilder.Wire(slotGroup, "panelTabSeq", tabs);
			SceneBuilder.Wire(slotGroup, "tabTypes", new[] { SelectionTab.Skill, SelectionTab.Ally, SelectionTab.Item });
			SceneBuilder.Wire(slotGroup, "selectPanel", panels);
			SceneBuilder.Wire(slotGroup, "slots", slots);

			UILabel title = SceneBuilder.Child<UILabel>(screen, "Title");
			SelectContinueButton next = SceneBuilder.Button(screen, "Continue").AddComponent<SelectContinueButton>();
			next.panelTabSeq = tabs; next.tabHost = host; next.slotGroup = slotGroup; next.selectPanel = panels; next.titleLabel = title;
			SelectBackButton back = SceneBuilder.Button(screen, "Back").AddComponent<SelectBackButton>();
			back.panelTabSeq = tabs; back.tabHost = host; back.slotGroup = slotGroup; back.selectPanel = panels; back.titleLabel = title;
			screen.SetActive(true);
			Player.RunFrames(2);
			return screen;
		}
	}
}
