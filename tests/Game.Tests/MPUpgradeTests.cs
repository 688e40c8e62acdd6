using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The MP generator's upgrade in battle: a click on the HUD's MP button spends the MP the
	/// generator's level asks for and moves it to the next level's rate and capacity. The game's
	/// GlobalConfig has the MP check off, and only with it on does HeroControl open the button
	/// (AllowPass); the tests open it as HeroControl does.
	/// </summary>
	public class MPUpgradeTests : GameTest
	{
		[Fact]
		public void ClickingTheMPButtonWithEnoughMPSpendsItAndRaisesTheGeneratorToTheNextLevel()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			MPButton button = HudMPButton();
			scene.StartGame();
			Player.RunFrames(90, 0.25f);
			Assert.Equal("Lv 1", SceneBuilder.Label(button, "mpLvText").text);
			button.AllowPass = true;

			UICamera.Click(button.gameObject);

			// Level 1 fills 2 MP a second and costs 40; level 2 fills 3 a second up to 150.
			Assert.Equal(45f - 40f, MPGenerator.PlayerMP, 3);
			Assert.Equal(150.0, scene.MP.Capacity);
			Assert.Equal(80.0, scene.MP.RequireMP);
			Assert.Equal("Lv 2", SceneBuilder.Label(button, "mpLvText").text);
			Player.RunFrames(4, 0.25f);
			Assert.Equal(5f + 3f, MPGenerator.PlayerMP, 3);
		}

		[Fact]
		public void AClickWithLessMPThanTheLevelAsksForChangesNothing()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			MPButton button = HudMPButton();
			scene.StartGame();
			Player.RunFrames(78, 0.25f);
			button.AllowPass = true;

			UICamera.Click(button.gameObject);

			Assert.Equal(39f, MPGenerator.PlayerMP, 3);
			Assert.Equal(100.0, scene.MP.Capacity);
			Assert.Equal("Lv 1", SceneBuilder.Label(button, "mpLvText").text);
		}

		/// <summary>The HUD's MP button: its bar, glow, MP and level labels and the level-up marker.</summary>
		static MPButton HudMPButton()
		{
			MPButton button = new GameObject("MPButton").AddComponent<MPButton>();
			SceneBuilder.Fill(button, "mpBar", "readyGlow", "mpText", "mpLvText", "mpLevelIndicator");
			button.transform.Find("readyGlow").gameObject.AddComponent<TweenAlpha>().enabled = false;
			SceneBuilder.Wire(button, "blueBar", new UISprite[0]);
			return button;
		}
	}
}
