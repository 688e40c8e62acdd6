using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The profile's settings, kept through EncryptedPlayerPrefs in the save folder across a restart,
	/// and the Profile screen: its hero carousel saves the hero shown with its stats, a first visit
	/// gives the welcome gift, and its reset buttons ask before restoring the save slot's defaults.
	/// </summary>
	public class ProfileTests : GameTest
	{
		[Fact]
		public void WatchedOpeningAndMusicVolumeAreReadBackAfterQuitAndRestart()
		{
			Boot();
			Assert.False(Manager.UserProfileManager.isWatchedOpening);
			Manager.UserProfileManager.isWatchedOpening = true;
			Manager.UserProfileManager.BackgroundMusicVolume = 0.3f;

			// A new run on the same save folder: nothing is carried over in memory.
			Restart();

			Assert.True(Manager.UserProfileManager.isWatchedOpening);
			Assert.Equal(0.3f, Manager.UserProfileManager.BackgroundMusicVolume);
		}

		[Fact]
		public void OnAFreshSaveTheScreenShowsHero01AndGivesTheWelcomeGiftAndTheRightArrowSavesHero02()
		{
			Boot();
			UserProfilePanel panel = OpenProfile();

			// Hero01 is Blaze: 900 life, 70 melee and 45 ranged damage at level 1.
			Assert.Equal("Blaze", SceneBuilder.Label(panel, "heroNameLb").text);
			Assert.Equal(new[] { "900", "70", "45" }, Stats(panel));
			Assert.Equal(10, Manager.UserProfileManager.GetSelectedProfile().Gems);
			// Message popups from Popup.xml show their text key as it stands there.
			Assert.Equal("txt_WelcomeGiftMsg", SceneBuilder.PopupMessage(PopupType.Message));

			UICamera.Click(panel.transform.Find("rightButton").gameObject);

			Assert.Equal("Hero02", Manager.UserProfileManager.GetKeyPairConfig("slot01_SelectedHero"));
			Assert.Equal("Gale", SceneBuilder.Label(panel, "heroNameLb").text);
			Assert.Equal(new[] { "750", "55", "60" }, Stats(panel));
		}

		[Fact]
		public void AHeroPickedByItsButtonWhileAnotherIsShownIsTheOneContinueSaves()
		{
			Boot();
			UserProfilePanel panel = OpenProfile();
			UICamera.Click(panel.transform.Find("rightButton").gameObject);
			SelectHeroButton hero01Button = SceneBuilder.Button(panel.gameObject, "Hero01Button").AddComponent<SelectHeroButton>();
			hero01Button.userProfilePanel = panel;

			UICamera.Click(hero01Button.gameObject);
			UICamera.Click(panel.transform.Find("continueButton").gameObject);

			Assert.Equal("Hero01", Manager.UserProfileManager.GetKeyPairConfig("slot01_SelectedHero"));
			Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => panel.transform.Find("Hero" + i + "/FSM").GetComponent<PlayMakerFSM>().enabled));
		}

		/// <summary>The screen's own reset button, and a ResetButton redrawing the panel.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ResetAsksFirstAndConfirmedRestoresSlot01Defaults(bool resetButtonComponent)
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Advance();
			profile.SaveLevelProgress();
			UserProfilePanel panel = OpenProfile();
			SceneBuilder.ConfirmMessage();
			GameObject reset = panel.transform.Find("resetButton").gameObject;
			if (resetButtonComponent)
			{
				reset = SceneBuilder.Button(panel.gameObject, "ResetWarning");
				SceneBuilder.Wire(reset.AddComponent<ResetButton>(), "userProfielPanel", panel);
			}

			UICamera.Click(reset);
			Assert.Equal("txt_ResetMsg", SceneBuilder.PopupMessage(PopupType.Message));
			Assert.Equal(2, profile.LevelProgress[1]);
			SceneBuilder.ConfirmMessage();

			Assert.Equal(1, profile.LevelProgress[1]);
			Assert.Equal(0, profile.Gems);
		}

		static string[] Stats(UserProfilePanel panel)
		{
			return new[] { "Life", "Attack", "Range" }.Select(label => SceneBuilder.Label(panel, label).text).ToArray();
		}

		/// <summary>
		/// The Profile scene: its popups and sound control, and the panel with its five buttons, the
		/// three hero images (each tweened, its animation FSM below), and the hero's name,
		/// description, level and three stat labels.
		/// </summary>
		static UserProfilePanel OpenProfile()
		{
			Player.LoadLevel("Profile");
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false));
			SceneBuilder.SoundControl();
			GameObject go = new GameObject("UserProfilePanel");
			go.SetActive(false);
			UserProfilePanel panel = go.AddComponent<UserProfilePanel>();
			foreach (string button in new[] { "backButton", "continueButton", "leftButton", "rightButton", "resetButton" })
				SceneBuilder.Wire(panel, button, SceneBuilder.Button(go, button).AddComponent<UIButtonEventDispatcher>().gameObject);
			GameObject[] heroes = new GameObject[3];
			for (int i = 0; i < heroes.Length; i++)
			{
				heroes[i] = SceneBuilder.Child(go, "Hero" + i);
				heroes[i].AddComponent<TweenPosition>();
				SceneBuilder.Child<PlayMakerFSM>(heroes[i], "FSM");
			}
			SceneBuilder.Wire(panel, "heroImages", heroes);
			SceneBuilder.Fill(panel, "heroDesc", "heroInfo", "heroNameLb");
			SceneBuilder.Wire(panel, "statusText", new[] { SceneBuilder.Child<UILabel>(go, "Life"), SceneBuilder.Child<UILabel>(go, "Attack"), SceneBuilder.Child<UILabel>(go, "Range") });
			go.SetActive(true);
			Player.RunFrames(2);
			return panel;
		}
	}
}
