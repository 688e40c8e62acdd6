using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Pausing a battle: the pause button shows the pause menu and LevelManager stops the game's
	/// time; the menu's continue button hides it and the battle runs on.
	/// </summary>
	public class PauseTests : GameTest
	{
		[Fact]
		public void ThePauseButtonStopsTheBattlesTimeAndContinueStartsItAgain()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			SceneBuilder.PopupRoot(SceneBuilder.PausePopup());
			GameObject button = SceneBuilder.Button(null, "PauseButton");
			SceneBuilder.Fill(button.AddComponent<PauseButton>(), "pauseImage");
			scene.StartGame();
			Player.RunFrames(4, 0.25f);

			UICamera.Click(button);
			float mp = MPGenerator.PlayerMP;
			Player.RunFrames(30);

			Assert.True(scene.Level.isGamePaused());
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(mp, MPGenerator.PlayerMP);
			BasicPopup menu = Manager.PopupManager.GetPopupByType(PopupType.Pause);
			UICamera.Click(menu.transform.Find("Continue").gameObject);
			Player.RunFrames(30);

			Assert.False(Manager.PopupManager.IsShowing);
			Assert.False(scene.Level.isGamePaused());
			Assert.Equal(1f, Time.timeScale);
			// MP fills at 2 a second again.
			Assert.Equal(mp + 1f, MPGenerator.PlayerMP, 3);
		}
	}
}
