/*
 * Plays a named animation on a SkeletonAnimation and turns its completion into FSM events. OnEnter
 * sets the component's animation name and loop flag and calls SetAnimation on its state, finishing
 * early when the target, name or component is missing. OnUpdate, while the component still plays
 * animName, sends finishEvent when a non-looping run is complete and loopEvent when a looping one
 * is. With stopOnExit, leaving the state clears the component's animation name.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Plays an Animation on a Game Object. You can add named animation clips to the object in the Unity editor, or with the Add Animation Clip action.")]
	[ActionCategory(ActionCategory.Animation)]
	public class PlayCustomAnimation : FsmStateAction {

		[RequiredField]
		[CheckForComponent(typeof(SkeletonAnimation))]
		[Tooltip("Game Object to play the animation on.")]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Animation)]
		[Tooltip("The name of the animation to play.")]
		public FsmString animName;

		[Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
		public FsmEvent finishEvent;

		[Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
		public FsmEvent loopEvent;

		[Tooltip("Stop playing the animation when this state is exited.")]
		public bool stopOnExit;

		/// <summary>
		/// Sets both the component's loop flag and the SetAnimation call, and so decides which of
		/// the two events OnUpdate can send.
		/// </summary>
		public bool loop;
		private SkeletonAnimation animation;

		public override void Reset() {
			gameObject = null;
			animName = null;
			loop = false;
			finishEvent = null;
			loopEvent = null;
			stopOnExit = false;
		}

		public override void OnEnter() {
			DoPlayAnimation();
		}

		private void DoPlayAnimation() {
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null || string.IsNullOrEmpty(animName.Value))
			{
				Finish();
				return;
			}

			if (string.IsNullOrEmpty(animName.Value)) {
				LogWarning("Missing animName!");
				Finish();
				return;
			}
			
			animation = go.GetComponent<SkeletonAnimation>();
			if (animation == null) {
				LogWarning("Missing animation component!");
				Finish();
				return;
			}

			// An exception while starting is logged with the name of the target's parent.
			try {
				animation.animationName = animName.Value;
				animation.useAnimationName = true;
				animation.loop = loop;
				animation.state.SetAnimation(animation.animationName, loop);
			} catch (Exception ex) {
				UnityEngine.Debug.LogWarning(gameObject.GameObject.Value.transform.parent.name + ":" + ex.Message);
			}
		}

		public override void OnUpdate() {
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) return;

			if (animation == null || animName == null || animation.state == null)
				return;

			// The name match stops events once the component plays a different animation or its
			// name was cleared.
			if (animation.animationName == animName.Value &&
			    !animation.loop && animation.state.IsComplete()) {

				Fsm.Event(finishEvent);
			}

			if (animation.animationName == animName.Value && 
			    animation.loop && animation.state.IsComplete()) {
				
				Fsm.Event(loopEvent);
			}
		}
		
		public override void OnExit() {
			if (stopOnExit) StopAnimation();
		}

		void StopAnimation() {
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null && animation != null) {
				animation.animationName = null;
				animation.useAnimationName = true;
			}

		}
	}
}
