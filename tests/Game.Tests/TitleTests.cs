/*
 * Builds the Title scene and taps its start button; the network state and the server's saved
 * profile decide where the game goes next. The two online tests set reachability before
 * BootToTitle, while the offline test leaves it unchanged and expects the title to stay.
 */
using Parse;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The title screen's start button: the profile check on the server picks the next level.</summary>
	public class TitleTests : GameTest
	{
		[Fact]
		public void StartOnlineWithNoServerProfileGoesThroughLoadingToCreateSocialProfile()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			GameObject startButton = BootToTitle();

			UICamera.Click(startButton);
			SceneBuilder.RunUntil(() => Application.loadedLevelName == "Loading");
			SceneBuilder.FollowLoadingScreen("CreateSocialProfile");
			Assert.Equal("CreateSocialProfile", Application.loadedLevelName);
		}

		[Fact]
		public void StartOnlineWithAServerProfileTakesItsNameAndGoesToTheOpening()
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			GameObject startButton = BootToTitle();
			// Saves a profile row on the server and points ParseID at it, so the start-button
			// check finds a profile with a name and a tiny ID.
			ParseObject saved = new ParseObject(Parse.Table.UserProfile.TABLE_NAME);
			saved[Parse.Table.UserProfile.FIELD_NAME] = "Ann";
			saved[Parse.Table.UserProfile.FIELD_TINY_ID] = "T100";
			saved[Parse.Table.UserProfile.FIELD_LEVEL] = 1;
			saved.SaveAsync().Wait();
			Manager.UserProfileManager.ParseID = saved.ObjectId;

			UICamera.Click(startButton);
			SceneBuilder.FollowLoadingScreen("Opening");

			Assert.Equal("Opening", Application.loadedLevelName);
			Assert.Equal("Ann", Manager.UserProfileManager.SocialUsername);
			Assert.Equal("T100", PlayerPrefs.GetString("TinyId"));
		}

		[Fact]
		public void StartOfflineStaysOnTitle()
		{
			GameObject startButton = BootToTitle();

			UICamera.Click(startButton);
			// Runs 300 frames at 1/30 s, which is 10 s of game time, with no level change.
			Player.RunFrames(300, 1f / 30f);

			Assert.Equal("Title", Application.loadedLevelName);
		}

		/// <summary>
		/// Starts the game, then builds the Title scene: the listener with its buttons, the start button
		/// wired to OnClickStartGame.
		/// </summary>
		static GameObject BootToTitle()
		{
			Boot();

			GameObject title = new GameObject("TitleEventListener");
			// Kept inactive until the listener is wired, so its startup sees startBt and the
			// filled buttons.
			title.SetActive(false);
			TitleEventListener listener = title.AddComponent<TitleEventListener>();
			GameObject startButton = SceneBuilder.Child(title, "StartButton");
			// The button calls the listener's OnClickStartGame by name.
			startButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(listener, "OnClickStartGame"));
			SceneBuilder.Wire(listener, "startBt", startButton);
			SceneBuilder.Fill(listener, "moregameBt", "crossAppPromoBt", "googlePlusOneButton");
			title.SetActive(true);
			Player.RunFrames(2);
			return startButton;
		}
	}
}
