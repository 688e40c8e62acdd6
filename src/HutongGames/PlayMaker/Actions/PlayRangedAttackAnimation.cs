/*
 * PlayMaker action that plays a ranged-attack sprite clip. The clip name is animName with the
 * RangedAttack component's current combo appended as two digits, so "Attack" with combo 3 plays
 * "Attack03". OnEnter resolves and plays the clip. OnUpdate then polls the cached clip state every
 * frame: for clips that do not loop it raises finishEvent or ends the action, and for looping
 * clips it sends loopEvent each time another full length passes. OnExit can stop the clip if it is
 * still playing. A missing object, name, component or clip finishes the action at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;



namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Animation)]
    [Tooltip("Plays an Sprite Animation on a Game Object.")]
    public class PlayRangedAttackAnimation : FsmStateAction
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
        /// Clip state assigned on enter and polled in OnUpdate and StopAnimation.
        /// </summary>
        private exSpriteAnimState anim;
        /// <summary>
        /// Clip time from the previous frame, used to count loop boundaries.
        /// </summary>
        private float prevAnimTime;
        private int combo;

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
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null || string.IsNullOrEmpty(animName.Value))
            {
                Finish();
                return;
            }

            if (string.IsNullOrEmpty(animName.Value))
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

            var rangedAttack = go.GetComponent<RangedAttack>();
            if (rangedAttack == null)
            {
                LogWarning("Missing ranged attack component!");
                Finish();
                return;
            }

            // The combo is formatted with "00", so 3 becomes "03" and 12 stays "12".
            anim = animCom.GetAnimation(animName.Value + rangedAttack.currentCombo.ToString("00"));

            if (anim == null)
            {
                LogWarning("Missing animation: " + animName.Value);
                Finish();
                return;
            }

            animCom.Play(anim.name);
            // Set on enter and updated every frame so loopEvent fires once per loop.
            prevAnimTime = anim.time;
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null || anim == null)
            {
                return;
            }

            // Clips that neither loop nor ping-pong count as finished once their last frame is
            // reached; with no finishEvent the action just ends.
            if (anim.wrapMode != WrapMode.Loop && anim.wrapMode != WrapMode.PingPong && anim.time >= anim.length)
            {
                // This check runs every frame, so once the clip is at its end, finishEvent is sent
                // again each frame while the state stays active.
                if (finishEvent == null)
                {
                    Finish();
                }
                else
                {
                    Fsm.Event(finishEvent);
                }
            }

            // Loop and PingPong clips never finish. A loop is only counted after the first full
            // length has passed.
            if ((anim.wrapMode == WrapMode.Loop || anim.wrapMode == WrapMode.PingPong) && anim.time > anim.length)
            {
                // Compares whole-loop counts with the previous frame. With length 1 and time going
                // from 2.9 to 3.1, the floor rises from 2 to 3 and loopEvent is sent once.
                if (Mathf.Floor(anim.time / anim.length) > Mathf.Floor(prevAnimTime / anim.length))
                {
                    Fsm.Event(loopEvent);
                }
            }

            prevAnimTime = anim.time;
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
                    // Checks the combo-suffixed clip actually played.
                    if (anim != null && animCom.IsPlaying(anim.name))
                    {
                        // Stops only when the combo clip is still the one playing, so a clip
                        // started elsewhere is left alone.
                        animCom.Stop();
                    }
                }
            }
        }
    }
}
