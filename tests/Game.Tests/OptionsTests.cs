using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The options screen: its language buttons, volume steppers and layout buttons change the
	/// stored settings, and its reset button asks before restoring slot01's defaults.
	/// </summary>
	public class OptionsTests : GameTest
	{
		[Fact]
		public void JapaneseSfxPlusAndTabletLayoutAreKeptAndTheLayoutIsReadBackAfterARestart()
		{
			Boot();
			OptionsScene scene = new OptionsScene();

			// The buttons are indexed by the enum's value, so the array must be at least as long
			// as the highest GameLanguage used.
			UICamera.Click(scene.languageButtons[(int)GameLanguage.Japanese]);
			UICamera.Click(scene.sfxSlider.increaseBtnGo);
			UICamera.Click(scene.deviceButtons[(int)UILayout.Tablet01]);
			Player.RunFrames(5);

			Assert.Equal(GameLanguage.Japanese, Manager.UserProfileManager.CurrentLanguage);
			Assert.Equal("Japanese", PlayerPrefs.GetString("GameLanguage"));
			Assert.Equal("フレンド追加", Localization.instance.Get("txt_AddFriend"));
			// With 11 steps the slider moves in tenths, so one press on plus takes it one step up
			// from 0.8 to 0.9. Four-digit precision absorbs float error.
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("SFXVolume"), 4);
			Assert.Equal(0.9f, scene.sfxSlider.value, 4);

			// The layout is not read from the scene here. After the restart it must come back from
			// stored settings.
			Restart();
			Assert.Equal(UILayout.Tablet01, Manager.UserProfileManager.LayoutSetting);
		}

		[Fact]
		public void ResetAsksFirstAndConfirmedRestoresSlot01Defaults()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Advance();
			// The progress is saved first, so the reset has stored progress to undo.
			profile.SaveLevelProgress();
			OptionsScene scene = new OptionsScene();
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false));

			UICamera.Click(scene.resetButton);
			Assert.Equal("txt_ResetMsg", SceneBuilder.PopupMessage(PopupType.Message));
			// While the popup is still asking, nothing has been reset yet.
			Assert.Equal(2, profile.LevelProgress[1]);
			SceneBuilder.ConfirmMessage();

			// Stage progress 1 is slot01's default.
			Assert.Equal(1, profile.LevelProgress[1]);
		}

		/// <summary>
		/// The Options scene as the game would hold it: the scene's SoundControl, the OptionPanel with its
		/// buttons, three layout buttons and two 11-step volume sliders, and the language buttons, one
		/// per language.
		/// </summary>
		class OptionsScene
		{
			public readonly GameObject[] languageButtons = new GameObject[5];
			public readonly GameObject[] deviceButtons = new GameObject[3];
			public readonly GameObject resetButton;
			public readonly UITicksSlider sfxSlider, bgmSlider;

			public OptionsScene()
			{
				GameObject root = new GameObject("UI Root");
				root.SetActive(false);

				SoundControl sound = SceneBuilder.Child<SoundControl>(root, "SoundControl");
				// Clips Common0 to Common5 are loaded by name from Resources.
				AudioClip[] common = new AudioClip[6];
				for (int i = 0; i < common.Length; i++)
					common[i] = (AudioClip)Resources.Load("Sound/Common" + i, typeof(AudioClip));
				SceneBuilder.Wire(sound, "CommonSFXList", common);
				SceneBuilder.Wire(sound, "SFXList", new AudioClip[0]);

				OptionPanel panel = SceneBuilder.Child<OptionPanel>(root, "OptionPanel");
				// These names are the OptionPanel fields they are wired into by name, and
				// resetButton is found again under the same name.
				foreach (string button in new[] { "backButton", "tutorialButton", "csButton", "openingButton", "resetButton" })
				{
					GameObject go = SceneBuilder.Child(panel.gameObject, button);
					go.AddComponent<UIButtonEventDispatcher>();
					SceneBuilder.Wire(panel, button, go);
				}
				resetButton = panel.transform.Find("resetButton").gameObject;
				for (int i = 0; i < deviceButtons.Length; i++)
				{
					deviceButtons[i] = SceneBuilder.Child(panel.gameObject, "Device" + i);
					deviceButtons[i].AddComponent<UIButtonEventDispatcher>();
				}
				SceneBuilder.Wire(panel, "deviceButtons", deviceButtons);
				SceneBuilder.Fill(panel, "deviceCircle", "versionLabel");
				sfxSlider = Slider(panel.gameObject, "SFXSlider");
				bgmSlider = Slider(panel.gameObject, "BGMSlider");
				SceneBuilder.Wire(panel, "sfxSlider", sfxSlider);
				SceneBuilder.Wire(panel, "bgmSlider", bgmSlider);

				LanguageButtonControl languages = SceneBuilder.Child<LanguageButtonControl>(root, "Languages");
				UIButtonEventDispatcher[] dispatchers = new UIButtonEventDispatcher[languageButtons.Length];
				for (int i = 0; i < languageButtons.Length; i++)
				{
					languageButtons[i] = SceneBuilder.Child(languages.gameObject, "Language" + i);
					dispatchers[i] = languageButtons[i].AddComponent<UIButtonEventDispatcher>();
					SceneBuilder.Child<UILabel>(languageButtons[i], "Label");
				}
				SceneBuilder.Wire(languages, "langButtonDispatchers", dispatchers);

				root.SetActive(true);
				Player.RunFrames(2);
			}

			static UITicksSlider Slider(GameObject parent, string name)
			{
				GameObject go = SceneBuilder.Child(parent, name);
				// Inactive until the step count and both buttons are set, so the slider starts up
				// with them.
				go.SetActive(false);
				UITicksSlider slider = go.AddComponent<UITicksSlider>();
				// Eleven steps give the values 0, 0.1, …, 1.0.
				slider.numberOfSteps = 11;
				slider.increaseBtnGo = SceneBuilder.Child(go, "Plus");
				slider.decreaseBtnGo = SceneBuilder.Child(go, "Minus");
				go.SetActive(true);
				return slider;
			}
		}
	}
}
