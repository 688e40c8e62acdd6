/*
 * Build puts the science lab together in the test world and returns a LabScene holding the objects
 * tests press or read. It first makes the popups, sound control and unit models the lab looks up,
 * then an inactive root carrying the UI, animation and research controllers, whose fields Wire
 * fills by name. Only then does it activate the root and run a frame. Tests call Build after Boot,
 * then drive it with Tap, UICamera clicks and PutAllOfTheFirstResourceInTheSlot. The prefab
 * helpers at the end make the cells the controllers copy into their grids.
 */
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The science lab scene: its popups (resource picker, message, recycle result), sound and unit
	/// models, the inventory panel, the lab panel with its slots (research and upgrade share it), and
	/// the result window with its reveal animation parts and the upgrade's before/after views.
	/// </summary>
	internal class LabScene
	{
		/// <summary>
		/// Handles kept so tests can press buttons and read labels directly; each one is the same
		/// object that is wired into a controller field in Build.
		/// </summary>
		public ScienceLabUIController Controller;
		public UIGrid InventoryGrid;
		public GameObject DeleteButton;
		public GameObject ResearchLabButton;
		public GameObject UpgradeLabButton;
		public GameObject Slot;
		public GameObject ConfirmButton;
		public GameObject CloseResultButton;
		public GameObject GobackButton;
		public UILabel CostCoin;
		public UILabel UpgradeInfoLevel;

		public static LabScene Build()
		{
			SelectCellViewPopup picker = SceneBuilder.Popup<SelectCellViewPopup>(PopupType.SelectCellView, false);
			SceneBuilder.Fill(picker, "widgetContainer");
			SceneBuilder.Wire(picker, "closeBtnGO", SceneBuilder.Button(picker.gameObject, "Close"));
			SceneBuilder.PopupRoot(picker, SceneBuilder.MessagePopup(PopupType.Message, false), RecycleResultPopup(), SceneBuilder.DialogPopup());
			SceneBuilder.SoundControl();
			SceneBuilder.UnitModelPrefabs();

			// The root stays inactive while it is filled, so Unity runs the controllers' Awake and
			// Start only after every field below is wired.
			GameObject go = new GameObject("ScienceLab");
			go.SetActive(false);
			ScienceLabUIController ui = go.AddComponent<ScienceLabUIController>();
			ScienceLabAnimationController anim = go.AddComponent<ScienceLabAnimationController>();
			ResearchController research = go.AddComponent<ResearchController>();
			LabScene lab = new LabScene();
			lab.Controller = ui;

			// Inventory panel.
			UIPanel inventory = SceneBuilder.Child<UIPanel>(go, "Inventory");
			SceneBuilder.Wire(ui, "panel_Inventory", inventory);
			// The robot and resource cell fields both get this one InvCell prefab, so either kind
			// of inventory entry is built from it.
			InvCell invCell = SceneBuilder.Prefab(InvCellPrefab(), "Prefabs/UI/InvCell");
			SceneBuilder.Wire(ui, "rawInvRobotCell", invCell);
			SceneBuilder.Wire(ui, "rawInvResourceCell", invCell);
			SceneBuilder.Wire(ui, "invScrollView", SceneBuilder.Child<UIScrollView>(inventory.gameObject, "ScrollView"));
			lab.InventoryGrid = SceneBuilder.Child<UIGrid>(inventory.gameObject, "Grid");
			SceneBuilder.Wire(ui, "invCellContainer", lab.InventoryGrid);
			SceneBuilder.Wire(ui, "spSelectionMark", SceneBuilder.Child<UISprite>(inventory.gameObject, "SelectionMark"));
			UIButton delete = SceneBuilder.Button(inventory.gameObject, "BtnDelete").AddComponent<UIButton>();
			// The delete button calls RecycleBtnPressed; the recycle test clicks it and then
			// confirms the message popup that follows.
			delete.onClick.Add(new EventDelegate(ui.RecycleBtnPressed));
			SceneBuilder.Wire(ui, "btn_Delete", delete);
			lab.DeleteButton = delete.gameObject;
			SceneBuilder.Wire(ui, "btn_DetailedInfo", SceneBuilder.Button(inventory.gameObject, "BtnInfo").AddComponent<UIEventListener>());
			// Each tab name is used both as the child's name and as the controller field it is
			// wired to, so it must match that field exactly.
			foreach (string tab in new[] { "btnRobotsTab", "btnResourcesTab" })
			{
				GameObject button = SceneBuilder.Button(inventory.gameObject, tab);
				SceneBuilder.Child<UILabel>(button, "Label");
				SceneBuilder.Wire(ui, tab, button.AddComponent<UIEnhancedImageButton>());
			}
			// The same rule holds for these group names: each one is a field on the UI controller
			// as well as the child's name.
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
			// These three buttons call controller handlers directly through LabButton; the
			// tutorial test clicks the go back button to end the tutorial.
			lab.ResearchLabButton = LabButton(ui, inventory.gameObject, "btn_ResearchLab", ui.GotoResearchLab);
			lab.UpgradeLabButton = LabButton(ui, inventory.gameObject, "btn_UpgradeLab", ui.GotoUpgradeLab);
			lab.GobackButton = LabButton(ui, go, "btn_Goback", ui.Goback);
			// The tutorial's dark plane laid over the screen under a highlighted button.
			SceneBuilder.Wire(ui, "screenPlanePrefab", SceneBuilder.Prefab(new GameObject("ScreenPlane"), "Prefabs/UI/ScreenPlane"));

			// Lab panel: the selected unit's view, slots, cost, hint bar and confirm button.
			UIPanel panel = SceneBuilder.Child<UIPanel>(go, "Research");
			SceneBuilder.Wire(ui, "panel_Research", panel);
			ScienceLabInfoViewer upgradeInfo = SceneBuilder.InfoViewer(panel.gameObject, "UpgradeInfo");
			SceneBuilder.Wire(ui, "upgradeInfoViewer", upgradeInfo);
			// This relies on InfoViewer giving each viewer a label child named Lv; InventoryTests
			// reads the inventory viewer's labels by name in the same way.
			lab.UpgradeInfoLevel = upgradeInfo.transform.Find("Lv").GetComponent<UILabel>();
			SceneBuilder.Wire(research, "uiMainController", ui);
			SceneBuilder.Wire(research, "rawCellPref", SceneBuilder.Prefab(ResourceCellPrefab(), "Prefabs/UI/ResourceCell"));
			// Three slots that research and upgrade share; the first is the one
			// PutAllOfTheFirstResourceInTheSlot clicks.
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

			// Result window: the research result, the upgrade's before/after views with the exp bar,
			// and the reveal animation.
			UIPanel result = SceneBuilder.Child<UIPanel>(go, "ResultWindow");
			SceneBuilder.Wire(research, "panel_ResultWindow", result);
			SceneBuilder.Wire(research, "panelResultInfoView", SceneBuilder.InfoViewer(result.gameObject, "ResultInfo"));
			lab.CloseResultButton = SceneBuilder.Button(result.gameObject, "BtnClose");
			SceneBuilder.Wire(research, "btnCloseResultWindow", lab.CloseResultButton.AddComponent<UIEventListener>());
			SceneBuilder.Wire(ui, "groupGachaInfo", SceneBuilder.Child(result.gameObject, "GachaInfo").transform);
			GameObject upgradeGroup = SceneBuilder.Child(result.gameObject, "UpgradeInfo");
			SceneBuilder.Wire(ui, "groupUpgradeInfo", upgradeGroup.transform);
			SceneBuilder.Wire(ui, "upgradeBeforeInfoView", SceneBuilder.InfoViewer(upgradeGroup, "Before"));
			SceneBuilder.Wire(anim, "afterInfoView", SceneBuilder.InfoViewer(upgradeGroup, "After"));
			SceneBuilder.Wire(anim, "expBar", SceneBuilder.Child<UISlider>(upgradeGroup, "ExpBar"));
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
			// An empty array, so the reveal animation is given no dots to play.
			SceneBuilder.Wire(anim, "dotsArray", new UISprite[0]);
			SceneBuilder.Wire(anim, "skipEvent", SceneBuilder.Button(result.gameObject, "Skip").AddComponent<UIEventListener>());

			// Activating the root starts the controllers. The frame after it lets the inventory
			// fill its cells, which tests look up straight after Build returns.
			go.SetActive(true);
			Player.RunFrame();
			return lab;
		}

		/// <summary>Taps an inventory cell (press and release), which selects it.</summary>
		public static void Tap(InvCell cell)
		{
			// A press followed by a release, rather than a click, is what selects the cell.
			UICamera.Press(cell.gameObject, true);
			UICamera.Press(cell.gameObject, false);
		}

		/// <summary>
		/// Taps the first lab slot and, in the resource picker, drags the first resource's bar to all
		/// of it and takes them.
		/// </summary>
		public void PutAllOfTheFirstResourceInTheSlot()
		{
			// Clicking the slot opens the resource picker. GetComponentInChildren takes its first
			// cell, which is the first resource listed. A bar value of 1 means the whole stack: in
			// LabTests, with 5 of Res004, all five are taken and the shown cost becomes 3000.
			UICamera.Click(Slot);
			ResourceCell picked = Manager.PopupManager.GetPopupByType(PopupType.SelectCellView).GetComponentInChildren<ResourceCell>();
			picked.QtyScrollBar.value = 1f;
			// BtnSelect is the take button that ResourceCellPrefab names, so this lookup depends
			// on that name.
			UICamera.Click(picked.transform.Find("BtnSelect").gameObject);
		}

		/// <summary>A button of the lab scene that calls one of the controller's handlers when clicked.</summary>
		static GameObject LabButton(ScienceLabUIController ui, GameObject parent, string field, EventDelegate.Callback open)
		{
			// The button's object is named after the controller field it is wired to, so the field
			// argument serves as both.
			UIButton button = SceneBuilder.Button(parent, field).AddComponent<UIButton>();
			button.onClick.Add(new EventDelegate(open));
			SceneBuilder.Wire(ui, field, button);
			return button.gameObject;
		}

		/// <summary>A widget with the tweens that the reveal animation plays on it.</summary>
		static T Tweened<T>(GameObject parent, string name, params System.Type[] tweens) where T : Component
		{
			// Each tween type is added as a component on the widget's object, so every type passed
			// in must be a Component.
			T widget = SceneBuilder.Child<T>(parent, name);
			foreach (System.Type tween in tweens)
				widget.gameObject.AddComponent(tween);
			return widget;
		}

		/// <summary>An inventory cell: a tap's collider, icon, name, level, life with its heart, and quantity.</summary>
		static InvCell InvCellPrefab()
		{
			// A null parent makes the cell a root object. The BoxCollider gives UICamera presses
			// something to hit on the cell.
			InvCell cell = SceneBuilder.Child<InvCell>(null, "InvCell");
			cell.gameObject.AddComponent<BoxCollider>();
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
			// The research controller copies this cell into the resource picker. The picker's take
			// button and quantity bar come from here.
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

		/// <summary>The recycle result popup prefab: its grid and the (hidden) resource cell it copies into it.</summary>
		static RecycleResultPopup RecycleResultPopup()
		{
			// The popup is made hidden, and SceneBuilder.PopupRoot registers it with the other
			// popups.
			RecycleResultPopup result = SceneBuilder.Popup<RecycleResultPopup>(PopupType.RecycleResult, false);
			ResourceCell resourceCell = SceneBuilder.Child<ResourceCell>(result.gameObject, "ResourceCell");
			// The template is inactive, and GetComponentsInChildren skips inactive objects by
			// default, so the recycle test's list of shown icons does not count it.
			resourceCell.gameObject.SetActive(false);
			resourceCell.Icon = SceneBuilder.Child<UISprite>(resourceCell.gameObject, "Icon");
			SceneBuilder.Wire(resourceCell, "lblQty", SceneBuilder.Child<UILabel>(resourceCell.gameObject, "Qty"));
			SceneBuilder.Wire(result, "rawCellPrefab", resourceCell);
			SceneBuilder.Wire(result, "grid", SceneBuilder.Child<UIGrid>(result.gameObject, "Grid"));
			return result;
		}
	}
}
