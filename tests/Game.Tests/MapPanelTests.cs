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
			Player.RunFrames(150, 1f / 30f);

			UIEnhancedImageButton[] points = map.pointGroup.GetComponentsInChildren<UIEnhancedImageButton>();
			Assert.Equal(new[] { "MapPoint-1", "MapPoint-2" }, points.Select(point => point.name));
			Assert.Equal(map.POINT_CURRENT, points[1].target.spriteName);
			Assert.Equal(map.POINT_PAST, points[0].target.spriteName);
			Assert.Equal(2, profile.LastMapPoint);

			UICamera.Click(continueButton);
			SceneBuilder.FollowLoadingScreen("ScienceLab");
			Assert.Equal(2, profile.CurrentStage);
		}

		/// <summary>The map scene's panel: its point, line and label prefabs, the scroll view and its buttons.</summary>
		static MapPanel Build(out GameObject continueButton)
		{
			GameObject point = new GameObject("Point");
			point.SetActive(false);
			UIEnhancedImageButton button = point.AddComponent<UIEnhancedImageButton>();
			point.AddComponent<BoxCollider>();
			point.AddComponent<UIButtonEventDispatcher>();
			button.label = SceneBuilder.Child<UILabel>(point, "Label");
			button.target = SceneBuilder.Child<UISprite>(point, "Sprite");
			GameObject label = new GameObject("CharacterLabel");
			label.SetActive(false);
			MapCharacterLable character = label.AddComponent<MapCharacterLable>();
			character.characterSprite = SceneBuilder.Child<UISprite>(label, "Character");
			character.mapBoardSpriteList = new GameObject[0];
			character.mapCharacterPosList = new Vector3[3];

			GameObject go = new GameObject("MapPanel");
			go.SetActive(false);
			MapPanel map = go.AddComponent<MapPanel>();
			SceneBuilder.Wire(map, "pointPrefabs", SceneBuilder.Prefab(point, "Map/Point"));
			SceneBuilder.Wire(map, "charaLabelPrefabs", SceneBuilder.Prefab(label, "Map/CharacterLabel"));
			GameObject scroll = SceneBuilder.Child(go, "MapDraggablePanel");
			scroll.AddComponent<UIPanel>();
			SceneBuilder.Wire(map, "mapDraggablePanel", scroll.AddComponent<UIScrollView>());
			map.pointGroup = SceneBuilder.Child(scroll, "Points");
			SceneBuilder.Fill(map, "stageLabel", "rewardButton", "backBtn", "continueBtn");
			continueButton = map.transform.Find("continueBtn").gameObject;
			continueButton.AddComponent<BoxCollider>();
			go.SetActive(true);
			return map;
		}
	}
}
