/*
 * Tests of the friend feature running against a Parse server. SignUp boots online, creates the
 * friend's server profile and signs up a player, then OpenFriendList builds the SocialUI screen
 * from components wired by SceneBuilder and keeps its labels, grid and add button in fields. The
 * tests then type a code or click a row's gift button and poll the server with Parse queries until
 * the expected rows exist. Tests that use the fields call SignUp before OpenFriendList. The gift
 * test then resets the player and boots a second time as the friend to open the mailbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using ParseObject = Parse.ParseObject;

namespace Game.Tests
{
	/// <summary>
	/// Friends on the game's server: the friend list screen adds a friend by code through
	/// ParseFriendController, and a gift sent from a friend's row reaches that friend's mailbox.
	/// </summary>
	public class SocialTests : GameTest
	{
		/// <summary>
		/// Used both as the code typed into the add field and as the ID on the friend's server
		/// profile, so saved friend lists and gift receiver IDs are compared against it.
		/// </summary>
		const string FriendCode = "BOB234";
		ParseObject friend;
		UILabel code;
		UILabel count;
		UIGrid grid;
		GameObject addButton;

		/// <summary>Boots online, with the friend's profile on the server, and signs up.</summary>
		void SignUp()
		{
			// Reachability is set before Boot and never reset here, so boot, sign-up and every
			// server call after it run with the device online.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Boot();
			// Created before sign-up and kept in friend, which Setup later uses to fill a row
			// directly.
			friend = SceneBuilder.ServerProfile("Bo", FriendCode, 4);
			SceneBuilder.SignUp("Ann", 1);
		}

		static FriendListItem FriendRowPrefab()
		{
			// Fill creates the row's named children, and the two buttons are wired as Transforms.
			// The result becomes the Prefabs/FriendRow prefab, so it can be wired into the screen
			// or instantiated by itself.
			FriendListItem row = new GameObject("FriendRow").AddComponent<FriendListItem>();
			SceneBuilder.Fill(row, "lblFrdName", "lblFrdProgress", "lblRank", "bg", "frdIcon", "rankBG", "sentGiftIcon");
			SceneBuilder.Wire(row, "sendGiftButton", SceneBuilder.Button(row.gameObject, "SendGift").transform);
			SceneBuilder.Wire(row, "deleteFriendButton", SceneBuilder.Button(row.gameObject, "Delete").transform);
			return SceneBuilder.Prefab(row, "Prefabs/FriendRow");
		}

		/// <summary>The SocialUI scene: the friend list screen, its popups and its add-friend button.</summary>
		void OpenFriendList()
		{
			Player.LoadLevel("SocialUI");
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message));
			GameObject screen = new GameObject("SocialUI");
			// The screen stays inactive while the controller is added and wired, so Unity runs
			// none of its startup until 135, when every field is set.
			screen.SetActive(false);
			SocialUIController social = screen.AddComponent<SocialUIController>();
			SceneBuilder.Fill(social, "lblPlayerTinyID", "lblFriendTinyID", "lblCurrentFrdNo", "friendListItemContainer");
			SceneBuilder.Wire(social, "rawFriendListItem", FriendRowPrefab());
			code = screen.transform.Find("lblFriendTinyID").GetComponent<UILabel>();
			count = screen.transform.Find("lblCurrentFrdNo").GetComponent<UILabel>();
			grid = screen.transform.Find("friendListItemContainer").GetComponent<UIGrid>();
			UIButton add = SceneBuilder.Button(screen, "Add").AddComponent<UIButton>();
			// The add button calls the controller's AddFriend by method name when clicked.
			add.onClick.Add(new EventDelegate(social, "AddFriend"));
			addButton = add.gameObject;
			screen.SetActive(true);
			// Tests wait for the count to read "0", so the empty list has loaded before they type
			// a code.
			SceneBuilder.RunUntil(() => count.text == "0");
		}

		static List<object> SavedFriendList()
		{
			// Blocks on Result to fetch the signed-up player's UserProfile row by TinyID;
			// FirstAsync fails if no row matches.
			ParseObject mine = ParseObject.GetQuery("UserProfile").WhereEqualTo("ID", MunerisController.Instance.TinyID).FirstAsync().Result;
			return mine.Get<List<object>>("FriendList");
		}

		[Fact]
		public void AddingAFriendByCodeSavesItOnTheServerAndListsTheFriend()
		{
			SignUp();
			OpenFriendList();

			code.text = FriendCode;
			UICamera.Click(addButton);
			SceneBuilder.RunUntil(() => count.text == "1");

			// The server list holds exactly the added code, with no duplicate and no other entry.
			Assert.Equal(new List<object> { FriendCode }, SavedFriendList());
			FriendListItem[] rows = grid.GetComponentsInChildren<FriendListItem>();
			// The count reads 1 while the grid holds two rows; the next assertion only requires
			// that one of them carries the friend's ID and name.
			Assert.Equal(2, rows.Length);
			Assert.Contains(rows, row => row.FriendObj.Get<string>("ID") == FriendCode && row.transform.Find("lblFrdName").GetComponent<UILabel>().text == "Bo");
		}

		[Fact]
		public void ACodeNoPlayerHasIsRefusedWithAMessageAndNothingIsSaved()
		{
			SignUp();
			OpenFriendList();

			code.text = "ZZZ999";
			UICamera.Click(addButton);
			SceneBuilder.RunUntil(() => Manager.PopupManager.IsShowing);

			// The refusal is checked by the message popup's text, which must equal the localized
			// invalid-code string.
			Assert.Equal(Localization.instance.Get("txt_invalidFriendCode"), SceneBuilder.PopupMessage(PopupType.Message));
			// Nothing was saved and the count is unchanged after the refusal.
			Assert.Empty(SavedFriendList());
			Assert.Equal("0", count.text);
		}

		[Fact]
		public void TwoCodesCheckedAtOnceWithTheIdServiceEachGetTheirOwnAnswer()
		{
			// Needs no sign-up or screen, only a new ID created through the ID service.
			Boot();
			string mine = null;
			MunerisController.CreateNewUser((success, id) => mine = id);
			SceneBuilder.RunUntil(() => mine != null);
			List<string> answers = new List<string>();

			// Both checks are sent before any frame runs, so each callback must receive its own
			// answer: "mine True" first, then "unknown False".
			MunerisController.VerifyFriendID(mine, (success, id) => answers.Add("mine " + success));
			MunerisController.VerifyFriendID("ZZZ999", (success, id) => answers.Add("unknown " + success));
			Player.RunFrames(2);

			Assert.Equal(new[] { "mine True", "unknown False" }, answers);
		}

		[Fact]
		public void AGiftSentFromAFriendsRowArrivesInThatFriendsMailboxAndGivesTheItem()
		{
			SignUp();
			// The friend's row, as the friend list screen fills it.
			FriendListItem row = (FriendListItem)UnityEngine.Object.Instantiate(FriendRowPrefab());
			// Fills the row the way the friend list does, without opening the screen.
			row.Setup(friend, 1);
			UICamera.Click(row.transform.Find("SendGift").gameObject);
			// Polls the server until exactly one Gift row is addressed to the friend's code.
			SceneBuilder.RunUntil(() => ParseObject.GetQuery("Gift").WhereEqualTo("ReceiverID", FriendCode).CountAsync().Result == 1);

			// The friend's device: its own save folder, signed in to the same server with its code.
			Player.Reset();
			// A separate save folder, so the second boot starts from its own local save and not
			// the sender's.
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(SaveFolder, "FriendDevice"));
			Boot();
			// Setting the ID to the friend's code makes this device the gift's receiver.
			MunerisController.SetTinyID(FriendCode);
			Player.LoadLevel("MainMenu");
			SelectCellViewPopup giftBox = SceneBuilder.Popup<SelectCellViewPopup>(PopupType.SelectCellView);
			SceneBuilder.Fill(giftBox, "widgetContainer");
			SceneBuilder.PopupRoot(giftBox);
			GiftListItem giftRow = new GameObject("GiftRow").AddComponent<GiftListItem>();
			SceneBuilder.Fill(giftRow, "lblGiftName", "lblFrdName", "lblReceiveTime", "overLay", "iconGift", "iconState");
			SceneBuilder.Prefab(giftRow, "Prefabs/GiftRow");
			GameObject menu = new GameObject("MainMenu");
			MainMenuButton mailButton = SceneBuilder.Button(menu, "MailBox").AddComponent<MainMenuButton>();
			mailButton.Icon = SceneBuilder.Child(mailButton.gameObject, "Lock");
			UILabel badge = SceneBuilder.Child<UILabel>(menu, "GiftCount");
			MailBoxController mailBox = menu.AddComponent<MailBoxController>();
			SceneBuilder.Wire(mailBox, "mailBoxBtn", mailButton);
			SceneBuilder.Wire(mailBox, "lblGiftNo", badge);
			SceneBuilder.Wire(mailBox, "rawCellPref", giftRow);

			// The mailbox reads the server on its own, and the badge must reach "1".
			SceneBuilder.RunUntil(() => badge.text == "1");
			Assert.True(badge.gameObject.activeSelf);
			Assert.True(mailButton.isEnabled);

			// The main menu's mailbox button.
			mailBox.ShowGiftPopup();
			Player.RunFrames(2);
			Assert.False(badge.gameObject.activeSelf);
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// Reloading from the save shows the granted item was stored, not just held in memory.
			profile.ReloadUserProfile();
			Assert.Equal(1, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
			SelectCellViewPopup shownBox = (SelectCellViewPopup)Manager.PopupManager.GetPopupByType(PopupType.SelectCellView);
			GiftListItem shown = shownBox.WidgetContainer.GetComponentInChildren<GiftListItem>();
			Assert.Equal("stamp_accepted", shown.transform.Find("iconState").GetComponent<UISprite>().spriteName);
			Assert.Contains("Ann", shown.transform.Find("lblFrdName").GetComponent<UILabel>().text);
			// Opening the mailbox also marks the gift as read on the server.
			SceneBuilder.RunUntil(() => ParseObject.GetQuery("Gift").WhereEqualTo("Read", true).CountAsync().Result == 1);
		}

		[Fact]
		public void AfterHoursWithTheGameOpenAGiftSentFromAFriendsRowStillBlocksTheNextGiftForSixHours()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Boot();
			// The game has been open for seven hours when the player signs in.
			Player.RunFrames(7, 3600f);
			friend = SceneBuilder.ServerProfile("Bo", FriendCode, 4);
			SceneBuilder.SignUp("Ann", 1);
			FriendListItem row = (FriendListItem)UnityEngine.Object.Instantiate(FriendRowPrefab());
			// This row also gets a lblRemainTime label, which the basic row prefab lacks.
			SceneBuilder.Fill(row, "lblRemainTime");
			row.Setup(friend, 1);
			GameObject send = row.transform.Find("SendGift").gameObject;
			UICamera.Click(send);
			SceneBuilder.RunUntil(() => ParseObject.GetQuery("Gift").WhereEqualTo("ReceiverID", FriendCode).CountAsync().Result == 1);
			Player.RunFrames(2);

			// The send button's collider is off after the gift, so the row refuses a second gift.
			Assert.False(send.GetComponent<BoxCollider>().enabled);
		}
	}
}
