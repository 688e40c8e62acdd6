using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle stage as the level's settings make it: EnvManager stacks the level's floors,
	/// the game core FSM's LoadStage starts the battle once the stage and hero are there, and the
	/// in-game panel names the stage, counts its time limit down and warns of its critical wave.
	/// </summary>
	public class StageTests : GameTest
	{
		[Fact]
		public void StageTwoStandsOnItsTwoFloorsAndItsClockRunsDownFromFourMinutesOnceTheStageHasLoaded()
		{
			Boot();
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage = 2;
			BattleScene scene = BattleScene.Build();
			// The game core FSM: "Load Stage" waits for the stage and the hero, then "Start Game" runs.
			LoadStage load = new LoadStage();
			load.gameCoreObject = SceneBuilder.Target(scene.GameCore);
			load.sendEvent = FsmEvent.GetFsmEvent("STAGE_LOADED");
			Fsm fsm = scene.GameCore.GetComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Load Stage", load);
			fsm.AddState("Start Game", scene.StartAction());
			fsm.AddTransition("Load Stage", "STAGE_LOADED", "Start Game");
			fsm.SetState("Load Stage");
			UILabel time = HudLabel("timeLeftLabel");

			Player.RunFrame(0.25f);
			Assert.Equal("Stage 1-2", HudLabel("stageLabel").text);
			Assert.Equal("4:00", time.text);
			TowerFloor[] floors = GameObject.Find("StageBG").GetComponentsInChildren<TowerFloor>().OrderBy(f => f.floorNumber).ToArray();
			Assert.Equal(new[] { "floor_plain01(Clone)", "floor_plain02(Clone)" }, floors.Select(f => f.name).ToArray());
			Assert.Equal(260f, floors[1].transform.localPosition.y);
			Assert.Same(floors[0].leftStaircase, floors[1].RightStaircase.exitStaircase);
			Assert.Same(floors[1].RightStaircase, floors[0].leftStaircase.exitStaircase);

			Player.RunFrames(42, 0.25f);
			// 10.5 s of level 2's 240 s time limit gone.
			Assert.Equal("3:49", time.text);
		}

		[Fact]
		public void AStageWhoseSecondFloorKeySkipsANumberStillLoadsOnItsFirstFloor()
		{
			Boot();
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage = 2;
			Dictionary<string, string> floors = ConfigGroup.LevelConfig.GetLevel(2).StageBackgrounds;
			floors["stageFloor02"] = floors["stageFloor01"];
			floors.Remove("stageFloor01");
			BattleScene scene = BattleScene.Build();

			Player.RunFrame(0.25f);

			Assert.True(scene.GameCore.GetComponent<EnvManager>().IsFinishLoad);
			Assert.Equal(new[] { "floor_plain01(Clone)" }, GameObject.Find("StageBG").GetComponentsInChildren<TowerFloor>().Select(f => f.name).ToArray());
		}

		[Fact]
		public void BeatingStageTwosFirstWaveDownToItsLastEnemyWarnsOfTheCriticalWaveThatFollows()
		{
			Boot();
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage = 2;
			BattleScene scene = BattleScene.Build();
			SceneBuilder.Fill(GameObject.Find("InGamePanel").GetComponent<InGamePanel>(), "messageLabel", "startGameImage");
			UILabel message = HudLabel("messageLabel");
			// The scene's message label already holds its slide and fade tweens.
			message.gameObject.AddComponent<TweenPosition>().enabled = false;
			message.gameObject.AddComponent<TweenColor>().enabled = false;
			scene.StartGame();
			// Wave 1's five enemies are out after 5 s.
			Player.RunFrames(40, 0.25f);
			Assert.Equal("", message.text);

			foreach (string name in new[] { "Wave01_01_E01", "Wave01_02_E01", "Wave01_03_E01", "Wave01_04_E08" })
			{
				Character enemy = scene.Units.UnitCounter.EnemySpawnList[name];
				BattleScene.GiveDeathState(enemy);
				enemy.DealDamage(100000f);
			}
			// They fall in a second; the warning slides in from the left and stops mid-screen.
			Player.RunFrames(10, 0.25f);

			Assert.Equal(Localization.instance.Get("txt_WaveWarning"), message.text);
			Assert.Equal(new Vector3(0f, -360f, 0f), message.transform.localPosition);
			Assert.Equal(1f, message.color.a);
			Player.RunFrames(4, 0.25f);
			Assert.Equal(0f, message.color.a);
		}

		static UILabel HudLabel(string name)
		{
			return GameObject.Find("InGamePanel").transform.Find(name).GetComponent<UILabel>();
		}
	}
}
