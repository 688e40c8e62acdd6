using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map's stage select: the map FSM's CatchLevelButtonEvent turns a tap on a stage button into
	/// the profile's current dungeon and stage, and the next state loads the selection menu.
	/// </summary>
	public class MapTests : GameTest
	{
		[Fact]
		public void TappingAStageButtonMakesItTheCurrentStageAndGoesOnToTheSelectionMenu()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// Two stages cleared: stage 3 is the player's progress.
			profile.Advance();
			profile.Advance();
			Player.LoadLevel("Map");

			GameObject holder = new GameObject("LevelButtons");
			LevelButton[] buttons = new LevelButton[3];
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = SceneBuilder.Child<LevelButton>(holder, "Stage" + (i + 1));
				buttons[i].gameObject.AddComponent<BoxCollider>();
				buttons[i].ButtonIndex = i;
				buttons[i].Background = SceneBuilder.Child<UISprite>(buttons[i].gameObject, "Background");
			}
			PlayMakerFSM fsm = new GameObject("MapUI").AddComponent<PlayMakerFSM>();
			CatchLevelButtonEvent catchTap = new CatchLevelButtonEvent();
			catchTap.levelButtonsHolder = holder;
			catchTap.selectingDungeon = fsm.Fsm.GetFsmInt("selectingDungeon");
			catchTap.storeDungeon = fsm.Fsm.GetFsmInt("storeDungeon");
			catchTap.storeStage = fsm.Fsm.GetFsmInt("storeStage");
			catchTap.progressDungeon = fsm.Fsm.GetFsmInt("progressDungeon");
			catchTap.progressStage = fsm.Fsm.GetFsmInt("progressStage");
			catchTap.progressStage.Value = 2;
			catchTap.storeStage.Value = 2;
			catchTap.finishEvent = FsmEvent.GetFsmEvent("STAGE_PICKED");
			LoadLevelWithLoadingScene next = new LoadLevelWithLoadingScene();
			next.Reset();
			next.targetScene = Scene.SelectionMenu;
			fsm.Fsm.AddState("SelectStage", catchTap);
			fsm.Fsm.AddState("LoadSelection", next);
			fsm.Fsm.AddTransition("SelectStage", "STAGE_PICKED", "LoadSelection");
			fsm.Fsm.SetState("SelectStage");

			UICamera.Click(buttons[1].gameObject);

			Assert.Equal(1, profile.CurrentDungeon);
			Assert.Equal(2, profile.CurrentStage);
			Assert.Equal(LevelButton.SELECTED_BUTTON_BG, buttons[1].Background.spriteName);
			Assert.Equal(LevelButton.CURRENT_BUTTON_BG, buttons[2].Background.spriteName);
			SceneBuilder.FollowLoadingScreen("SelectMenu");
			Assert.Equal("SelectMenu", Application.loadedLevelName);
		}
	}
}
