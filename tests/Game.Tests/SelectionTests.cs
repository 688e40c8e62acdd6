/*
 * Drives the SelectMenu scene with simulated taps: OpenSelectMenu builds the menu and stores it,
 * its inventory view and its Next button in shared fields, and each test sets up the server,
 * friends and profile before calling it so the menu opens on that state. The tests then check the
 * saved slots, the chosen helper, the number of slots shown and the coin charge.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The select menu before a stage: SelectMenuUIController puts a robot from the inventory into a
	/// slot and saves the slots, then takes a friend (a FriendHelpItem row) as the stage's helper.
	/// </summary>
	public class SelectionTests : GameTest
	{
		/// <summary>
		/// Set by OpenSelectMenu. Each test must open the menu before using these, and opening
		/// again after Restart replaces them.
		/// </summary>
		SelectMenuUIController menu;
		SelectInventoryView inventory;
		GameObject next;

		/// <summary>The SelectMenu scene: its popups, the slot, inventory cell and helper row prefabs, and the menu.</summary>
		void OpenSelectMenu()
		{
			Player.LoadLevel("SelectMenu");
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message));
			SelectMenuSlot slotPrefab = SceneBuilder.Prefab<SelectMenuSlot>("Prefabs/SelectMenuSlot", slot => {
				slot.gameObject.AddComponent<BoxCollider>();
				SceneBuilder.Fill(slot, "spIcon", "spBase", "spHeart", "spInfoOverLay", "spRecoverLight", "spStar", "lblLv", "lblLvValue", "lblAttributeName", "lblLife", "btnClear", "groupInfo");
				// The slot's groupInfo child also gets a sprite and an alpha tween, in addition to
				// whatever Fill puts on it.
				slot.transform.Find("groupInfo").gameObject.AddComponent<UISprite>();
				slot.transform.Find("groupInfo").gameObject.AddComponent<TweenAlpha>();
			});
			InvCell cellPrefab = SceneBuilder.Prefab<InvCell>("Prefabs/InvCell", cell => {
				cell.gameObject.AddComponent<BoxCollider>();
				SceneBuilder.Fill(cell, "label", "icon", "life", "lv", "spHeart");
			});
			FriendHelpItem helperPrefab = SceneBuilder.Prefab<FriendHelpItem>("Prefabs/FriendHelpItem", row => {
				SceneBuilder.Fill(row, "lblFrdName", "frdIcon", "spSelected", "groupWorldFrdCost");
				SceneBuilder.Wire(row, "selectFriendButton", SceneBuilder.Button(row.gameObject, "Select").transform);
			});

			GameObject screen = new GameObject("SelectMenu");
			// The screen stays inactive until everything is wired, so the menu and inventory
			// components start up with their fields already set.
			screen.SetActive(false);
			menu = screen.AddComponent<SelectMenuUIController>();
			SceneBuilder.Fill(menu, "title", "upperGrid", "lowerGrid", "invScrollView", "spRechargeItem", "lblRechargeQty",
				"friendListScrollView", "friendListContainer", "spFriendListButtonBG", "spWorldFriendListButtonBG");
			// An empty array, so the menu has no slide tweens to play.
			SceneBuilder.Wire(menu, "slideMenu", new TweenPosition[0]);
			SceneBuilder.Wire(menu, "rawSlotPrefab", slotPrefab.gameObject);
			SceneBuilder.Wire(menu, "rawFriendListItem", helperPrefab);
			SceneBuilder.Wire(menu, "worldFriendListButton", SceneBuilder.Button(screen, "WorldFriends").transform);
			inventory = SceneBuilder.Child<SelectInventoryView>(screen, "Inventory");
			SceneBuilder.Fill(inventory, "invCellContainer", "window");
			SceneBuilder.Wire(inventory, "rawInvCell", cellPrefab);
			SceneBuilder.Wire(inventory, "uiController", menu);
			SceneBuilder.Wire(menu, "inventoryPanel", inventory);
			UIButton nextButton = SceneBuilder.Button(screen, "Next").AddComponent<UIButton>();
			// Next calls the menu's NextButtonClick by name. The same object is wired as the
			// menu's nextButton and kept in the next field so tests can tap it.
			nextButton.onClick.Add(new EventDelegate(menu, "NextButtonClick"));
			next = nextButton.gameObject;
			SceneBuilder.Wire(menu, "nextButton", next);
			screen.SetActive(true);
			Player.RunFrames(2);
		}

		/// <summary>The helper rows of the friend step, friends and world players alike.</summary>
		FriendHelpItem HelperRow(string code)
		{
			// Matches on the ID field of each row's server object and returns null when no row in
			// friendListContainer has that ID.
			foreach (FriendHelpItem row in menu.transform.Find("friendListContainer").GetComponentsInChildren<FriendHelpItem>())
				if (row.FriendObj.Get<string>("ID") == code)
					return row;
			return null;
		}

		static bool IsPicked(FriendHelpItem row)
		{
			// A row counts as picked when its spSelected sprite is enabled.
			return row.transform.Find("spSelected").GetComponent<UISprite>().enabled;
		}

		[Fact]
		public void PickingARobotForASlotAndAFriendAsHelperSavesBothAndStartsTheStage()
		{
			Boot();
			Parse.ParseObject friend = SceneBuilder.ServerProfile("Bo", "BOB234", 4);
			SceneBuilder.SignUp("Ann", 1);
			ParseFriendController friends = Manager.Parse.ParseFriend;
			// Waits until the friend request shows up in FriendObjectList, so the friend step has
			// Bo's row to offer.
			friends.AddFriend("BOB234", false);
			SceneBuilder.RunUntil(() => friends.FriendObjectList.Count == 1);
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			profile.AddInvData(new UnitData("G01", 0, 20));
			// The robot is saved to the inventory before the menu opens, so the inventory view can
			// list it.
			profile.SaveInvData();
			OpenSelectMenu();

			// Tapping the first slot opens the inventory window, and picking the cell closes it
			// again. The first Next then moves on to the friend step.
			UICamera.Click(menu.transform.Find("upperGrid").GetComponentInChildren<SelectMenuSlot>().gameObject);
			Assert.True(inventory.IsShowingWindow);
			UICamera.Click(inventory.InventoryList[0].gameObject);
			Assert.False(inventory.IsShowingWindow);
			UICamera.Click(next);
			FriendHelpItem helper = HelperRow("BOB234");
			Assert.Equal("Bo", helper.transform.Find("lblFrdName").GetComponent<UILabel>().text);
			UICamera.Click(helper.transform.Find("Select").gameObject);
			Assert.True(IsPicked(helper));
			UICamera.Click(next);
			SceneBuilder.FollowLoadingScreen("InGame");

			Assert.Equal(friend.ObjectId, Manager.Parse.SelectFrdProfile.ObjectId);
			Assert.Equal(3, friends.FrdTroopInfo.Count);
			// Reloads from storage, so the asserts check what was saved rather than what is held
			// in memory.
			profile.ReloadUserProfile();
			Assert.Equal("G01", profile.SelectedInGameSlot[0].Key);
			Assert.True(profile.LastSelectFrdDate.ContainsKey("BOB234"));
		}

		[Fact]
		public void TheMenuShowsTheSlotsOfTheBattleSlotLevelAndMoreAfterItsUpgrade()
		{
			Boot();
			Manager.UserProfileManager.GetSelectedProfile().Gems = 20;
			OpenSelectMenu();
			Assert.Equal(4, menu.GetComponentsInChildren<SelectMenuSlot>().Length);

			// Spends gems on the inventory slot limit. Restart and reopening make the menu show
			// the new limit, going from 4 slots to 6.
			Assert.True(Manager.UpgradeManager.Upgrade(PurchaseType.Support, ConfigGroup.GameConfig, "inGameSlotLimit"));
			Restart();
			OpenSelectMenu();
			Assert.Equal(6, menu.GetComponentsInChildren<SelectMenuSlot>().Length);
		}

		[Fact]
		public void AWorldPlayerAsHelperNeedsTheCoinsAndIsChargedOnlyWhenTheStageStarts()
		{
			Boot();
			SceneBuilder.ServerProfile("Bo", "BOB234", 4);
			SceneBuilder.SignUp("Ann", 1);
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			OpenSelectMenu();
			UICamera.Click(next);
			UICamera.Click(menu.transform.Find("WorldFriends").gameObject);
			FriendHelpItem stranger = HelperRow("BOB234");

			UICamera.Click(stranger.transform.Find("Select").gameObject);
			// Without the coins the pick is refused and a message popup appears. The test lets it
			// open, closes it and lets it go.
			Assert.False(IsPicked(stranger));
			Player.RunFrames(30);
			UICamera.Click(((MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message)).transform.Find("Close").gameObject);
			Player.RunFrames(30);

			// The coins are set to exactly the cost. Picking takes nothing (Coins still equals the
			// cost), and Next charges it, which leaves 0.
			profile.Coins = SelectMenuUIController.SELECT_WORLD_FRD_COST;
			UICamera.Click(stranger.transform.Find("Select").gameObject);
			Assert.True(IsPicked(stranger));
			Assert.Equal(SelectMenuUIController.SELECT_WORLD_FRD_COST, profile.Coins);
			UICamera.Click(next);
			Assert.Equal(0, profile.Coins);
		}
	}
}
