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
			Lab lab = BuildLabScene();

			UICamera.Click(lab.ResearchLabButton);
			UICamera.Click(lab.Slot);
			// In the resource picker, drag the bar to all five and take them.
			ResourceCell picked = Manager.PopupManager.GetPopupByType(PopupType.SelectCellView).GetComponentInChildren<ResourceCell>();
			picked.QtyScrollBar.value = 1f;
			UICamera.Click(picked.transform.Find("BtnSelect").gameObject);
			Assert.Equal("3000", lab.CostCoin.text);
			UICamera.Click(lab.ConfirmButton);
			Player.RunFrames(10);

			Assert.Equal(2000, profile.Coins);
			Assert.Equal(0, profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)["Res004"].Qty);
			Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("slot01_Res004_ItemQty"));
			UnitData robot = Assert.IsType<UnitData>(profile.InvData.Values.Single());
			Assert.Contains(robot.Key, ConfigGroup.ArmyUnitConfig.GachaList.Select(def => def.Key));
		}

		class Lab
		{
			public GameObject ResearchLabButton;
			public GameObject Slot;
			public GameObject ConfirmButton;
			public UILabel CostCoin;
		}

		/// <summary>
		/// The science lab scene: its popups, sound and unit models, the inventory panel, the research
		/// panel with its slots, and the reveal animation parts.
		/// </summary>
		static Lab BuildLabScene()
		{
			SelectCellViewPopup picker = SceneBuilder.Popup<SelectCellViewPopup>(PopupType.SelectCellView, false);
			SceneBuilder.Fill(picker, "widgetContainer");
			SceneBuilder.PopupRoot(picker);
			SceneBuilder.SoundControl();
			SceneBuilder.UnitModelPrefabs();

			GameObject go = new GameObject("ScienceLab");
			go.SetActive(false);
			ScienceLabUIController ui = go.AddComponent<ScienceLabUIController>();
			ScienceLabAnimationController anim = go.AddComponent<ScienceLabAnimationController>();
			ResearchController research = go.AddComponent<ResearchController>();
			Lab lab = new Lab();

			// Inventory panel.
			UIPanel inventory = SceneBuilder.Child<UIPanel>(go, "Inventory");
			SceneBuilder.Wire(ui, "panel_Inventory", inventory);
			InvCell invCell = SceneBuilder.Prefab(InvCellPrefab(), "Prefabs/UI/InvCell");
			SceneBuilder.Wire(ui, "rawInvRobotCell", invCell);
			SceneBuilder.Wire(ui, "rawInvResourceCell", invCell);
			SceneBuilder.Wire(ui, "invScrollView", SceneBuilder.Child<UIScrollView>(inventory.gameObject, "ScrollView"));
			SceneBuilder.Wire(ui, "invCellContainer", SceneBuilder.Child<UIGrid>(inventory.gameObject, "Grid"));
			SceneBuilder.Wire(ui, "spSelectionMark", SceneBuilder.Child<UISprite>(inventory.gameObject, "SelectionMark"));
			SceneBuilder.Wire(ui, "btn_Delete", SceneBuilder.Button(inventory.gameObject, "BtnDelete").AddComponent<UIButton>());
			SceneBuilder.Wire(ui, "btn_DetailedInfo", SceneBuilder.Button(inventory.gameObject, "BtnInfo").AddComponent<UIEventListener>());
			foreach (string tab in new[] { "btnRobotsTab", "btnResourcesTab" })
			{
				GameObject button = SceneBuilder.Button(inventory.gameObject, tab);
				SceneBuilder.Child<UILabel>(button, "Label");
				SceneBuilder.Wire(ui, tab, button.AddComponent<UIEnhancedImageButton>());
			}
			foreach (string group in new[] { "groupResEmpty", "groupRobotsInfo", "groupResourcesInfo" })
				SceneBuilder.Wire(ui, group, SceneBuilder.Child(inventory.gameObject, group).transform);
			foreach (string group in new[] { "coinInfoGroup", "title_Research", "title_Upgrade" })
				SceneBuilder.Wire(ui, group, SceneBuilder.Child(go, group).transform);
			SceneBuilder.Wire(ui, "infoViewer", SceneBuilder.InfoViewer(inventory.gameObject, "InfoViewer"));
			ScienceLabNumberSelecter seller = SceneBuilder.Child<ScienceLabNumberSelecter>(inventory.gameObject, "Seller");
			SceneBuilder.Wire(seller, "lblNumber", SceneBuilder.Child<UILabel>(seller.gameObject, "Number"));
			SceneBuilder.Wire(seller, "minusButton", SceneBuilder.Button(seller.gameObject, "Minus"));
			SceneBuilder.Wire(seller, "addButton", SceneBuilder.Button(seller.gameObject, "Add"));
			SceneBuilder.Wire(ui, "numberSelecter", seller);
			lab.ResearchLabButton = SceneBuilder.Button(inventory.gameObject, "BtnResearchLab");
			UIButton researchLab = lab.ResearchLabButton.AddComponent<UIButton>();
			researchLab.onClick.Add(new EventDelegate(ui.GotoResearchLab));
			SceneBuilder.Wire(ui, "btn_ResearchLab", researchLab);

			// Research panel: slots, cost, hint bar and confirm button.
			UIPanel panel = SceneBuilder.Child<UIPanel>(go, "Research");
			SceneBuilder.Wire(ui, "panel_Research", panel);
			SceneBuilder.Wire(research, "uiMainController", ui);
			SceneBuilder.Wire(research, "rawCellPref", SceneBuilder.Prefab(ResourceCellPrefab(), "Prefabs/UI/ResourceCell"));
			ResourceCell[] slots = new ResourceCell[3];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = SceneBuilder.Button(panel.gameObject, "Slot" + i).AddComponent<ResourceCell>();
				slots[i].Icon = SceneBuilder.Child<UISprite>(slots[i].gameObject, "Icon");
				slots[i].Label = SceneBuilder.Child<UILabel>(slots[i].gameObject, "Qty");
			}
			SceneBuilder.Wire(research, "researchSlotArray", slots);
			lab.Slot = slots[0].gameObject;
			lab.CostCoin = SceneBuilder.Child<UILabel>(panel.gameObject, "CostCoin");
			SceneBuilder.Wire(research, "lblCostCoin", lab.CostCoin);
			lab.ConfirmButton = SceneBuilder.Button(panel.gameObject, "BtnConfirm");
			SceneBuilder.Child<UISprite>(lab.ConfirmButton, "Sprite");
			SceneBuilder.Wire(research, "btnConfirm", lab.ConfirmButton.AddComponent<UIEventListener>());
			UISlider hint = SceneBuilder.Child<UISlider>(panel.gameObject, "HintBar");
			hint.backgroundWidget = SceneBuilder.Child<UISprite>(hint.gameObject, "Background");
			hint.thumb = SceneBuilder.Child(hint.gameObject, "Thumb").transform;
			SceneBuilder.Wire(research, "hintSlider", hint);
			SceneBuilder.Wire(research, "hintBarBottom", SceneBuilder.Child<UISprite>(hint.gameObject, "Bottom"));

			// Result window and its reveal animation.
			UIPanel result = SceneBuilder.Child<UIPanel>(go, "ResultWindow");
			SceneBuilder.Wire(research, "panel_ResultWindow", result);
			SceneBuilder.Wire(research, "panelResultInfoView", SceneBuilder.InfoViewer(result.gameObject, "ResultInfo"));
			SceneBuilder.Wire(research, "btnCloseResultWindow", SceneBuilder.Button(result.gameObject, "BtnClose").AddComponent<UIEventListener>());
			SceneBuilder.Wire(ui, "groupGachaInfo", SceneBuilder.Child(result.gameObject, "GachaInfo").transform);
			SceneBuilder.Wire(ui, "groupUpgradeInfo", SceneBuilder.Child(result.gameObject, "UpgradeInfo").transform);
			SceneBuilder.Wire(anim, "panel_Info", Tweened<UIPanel>(result.gameObject, "Info", typeof(TweenAlpha)));
			SceneBuilder.Wire(anim, "glowAnimation", Tweened<UISprite>(result.gameObject, "Glow", typeof(TweenScale), typeof(TweenRotation)));
			SceneBuilder.Wire(anim, "spriteGlowBase", Tweened<UISprite>(result.gameObject, "GlowBase", typeof(TweenAlpha)));
			SceneBuilder.Wire(anim, "spriteBase", Tweened<UISprite>(result.gameObject, "Base", typeof(TweenAlpha), typeof(TweenScale)));
			SceneBuilder.Wire(anim, "spriteStars", Tweened<UISprite>(result.gameObject, "Stars", typeof(TweenAlpha), typeof(TweenPosition)).transform);
			SceneBuilder.Wire(anim, "spriteIcon", Tweened<UISprite>(result.gameObject, "Icon", typeof(TweenScale)));
			SceneBuilder.Wire(anim, "spriteDarkBG", Tweened<UISprite>(result.gameObject, "DarkBG", typeof(TweenAlpha)));
			SceneBuilder.Wire(anim, "spriteDoorLeft", Tweened<UISprite>(result.gameObject, "DoorLeft", typeof(TweenPosition)));
			SceneBuilder.Wire(anim, "spriteDoorRight", Tweened<UISprite>(result.gameObject, "DoorRight", typeof(TweenPosition)));
			SceneBuilder.Wire(anim, "panelDoor", Tweened<UIPanel>(result.gameObject, "Door", typeof(TweenAlpha)));
			SceneBuilder.Wire(anim, "dotsArray", new UISprite[0]);
			SceneBuilder.Wire(anim, "skipEvent", SceneBuilder.Button(result.gameObject, "Skip").AddComponent<UIEventListener>());

			go.SetActive(true);
			Player.RunFrame();
			return lab;
		}

		static T Tweened<T>(GameObject parent, string name, params System.Type[] tweens) where T : Component
		{
			T widget = SceneBuilder.Child<T>(parent, name);
			foreach (System.Type tween in tweens)
				widget.gameObject.AddComponent(tween);
			return widget;
		}

		/// <summary>An inventory cell: icon, name, level, life with its heart, and quantity.</summary>
		static InvCell InvCellPrefab()
		{
			InvCell cell = SceneBuilder.Child<InvCell>(null, "InvCell");
			cell.Icon = SceneBuilder.Child<UISprite>(cell.gameObject, "Icon");
			cell.Label = SceneBuilder.Child<UILabel>(cell.gameObject, "Name");
			cell.lv = SceneBuilder.Child<UILabel>(cell.gameObject, "Lv");
			cell.life = SceneBuilder.Child<UILabel>(cell.gameObject, "Life");
			cell.spHeart = SceneBuilder.Child<UISprite>(cell.gameObject, "Heart");
			cell.qty = SceneBuilder.Child<UILabel>(cell.gameObject, "Qty");
			return cell;
		}

		/// <summary>A resource picker cell: icon, name, rank, quantity, the quantity bar and the take button.</summary>
		static ResourceCell ResourceCellPrefab()
		{
			ResourceCell cell = SceneBuilder.Child<ResourceCell>(null, "ResourceCell");
			cell.Icon = SceneBuilder.Child<UISprite>(cell.gameObject, "Icon");
			cell.Label = SceneBuilder.Child<UILabel>(cell.gameObject, "Name");
			SceneBuilder.Wire(cell, "lblRank", SceneBuilder.Child<UILabel>(cell.gameObject, "Rank"));
			SceneBuilder.Wire(cell, "lblQty", SceneBuilder.Child<UILabel>(cell.gameObject, "Qty"));
			cell.QtyScrollBar = SceneBuilder.Child<ResViewScrollBar>(cell.gameObject, "QtyBar");
			GameObject take = SceneBuilder.Button(cell.gameObject, "BtnSelect");
			take.AddComponent<UISprite>();
			SceneBuilder.Wire(cell, "btnSelectButton", take);
			return cell;
		}
	}
}
