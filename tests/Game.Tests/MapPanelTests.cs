/*
 * Sets up a profile advanced one stage and builds the map screen's panel by hand. It then runs
 * five seconds of frames and checks the points it laid out, their sprites and the saved map point.
 * Last, it follows the continue button through the loading screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The older map screen: MapPanel lays out a point for each stage of the dungeons, marks the
	/// player's current stage, and its continue button sends the player on toward that stage.
	/// </summary>
	public class MapPanelTests : GameTest
	{
		[Fact]
		public void TheMapShowsTheStagesUpToTheCurrentOneAndContinueGoesOnWithIt()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Advance();
			Player.LoadLevel("Map");
			MapPanel map = Build(out GameObject continueButton);
			// 150 frames at 1/30 s each give five seconds of game time before the points are read.
			Player.RunFrames(150, 1f / 30f);

			UIEnhancedImageButton[] points = map.pointGroup.GetComponentsInChildren<UIEnhancedImageButton>();
			// With the player on stage 2, one point is laid out for each of stages 1 and 2, named
			// by the stage number.
			Assert.Equal(new[] { "MapPoint-1", "MapPoint-2" }, points.Select(point => point.name));
			Assert.Equal(map.POINT_CURRENT, points[1].target.spriteName);
			Assert.Equal(map.POINT_PAST, points[0].target.spriteName);
			Assert.Equal(2, profile.LastMapPoint);

			// Continue leads through the loading screen to ScienceLab, not to battle, and leaves
			// the current stage at 2.
			UICamera.Click(continueButton);
			SceneBuilder.FollowLoadingScreen("ScienceLab");
			Assert.Equal(2, profile.CurrentStage);
		}

		/// <summary>The map scene's panel: its point, line and label prefabs, the scroll view and its buttons.</summary>
		static MapPanel Build(out GameObject continueButton)
		{
			// The collider and event dispatcher make each laid-out point clickable; target is the
			// sprite whose name the asserts read.
			UIEnhancedImageButton point = SceneBuilder.Prefab<UIEnhancedImageButton>("Map/Point", button => {
				button.gameObject.AddComponent<BoxCollider>();
				button.gameObject.AddComponent<UIButtonEventDispatcher>();
				button.label = SceneBuilder.Child<UILabel>(button.gameObject, "Label");
				button.target = SceneBuilder.Child<UISprite>(button.gameObject, "Sprite");
			});
			MapCharacterLable label = SceneBuilder.Prefab<MapCharacterLable>("Map/CharacterLabel", character => {
				character.characterSprite = SceneBuilder.Child<UISprite>(character.gameObject, "Character");
				// The character label gets no board sprites and three zeroed positions.
				character.mapBoardSpriteList = new GameObject[0];
				character.mapCharacterPosList = new Vector3[3];
			});

			GameObject go = new GameObject("MapPanel");
			// The object stays inactive until every field is wired, so MapPanel's Awake and Start
			// only run on a complete panel.
			go.SetActive(false);
			MapPanel map = go.AddComponent<MapPanel>();
			SceneBuilder.Wire(map, "pointPrefabs", point.gameObject);
			SceneBuilder.Wire(map, "charaLabelPrefabs", label.gameObject);
			GameObject scroll = SceneBuilder.Child(go, "MapDraggablePanel");
			scroll.AddComponent<UIPanel>();
			SceneBuilder.Wire(map, "mapDraggablePanel", scroll.AddComponent<UIScrollView>());
			map.pointGroup = SceneBuilder.Child(scroll, "Points");
			SceneBuilder.Fill(map, "stageLabel", "rewardButton", "backBtn", "continueBtn");
			continueButton = map.transform.Find("continueBtn").gameObject;
			// Fill makes continueBtn without a collider, so one is added here for UICamera.Click
			// to reach it.
			continueButton.AddComponent<BoxCollider>();
			go.SetActive(true);
			return map;
		}
	}
}
