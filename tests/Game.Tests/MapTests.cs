/*
 * Tests the map screen by building its objects by hand after loading the "Map" level, then
 * checking sprite names, collider states and the selected profile's current dungeon and stage.
 * Each test first moves the profile forward with Advance calls, and the map reads that progress
 * when it is set up. Two tests wire PlayMaker actions (CatchLevelButtonEvent, SetupMapUI) into a
 * bare FSM and enter their state directly. The other two build a MapUIController from prefabs with
 * MapScreen.
 */
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map: MapUIController lays out every dungeon's stages and marks the reached one; the map
	/// FSM's SetupMapUI marks the dungeons, and its CatchLevelButtonEvent turns a tap on a stage
	/// button into the profile's current dungeon and stage, and the next state loads the selection menu.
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

			// The buttons' ButtonIndex is zero-based, so buttons[1] stands for stage 2 and
			// buttons[2] for stage 3.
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
			// Index 2 is stage 3, the progress left by the two Advance calls, which is why
			// buttons[2] is expected to keep the current-stage background after the tap.
			catchTap.progressStage.Value = 2;
			catchTap.storeStage.Value = 2;
			// The action raises this event when a stage is picked, and the transition below
			// follows it to the loading state.
			catchTap.finishEvent = FsmEvent.GetFsmEvent("STAGE_PICKED");
			LoadLevelWithLoadingScene next = new LoadLevelWithLoadingScene();
			// Reset runs before targetScene is set, so the action's other fields hold their
			// defaults.
			next.Reset();
			next.targetScene = Scene.SelectionMenu;
			fsm.Fsm.AddState("SelectStage", catchTap);
			fsm.Fsm.AddState("LoadSelection", next);
			fsm.Fsm.AddTransition("SelectStage", "STAGE_PICKED", "LoadSelection");
			// The SelectStage state has to be active before the click, because the tap is only
			// caught while catchTap runs.
			fsm.Fsm.SetState("SelectStage");

			UICamera.Click(buttons[1].gameObject);

			// The tapped button has index 1, but the stored stage is 2: the profile counts stages
			// from one while button indices start at zero.
			Assert.Equal(1, profile.CurrentDungeon);
			Assert.Equal(2, profile.CurrentStage);
			Assert.Equal(LevelButton.SELECTED_BUTTON_BG, buttons[1].Background.spriteName);
			Assert.Equal(LevelButton.CURRENT_BUTTON_BG, buttons[2].Background.spriteName);
			// Scene.SelectionMenu is expected to arrive as the "SelectMenu" level after the
			// loading screen.
			SceneBuilder.FollowLoadingScreen("SelectMenu");
			Assert.Equal("SelectMenu", Application.loadedLevelName);
		}

		[Fact]
		public void AfterClearingStagesOneAndTwoTheMapShowsThemOpenAndStageThreeCurrent()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Advance();
			profile.Advance();
			// Past the UI tutorial, which leaves only the current stage tappable.
			profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
			SceneBuilder.SignUp("Ann", 0);
			Player.LoadLevel("Map");

			MapUIController map = MapScreen();
			// Frames are run before the buttons are read so the controller has laid out the stage
			// strip.
			Player.RunFrames(2);

			LevelButton[] stages = map.lvBtnGroup.GetComponentsInChildren<LevelButton>();
			// With two stages cleared, indices 0 and 1 are green, index 2 (stage 3) is red as the
			// current stage, and index 3 is gray and locked.
			Assert.Equal(new[] { "btn_map_green", "btn_map_green", "btn_map_red", "btn_map_gray" },
				stages.Take(4).Select(b => b.Background.spriteName).ToArray());
			// Only the locked fourth stage loses its collider, so it cannot be tapped.
			Assert.Equal(new[] { true, true, true, false }, stages.Take(4).Select(b => b.collider.enabled).ToArray());
			// The labels show one-based stage numbers, so the second button reads "2".
			Assert.Equal("2", stages[1].Label.text);
			Assert.True(stages[1].Label.enabled);
		}

		[Fact]
		public void AFriendsMarkerSitsOnTheStageTheFriendIsOn()
		{
			Boot();
			Parse.ParseObject second = SceneBuilder.ServerProfile("Bo", "BOB234", 2);
			Parse.ParseObject last = SceneBuilder.ServerProfile("Cy", "CYC345", 12);
			SceneBuilder.SignUp("Ann", 2);
			ParseFriendController friends = Manager.Parse.ParseFriend;
			friends.AddFriend("BOB234", false);
			// Each friend is awaited before the next is added, so the list grows to 1 and then to
			// 2.
			SceneBuilder.RunUntil(() => friends.FriendObjectList.Count == 1);
			friends.AddFriend("CYC345", false);
			SceneBuilder.RunUntil(() => friends.FriendObjectList.Count == 2);
			Player.LoadLevel("Map");

			MapUIController map = MapScreen();

			LevelButton[] stages = map.lvBtnGroup.GetComponentsInChildren<LevelButton>();
			// Markers are found by the button name "LvButton n". stages[1] is stage 2 and
			// stages[11] is stage 12, which match the numbers given to ServerProfile.
			Assert.Equal(new[] { "LvButton 2", "LvButton 12" },
				stages.Where(b => b.GetComponentInChildren<FriendListItem>() != null).Select(b => b.name));
			Assert.Equal(second.ObjectId, stages[1].GetComponentInChildren<FriendListItem>().FriendObj.ObjectId);
			Assert.Equal(last.ObjectId, stages[11].GetComponentInChildren<FriendListItem>().FriendObj.ObjectId);
		}

		[Fact]
		public void ClearingTheFirstDungeonsLastStageMakesTheSecondDungeonCurrentOnTheMap()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// After six Advance calls the profile's current dungeon is expected to move on to 2.
			for (int i = 0; i < 6; i++)
				profile.Advance();
			Player.LoadLevel("Map");

			// The map UI's collecter: its first click collection is the dungeon list, an icon per dungeon.
			GameObject ui = new GameObject("MapUI");
			// The object stays inactive while its components are wired, so their Awake sees the
			// wired fields only when it is activated below.
			ui.SetActive(false);
			DungeonIcon[] icons = new DungeonIcon[2];
			for (int i = 0; i < icons.Length; i++)
			{
				icons[i] = SceneBuilder.Child<DungeonIcon>(ui, "Dungeon" + (i + 1));
				SceneBuilder.Fill(icons[i], "iconImage", "bossImage", "dungeonName");
			}
			ClickEventCollection dungeons = new ClickEventCollection();
			dungeons.ClickEventObject = icons.Select(icon => icon.gameObject).ToArray();
			SceneBuilder.Wire(ui.AddComponent<UIEventCollecter>(), "clickEventCollection", new[] { dungeons });
			ui.SetActive(true);
			SetupMapUI setup = new SetupMapUI();
			setup.eventCollecterObject = SceneBuilder.Target(ui);
			PlayMakerFSM fsm = ui.AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Setup Map", setup);
			// The assertions follow without running frames, so the setup is expected to finish
			// when its state is entered.
			fsm.Fsm.SetState("Setup Map");

			Assert.Equal(2, profile.CurrentDungeon);
			Assert.Equal(new[] { "map_icon_past", "map_icon_current" }, icons.Select(icon => icon.IconImage.spriteName).ToArray());
			Assert.True(icons[1].gameObject.activeSelf);
		}

		/// <summary>
		/// The map screen: the stage strip's button and line groups and prefabs (a stage button is a
		/// numbered, clickable background with a lock icon), the draggable panel, the map's icon and
		/// name, the player's own row and the friend marker prefab.
		/// </summary>
		static MapUIController MapScreen()
		{
			// A null parent makes the button a root object, which is then registered as a prefab.
			GameObject button = SceneBuilder.Button(null, "LvButton");
			button.AddComponent<UIButtonEventDispatcher>();
			SceneBuilder.Fill(button.AddComponent<LevelButton>(), "icon", "background", "label");
			GameObject line = new GameObject("MapLine");
			line.AddComponent<UISprite>();

			GameObject go = new GameObject("MapUI");
			// The controller is kept inactive until every field is filled and wired, for the same
			// reason as the map UI above.
			go.SetActive(false);
			MapUIController map = go.AddComponent<MapUIController>();
			SceneBuilder.Fill(map, "lineGroup", "lvBtnGroup", "mapIcon", "mapLabel", "dragCollider", "mapDraggablePanel", "playerInfo");
			map.transform.Find("mapDraggablePanel").gameObject.AddComponent<UIPanel>();
			SceneBuilder.Fill(map.transform.Find("playerInfo").GetComponent<FriendListItem>(), "lblFrdName", "frdIcon");
			SceneBuilder.Wire(map, "lvBtnPrefabs", SceneBuilder.Prefab(button, "Prefabs/UI/LvButton"));
			SceneBuilder.Wire(map, "linePrefabs", SceneBuilder.Prefab(line, "Prefabs/UI/MapLine"));
			SceneBuilder.Wire(map, "hasLine", true);
			// The friend marker prefab gets its name label and icon in the build callback, like
			// the player's own row.
			SceneBuilder.Wire(map, "rawFriendItem", SceneBuilder.Prefab<FriendListItem>("Prefabs/UI/FriendItem", friend => SceneBuilder.Fill(friend, "lblFrdName", "frdIcon")));
			map.canSelectLevel = true;
			go.SetActive(true);
			return map;
		}
	}
}
