/*
 * PlayMaker action that plays the sprite clip named by animName on the owner's exSpriteAnimation.
 * OnEnter looks up the clip, plays it and caches its state. OnUpdate then polls that state every
 * frame. For clips that do not loop, it sends finishEvent once the clip reaches its length, or
 * ends the action when no finishEvent is set. For Loop and PingPong clips, it sends loopEvent each
 * time the time crosses another multiple of the length. With stopOnExit, leaving the state stops
 * the component if this clip is still playing. A missing object, name, component or clip ends the
 * action at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;



namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Animation)]
    [Tooltip("Plays an Sprite Animation on a Game Object.")]
    public class PlaySpriteAnimation : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(exSpriteAnimation))]
        [Tooltip("Game Object to play the animation on.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The name of the animation to play.")]
        public FsmString animName;

        [Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
        public FsmEvent finishEvent;

        [Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
        public FsmEvent loopEvent;

        [Tooltip("Stop playing the animation when this state is exited.")]
        public bool stopOnExit;

        /// <summary>
        /// Cached clip state; its time and length drive the finish and loop checks.
        /// </summary>
        private exSpriteAnimState anim;
        private float prevAnimTime;

        public override void Reset()
        {
            gameObject = null;
            animName = null;
            finishEvent = null;
            loopEvent = null;
            stopOnExit = false;
        }

        public override void OnEnter()
        {
			
            DoPlayAnimation();
        }

        private void DoPlayAnimation()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null || string.IsNullOrEmpty(this.animName.Value))
            {
                Finish();
                return;
            }

            if (string.IsNullOrEmpty(this.animName.Value))
            {
                LogWarning("Missing animName!");
                Finish();
                return;
            }

            var animCom = go.GetComponent<exSpriteAnimation>();
            if (animCom == null)
            {
                LogWarning("Missing animation component!");
                Finish();
                return;
            }

			

			anim = animCom.GetAnimation(this.animName.Value);

            if(this.anim==null)
            {
                LogWarning("Missing animation: "+this.animName.Value);
                Finish();
                return;
            }

            // Play is given the name; the state looked up above only confirms the clip exists and
            // supplies time for the checks.
            animCom.Play(this.animName.Value);
            // Set on enter and updated every frame so loopEvent fires once per loop.
            this.prevAnimTime = anim.time;
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null || this.anim==null)
            {
                return;
            }

			// Finish and loop events are checked every frame; Loop and PingPong count as a loop,
			// every other wrap mode counts as finished once its last frame is reached.
			if (this.anim.wrapMode != WrapMode.Loop && this.anim.wrapMode != WrapMode.PingPong && this.anim.time >= this.anim.length)
            {
				// Sent every frame while the clip stays at its end and the state remains active.
				if (finishEvent == null)
				{
					Finish();
				}
				else
				{
					Fsm.Event(finishEvent);
				}
            }

			if ((this.anim.wrapMode == WrapMode.Loop || this.anim.wrapMode == WrapMode.PingPong) && this.anim.time > this.anim.length)
            {
                // With length 0.5 and time moving from 1.45 to 1.55, the floor rises from 2 to 3
                // and loopEvent is sent once. A frame long enough to skip a whole loop still sends
                // it only once.
                if(Mathf.Floor(this.anim.time / this.anim.length) > Mathf.Floor(prevAnimTime / this.anim.length))
                {
                    Fsm.Event(loopEvent);
                }
            }

            this.prevAnimTime = this.anim.time;
        }

        public override void OnExit()
        {
            if (stopOnExit)
            {
                StopAnimation();
            }
        }

        private void StopAnimation()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null)
            {
                var animCom = go.GetComponent<exSpriteAnimation>();
                if (animCom != null)
                {
					// Compares by name, so a different clip playing on the same component keeps
					// running.
					if(animCom.IsPlaying(this.animName.Value))
					{
						animCom.Stop();
					}
                }
            }
        }
    }
}
