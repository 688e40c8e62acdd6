/*
 * Counts up from zero toward time, and in the last five seconds pulses the character's skeleton
 * colour between white and red. When time is reached, it sends finishEvent and finishes. The count
 * adds Time.deltaTime per frame or, with realTime set, measures real time since enter. A time of
 * zero or less sends finishEvent at once on enter.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    public class CountDownLifeTime: FsmStateAction
    {
        [RequiredField]
        public FsmFloat time;

        public FsmFloat currentTime;

        public FsmEvent finishEvent;

        public bool realTime = false;

        [Tooltip("Character to check.")]
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        public FsmOwnerDefault gameObject;

        float startTime;
        float timer;

        Character character;
        /// <summary>
        /// Length, in seconds, of the flashing window before time runs out.
        /// </summary>
        float waringRemainTime = 5f;
        public override void Reset()
        {
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            character = go.GetComponent<Character>();
            if (time.Value <= 0)
            {
                Fsm.Event(finishEvent);
                Finish();
                return;
            }
            // Real time is measured from this moment, so realTime mode also counts from enter.
            startTime = FsmTime.RealtimeSinceStartup;
            currentTime.Value = 0;
        }

        public override void OnUpdate()
        {
            if (realTime)
            {
                currentTime.Value = FsmTime.RealtimeSinceStartup - startTime;
            }
            else
            {
                currentTime.Value += Time.deltaTime;
            }
            // Example: with time 30, flashing starts once currentTime reaches 25.
            if (currentTime.Value >= time.Value - waringRemainTime)
            {
                if (currentTime.Value >= time.Value && finishEvent != null)
                {
                    // Resetting to 0 before the colour step below gives a percentage of 0, so the
                    // skeleton ends white as the state finishes.
                    currentTime.Value = 0;
                    Fsm.Event(finishEvent);
                    Finish();
                }
                // Example: currentTime 25.3 gives 2530 % 100 = 30, under 50, so 0.6; at 25.8 it
                // gives 80, so (100 - 80) * 2 / 100 = 0.4. The value rises from 0 to 1 and back
                // every second.
                float percentage = currentTime.Value * 100.0f % 100.0f;
                percentage = percentage < 50.0f ? percentage * 2.0f / 100.0f : (100.0f - percentage) * 2.0f / 100.0f;
                // Color.red has r 1 and g and b 0, so these lines blend from white at 0 to pure
                // red at 1.
                character.CharAnimation.skeleton.R = 1.0f - percentage + Color.red.r * percentage;
                character.CharAnimation.skeleton.G = 1.0f - percentage + Color.red.g * percentage;
                character.CharAnimation.skeleton.B = 1.0f - percentage + Color.red.b * percentage;
            }
        }

        public override void OnExit()
        {
        }
    }
}
