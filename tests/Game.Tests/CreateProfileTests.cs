using System;
using System.IO;
using Parse;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The create-profile screen a new player reaches from the title: a name confirmed with the next
	/// button makes the player's profile on the game's server under a new tiny id, then the game goes
	/// on to the opening; a friend's invitation code also gives the invitation gift; with no name
	/// typed in, it refuses.
	/// </summary>
	public class CreateProfileTests : GameTest
	{
		UILabel nameLabel;
		UILabel inviteLabel;
		GameObject nextButton;

		[Fact]
		public void ConfirmingANameCreatesTheServerProfileUnderANewTinyIdAndGoesToTheOpening()
		{
			OpenCreateProfile();

			nameLabel.text = "Ann";
			UICamera.Click(nextButton);
			SceneBuilder.RunUntil(() => Manager.PopupManager.GetPopupByType(PopupType.Message) != null);
			UICamera.Click(((MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message)).ConfirmBtn);
			SceneBuilder.FollowLoadingScreen("Opening");

			string tinyId = MunerisController.Instance.TinyID;
			Assert.NotEmpty(tinyId);
			Assert.Equal(tinyId, PlayerPrefs.GetString("TinyId"));
			ParseObject saved = ParseObject.GetQuery(Parse.Table.UserProfile.TABLE_NAME).WhereEqualTo(Parse.Table.UserProfile.FIELD_TINY_ID, tinyId).FirstAsync().Result;
			Assert.Equal("Ann", saved.Get<string>(Parse.Table.UserProfile.FIELD_NAME));
			Assert.Equal(1, saved.Get<int>(Parse.Table.UserProfile.FIELD_LEVEL));
			// What the next start's profile check looks up on the server.
			Assert.Equal(saved.ObjectId, Manager.UserProfileManager.ParseID);
			Assert.Equal("Ann", Manager.UserProfileManager.SocialUsername);
		}

		[Fact]
		public void TheNamePlaceholderIsRefusedWithAMessageAndNoProfileIsMade()
		{
			OpenCreateProfile();

			nameLabel.text = Localization.instance.Get("txt_EnterName");
			UICamera.Click(nextButton);
			Player.RunFrames(30);

			Assert.Equal(Localization.instance.Get("txt_UserNameIncorrect"), SceneBuilder.PopupMessage(PopupType.Message));
			Assert.Equal(0, ParseObject.GetQuery(Parse.Table.UserProfile.TABLE_NAME).CountAsync().Result);
			Assert.Equal(string.Empty, MunerisController.Instance.TinyID);
			Assert.Equal("CreateSocialProfile", Application.loadedLevelName);
		}

		[Fact]
		public void AValidInvitationCodeGivesTheInvitationGiftOfTwoEnergyCellsKeptAfterARestart()
		{
			// The inviting friend signed up on another device.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Boot();
			SceneBuilder.SignUp("Bo", 0);
			string friendCode = MunerisController.Instance.TinyID;
			Player.Reset();
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(SaveFolder, "NewDevice"));
			OpenCreateProfile();

			nameLabel.text = "Ann";
			inviteLabel.text = friendCode;
			UICamera.Click(nextButton);
			SceneBuilder.RunUntil(() => Manager.PopupManager.GetPopupByType(PopupType.Reward) != null);
			UICamera.Click(Manager.PopupManager.GetPopupByType(PopupType.Reward).transform.Find("Confirm").gameObject);
			SceneBuilder.FollowLoadingScreen("Opening");

			Assert.Equal(2, Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
			Restart();
			Assert.Equal(2, Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
		}

		/// <summary>The reward popup prefab: its confirm button and the panel that shows an icon and a quantity per item.</summary>
		static RewardPopup RewardPopup()
		{
			RewardPopup popup = SceneBuilder.Popup<RewardPopup>(PopupType.Reward, false);
			SceneBuilder.Wire(popup, "confirmBtnGO", SceneBuilder.Button(popup.gameObject, "Confirm", true));
			SceneBuilder.Fill(popup, "itemPanel");
			GameObject item = SceneBuilder.Child(null, "RewardItem");
			SceneBuilder.Child<UISprite>(item, "Icon");
			SceneBuilder.Child<UILabel>(item, "Qty");
			SceneBuilder.Wire(popup, "itemPrefab", SceneBuilder.Prefab(item, "Popup/RewardItem"));
			return popup;
		}

		/// <summary>
		/// Boots online and builds the CreateSocialProfile scene: its popups, the name and invitation
		/// code fields (showing their placeholders) and the next button wired to NextButtonClick.
		/// </summary>
		void OpenCreateProfile()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Boot();
			Player.LoadLevel("CreateSocialProfile");
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false), RewardPopup());

			GameObject screen = new GameObject("CreateSocialUI");
			screen.SetActive(false);
			CreateSocialUIController create = screen.AddComponent<CreateSocialUIController>();
			SceneBuilder.Fill(create, "lblPlayerName", "lblInviteCode");
			nameLabel = screen.transform.Find("lblPlayerName").GetComponent<UILabel>();
			nameLabel.text = Localization.instance.Get("txt_EnterName");
			inviteLabel = screen.transform.Find("lblInviteCode").GetComponent<UILabel>();
			inviteLabel.text = Localization.instance.Get("txt_EnterInvitationCode");
			nextButton = SceneBuilder.Button(screen, "BtnNext");
			nextButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(create.NextButtonClick));
			screen.SetActive(true);
			Player.RunFrame();
		}
	}
}
