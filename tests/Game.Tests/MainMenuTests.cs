using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The main menu: each of its buttons, once open, loads its screen through the loading screen,
	/// the UI tutorial's first step hands a new player units and gems to start with, once, and the
	/// day's login gift claimed there is kept.
	/// </summary>
	public class MainMenuTests : GameTest
	{
		[Theory]
		[InlineData(0, "FacilityLab")]
		[InlineData(1, "Map")]
		[InlineData(2, "ScienceLab")]
		[InlineData(3, "RepairLab")]
		[InlineData(4, "Gotcha")]
		[InlineData(7, "SocialUI")]
		public void AnUnlockedButtonLoadsItsScreenThroughTheLoadingScreen(int button, string level)
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// Every button is open from stage 6 of the first dungeon on (a stage the shipped two-stage
			// dungeon lacks), once the UI tutorials are done.
			profile.LevelProgress[1] = 6;
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			Player.LoadLevel("MainMenu");
			MainMenuPanel menu = MainMenu();
			Player.RunFrames(2);

			UICamera.Click(menu.transform.Find("Button" + button).gameObject);

			SceneBuilder.FollowLoadingScreen(level);
			Assert.Equal(level, Application.loadedLevelName);
		}

		[Fact]
		public void BeforeTheFirstBattleOnlyTheMapButtonIsOpen()
		{
			Boot();
			Player.LoadLevel("MainMenu");
			MainMenuPanel menu = MainMenu();
			Player.RunFrames(2);

			GameObject facility = menu.transform.Find("Button0").gameObject;
			UICamera.Click(facility);
			Player.RunFrames(60, 1f / 30f);

			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.False(facility.GetComponent<MainMenuButton>().isEnabled);
			Assert.True(menu.transform.Find("Button1").GetComponent<MainMenuButton>().isEnabled);
		}

		[Fact]
		public void AfterTheFirstBattleTheTutorialStartsAndGivesThreeUnitsAndThirtyGemsOnce()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Advance();

			// The main menu is visited twice.
			for (int visit = 0; visit < 2; visit++)
			{
				Player.LoadLevel("MainMenu");
				SceneBuilder.PopupRoot(SceneBuilder.DialogPopup());
				MainMenu();
				Player.RunFrames(60, 1f / 30f);
			}

			Assert.Equal(30, profile.Gems);
			Assert.Equal("30", PlayerPrefs.GetString("GemTotal"));
			Assert.Equal(new[] { "E01", "E08", "G01" }, profile.InvData.Values.Select(u => u.Key).OrderBy(k => k).ToArray());
			Assert.Equal(1, profile.UITutorialProgress);
			Assert.Equal(Localization.instance.Get("txt_Dialog018_1"), SceneBuilder.PopupMessage(PopupType.Dialog));
		}

		[Fact]
		public void TheDayOneGiftClaimedOnTheMainMenuIsStillThereAfterARestart()
		{
			Boot();
			Player.LoadLevel("MainMenu");
			MainMenu();
			Player.RunFrames(2);

			// Gift "1" is 100 coins.
			Assert.Equal(100, Manager.UserProfileManager.GetSelectedProfile().Coins);
			Restart();
			Assert.Equal(100, Manager.UserProfileManager.GetSelectedProfile().Coins);
			Assert.Equal(1, Manager.UserProfileManager.LastAwardDay);
		}

		/// <summary>
		/// The main menu scene: the sound control and the panel with its eight buttons, each with a
		/// label and a lock icon.
		/// </summary>
		static MainMenuPanel MainMenu()
		{
			SceneBuilder.SoundControl();
			GameObject go = new GameObject("MainMenuPanel");
			go.SetActive(false);
			MainMenuButton[] buttons = new MainMenuButton[8];
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = SceneBuilder.Button(go, "Button" + i).AddComponent<MainMenuButton>();
				SceneBuilder.Fill(buttons[i], "label", "icon");
			}
			MainMenuPanel menu = go.AddComponent<MainMenuPanel>();
			SceneBuilder.Wire(menu, "slotButton", buttons);
			go.SetActive(true);
			return menu;
		}
	}
}
