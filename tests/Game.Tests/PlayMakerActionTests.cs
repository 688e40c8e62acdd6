/*
 * Runs single PlayMaker actions inside hand-built FSMs. Each test adds the action to a state, adds
 * a second state and a transition on the action's event, enters the first state, then steps frames
 * of a fixed length. Frame lengths are picked so the checks fall on exact times: 0.25 s for the
 * lifetime countdown, 0.1 s against a 10 fps clip, and the physics step for patrol.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using ex2D;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A summoned unit's lifetime: CountDownLifeTime in the unit's FSM flashes the unit red in its
	/// last seconds, then sends its event, which moves the FSM on.
	/// </summary>
	public class PlayMakerActionTests : GameTest
	{
		[Fact]
		public void CountDownLifeTimeFlashesTheUnitInItsLastFiveSecondsThenSendsItsEvent()
		{
			GameObject unit = SceneBuilder.UnitObject<Character>("Summon_00_G01");
			unit.SetActive(true);
			Character body = unit.GetComponentInChildren<Character>();
			PlayMakerFSM fsm = unit.transform.Find("FSM").GetComponent<PlayMakerFSM>();
			CountDownLifeTime countDown = new CountDownLifeTime();
			countDown.gameObject = SceneBuilder.Target(body.gameObject);
			countDown.time = 6f;
			// Binding currentTime to the FSM's lifeTime float lets the test read the remaining
			// time back from the FSM at the end.
			countDown.currentTime = fsm.Fsm.GetFsmFloat("lifeTime");
			countDown.finishEvent = FsmEvent.GetFsmEvent("LIFE_TIME_UP");
			fsm.Fsm.AddState("Alive", countDown);
			fsm.Fsm.AddState("Disappear");
			fsm.Fsm.AddTransition("Alive", "LIFE_TIME_UP", "Disappear");
			fsm.Fsm.SetState("Alive");

			// After 0.75 s, 5.25 s remain, still outside the last five seconds, so green is
			// untouched.
			Player.RunFrames(3, 0.25f);
			Assert.Equal(1f, body.CharAnimation.skeleton.G);

			// 1.25 s: a quarter into the flash's one-second cycle, halfway to red.
			Player.RunFrames(2, 0.25f);
			Assert.Equal(1f, body.CharAnimation.skeleton.R);
			Assert.Equal(0.5f, body.CharAnimation.skeleton.G, 3);
			Assert.Equal(0.5f, body.CharAnimation.skeleton.B, 3);

			// 23 frames in all make 5.75 s, short of the 6 s lifetime, so no event has been sent
			// yet.
			Player.RunFrames(18, 0.25f);
			Assert.Equal("Alive", fsm.ActiveStateName);
			Assert.Empty(fsm.Fsm.EventLog);

			// The 24th frame reaches 6 s: the event fires, the transition moves the FSM to
			// Disappear and lifeTime reads 0.
			Player.RunFrame(0.25f);
			Assert.Equal("Disappear", fsm.ActiveStateName);
			Assert.Equal("LIFE_TIME_UP", fsm.Fsm.LastEvent.Name);
			Assert.Equal(0f, fsm.Fsm.GetFsmFloat("lifeTime").Value);
		}

		[Fact]
		public void PlaySpriteAnimationSendsItsFinishEventOnceAPlayOnceClipHasShownItsLastFrame()
		{
			GameObject effect = new GameObject("Effect");
			exSpriteAnimClip clip = new exSpriteAnimClip();
			clip.name = "Explode";
			clip.fps = 10f;
			clip.frameCount = 5;
			effect.AddComponent<exSpriteAnimation>().animations.Add(clip);
			PlayMakerFSM fsm = effect.AddComponent<PlayMakerFSM>();
			PlaySpriteAnimation play = new PlaySpriteAnimation();
			play.gameObject = SceneBuilder.Target(effect);
			play.animName = new FsmString { Value = "Explode" };
			play.finishEvent = FsmEvent.GetFsmEvent("FINISHED");
			fsm.Fsm.AddState("Explode", play);
			fsm.Fsm.AddState("Despawn");
			fsm.Fsm.AddTransition("Explode", "FINISHED", "Despawn");
			fsm.Fsm.SetState("Explode");

			// At 10 fps the five frames of the clip take 0.5 s, so after 0.4 s the FSM is still in
			// Explode.
			Player.RunFrames(4, 0.1f);
			Assert.Equal("Explode", fsm.ActiveStateName);
			// By 0.6 s the last frame has been shown, and the finish event moves the FSM to
			// Despawn.
			Player.RunFrames(2, 0.1f);
			Assert.Equal("Despawn", fsm.ActiveStateName);
		}

		[Fact]
		public void APatrollingUnitMovingRightStepsRightAtItsSpeed()
		{
			GameObject unit = SceneBuilder.UnitObject<Character>("E01");
			// The dispatcher is added before SetActive so it is there when the unit's components
			// wake.
			GameObject body = unit.transform.Find("Body/Colliders/Body").gameObject;
			body.AddComponent<PhysicsEventDispatcher>();
			unit.SetActive(true);
			Character character = unit.GetComponentInChildren<Character>();
			character.MoveSpeed = 2f;
			character.MoveDirection = Character.Direction.Right;
			PlayMakerFSM fsm = unit.transform.Find("FSM").GetComponent<PlayMakerFSM>();
			Patrol patrol = new Patrol();
			patrol.gameObject = SceneBuilder.Target(character.gameObject);
			patrol.movingTheta = fsm.Fsm.GetFsmFloat("movingTheta");
			// The unit's other moving actions have the FSM run fixed steps.
			fsm.Fsm.HandleFixedUpdate = true;
			fsm.Fsm.AddState("Patrol", patrol);
			fsm.Fsm.SetState("Patrol");

			// The expected 6 is three steps times speed 2, two units for each fixed step.
			Player.RunFrames(3, Time.fixedDeltaTime);

			Assert.Equal(6f, unit.transform.localPosition.x, 3);
		}
	}
}
