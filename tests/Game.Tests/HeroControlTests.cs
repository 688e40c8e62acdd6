using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The player's hold on the hero in battle: HeroControl binds the move and lane buttons to the
	/// hero (its FSM walks it and swaps its lane), and a skill slot fires the hero's skill through
	/// the slot control, which then holds the skill back for its cool-down.
	/// </summary>
	public class HeroControlTests : GameTest
	{
		[Fact]
		public void HoldingAMoveButtonWalksTheHeroThatWayUntilReleasedAndTheLaneButtonSwapsItsLane()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			Player.RunFrame(0.02f);
			Hero hero = scene.Units.SummonedHero;
			Transform root = hero.transform.parent;
			PlayMakerFSM heroFsm = GiveMoveStates(hero);

			// The in-game panel's buttons, and the control FSM that runs HeroControl on the game core.
			new GameObject("SkillControl");
			GameObject moves = new GameObject("MovementControl");
			SceneBuilder.Button(moves, "Left").AddComponent<HeroControlButton>().isLeftButton = true;
			GameObject right = SceneBuilder.Button(moves, "Right");
			right.AddComponent<HeroControlButton>().isLeftButton = false;
			HeroControl control = StartControl(scene);
			SwapLaneButton swap = control.swapLaneButton;
			GameObject lane = swap.gameObject;

			// Hero01 walks at 1.2: 2.4 a physics step, 120 a second.
			float x = root.position.x;
			UICamera.Press(right, true);
			Player.RunFrames(50, 0.02f);
			Assert.Equal(x + 120f, root.position.x, 2);
			UICamera.Press(right, false);
			Player.RunFrames(50, 0.02f);
			Assert.Equal(x + 120f, root.position.x, 2);

			// Up 400 to the upper lane at the same pace (3.33 s); the button rests for 3 s.
			float y = hero.transform.position.y;
			UICamera.Press(lane, true);
			Assert.True(hero.InAir);
			Assert.Equal("btn_fly_down", swap.transform.Find("bgSprite").GetComponent<UISprite>().spriteName);
			Assert.False(lane.collider.enabled);
			Player.RunFrames(175, 0.02f);
			Assert.Equal(y + 400f, hero.transform.position.y, 2);
			Assert.Equal("Move", heroFsm.ActiveStateName);
			Assert.True(lane.collider.enabled);
		}

		[Fact]
		public void ReleasingASkillSlotFiresTheHerosSkillAtItsLevelAndHoldsItBackForItsCoolDown()
		{
			Boot();
			BattleScene scene = BattleScene.HeroSkillAgainstAnEnemy("HEROSP03", out Character enemy);
			Hero hero = scene.Units.SummonedHero;
			PlayMakerFSM heroFsm = hero.Fsm;
			GameObject button = scene.SlotBar().transform.GetChild(0).gameObject;
			Player.RunFrames(2, 0.02f);

			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal("Special Attack", heroFsm.ActiveStateName);
			// The skill clip's hit event: HEROSP03 at level 1 does 80.
			hero.SendMessage("DoSpecialMeleeDamage", 1);
			Assert.Equal(150f - 80f, enemy.Hp);

			// Level 1's cool-down is 25 s; 5 s on the slot shows 20 left and takes no press.
			Player.RunFrames(250, 0.02f);
			Assert.Equal("Idle", heroFsm.ActiveStateName);
			Assert.Equal(0.8f, button.transform.Find("coolDownLayer").GetComponent<UISprite>().fillAmount, 3);
			Assert.Equal("20", button.transform.Find("spLabel").GetComponent<UILabel>().text);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal("Idle", heroFsm.ActiveStateName);

			// 20 s on, the slot takes the press again.
			Player.RunFrames(1001, 0.02f);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal("Special Attack", heroFsm.ActiveStateName);
		}

		[Fact]
		public void ClickingASkillBarButtonThatHasNoGlowTweenFiresTheHerosSkill()
		{
			Boot();
			BattleScene scene = BattleScene.HeroSkillAgainstAnEnemy("HEROSP01", out Character enemy);
			Hero hero = scene.Units.SummonedHero;

			// The skill bar's button as the battle holds it: icon, cool-down layer and glow, no glow
			// tween; HeroControl binds it to the hero.
			GameObject skill = SceneBuilder.Button(new GameObject("SkillControl"), "Skill0");
			SceneBuilder.Fill(skill.AddComponent<SkillButton>(), "skillIcon", "coolDownLayer", "glowBG");
			new GameObject("MovementControl");
			HeroControl control = StartControl(scene);
			Player.RunFrames(2, 0.02f);
			// The skill's cool-down has run out.
			control.SpCoolDownTimer[0] = 0f;

			UICamera.Click(skill);
			Assert.Equal("Special Attack", hero.Fsm.ActiveStateName);
		}

		/// <summary>
		/// The in-game panel's swap-lane button, and the control FSM that runs HeroControl on the game
		/// core.
		/// </summary>
		static HeroControl StartControl(BattleScene scene)
		{
			SwapLaneButton swap = SceneBuilder.Button(null, "SwapLaneButton").AddComponent<SwapLaneButton>();
			SceneBuilder.Wire(swap, "unitManager", scene.Units);
			SceneBuilder.Fill(swap, "bgSprite", "bgCover");
			HeroControl control = new HeroControl();
			control.gameObject = SceneBuilder.Target(scene.GameCore);
			control.swapLaneButton = swap;
			PlayMakerFSM controlFsm = new GameObject("HeroControl").AddComponent<PlayMakerFSM>();
			controlFsm.Fsm.AddState("Control", control);
			controlFsm.Fsm.SetState("Control");
			return control;
		}

		/// <summary>
		/// The hero's FSM as its prefab holds it: MoveCharacter walks it the way its control set, and
		/// START_SWAP_LANE swaps its lane (SwapLane), then it walks again.
		/// </summary>
		static PlayMakerFSM GiveMoveStates(Hero hero)
		{
			MoveCharacter move = new MoveCharacter();
			move.gameObject = SceneBuilder.Target(hero.transform.parent.gameObject);
			move.characterObject = SceneBuilder.Target(hero.gameObject);
			SwapLane swapLane = new SwapLane();
			swapLane.gameObject = SceneBuilder.Target(hero.gameObject);
			swapLane.unitRootObject = SceneBuilder.Target(hero.transform.parent.gameObject);
			swapLane.sendEvent = FsmEvent.GetFsmEvent("LANE_SWAPPED");
			PlayMakerFSM fsm = hero.Fsm;
			fsm.Fsm.AddState("Move", move);
			fsm.Fsm.AddState("Swap Lane", swapLane);
			fsm.Fsm.AddTransition("Move", "START_SWAP_LANE", "Swap Lane");
			fsm.Fsm.AddTransition("Swap Lane", "LANE_SWAPPED", "Move");
			fsm.Fsm.SetState("Move");
			return fsm;
		}
	}
}
