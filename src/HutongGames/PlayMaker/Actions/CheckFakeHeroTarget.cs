/*
 * Each fixed update, picks one event from a character's vision, melee and ranged components and
 * the background's right bound, then sends it and finishes. Components are fetched on enter, and
 * the shared EnvManager is found once from GameCore. If vision sees a target to the right while
 * the root is left of the bound, the character goes backward. A melee target also means going
 * backward when left of the bound, else melee attack when ready, else cooldown. A ranged target
 * means a ranged attack or a step backward; with no target at all it goes forward.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckFakeHeroTarget : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Root.")]
        public FsmOwnerDefault root;
        
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [CheckForComponent(typeof(Vision))]
        [Tooltip("Vision.")]
        public FsmOwnerDefault visionObject;

        [Tooltip("Event to send when needs cooldown.")]
        public FsmEvent cooldownEvent;

        [Tooltip("Event to send when needs melee attack.")]
        public FsmEvent meleeAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

        [Tooltip("Event to send when needs going forward.")]
        public FsmEvent goForwardEvent;

        [Tooltip("Event to send when needs going backward.")]
        public FsmEvent goBackwardEvent;

        [Tooltip("Event to send when needs stepping backward.")]
        public FsmEvent stepBackwardEvent;

        private MeleeAttack meleeAttack;
        private RangedAttack rangedAttack;
        private Vision vision;
        /// <summary>
        /// Static, so the first OnEnter that finds it fills it for every instance of this action.
        /// </summary>
        private static EnvManager envManager;

        /// <summary>
        /// Transform of the root target; its world x, not the character's, is compared with the
        /// background bound.
        /// </summary>
        private Transform transform;

        public override void Reset()
        {
            root = null;
            gameObject = null;
            visionObject = null;
            cooldownEvent = null;
            meleeAttackEvent = null;
            rangedAttackEvent = null;
            goForwardEvent = null;
            stepBackwardEvent = null;
        }

        public override void OnEnter()
        {
            transform = Fsm.GetOwnerDefaultTarget(root).GetComponent<Transform>();
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            meleeAttack = go.GetComponent<MeleeAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();

            GameObject visionGo = Fsm.GetOwnerDefaultTarget(visionObject);
            vision = visionGo.GetComponent<Vision>();

            if (envManager == null)
            {
                // Looked up only while the static field is still null, so later entries reuse the
                // first result.
                envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();
            }
        }

        public override void OnFixedUpdate()
        {
            DoCheckTarget();
        }

        private void DoCheckTarget()
        {
            // Stays true unless the melee branch finds a target it cannot hit yet; true ends in
            // goForwardEvent and false in cooldownEvent.
            bool needCD = true;
            if (vision != null)
            {
                if (vision.HasRightTarget)
                {
                    if (envManager != null)
                    {
                        // Example: with BgBound.xMax 10 and the root at x 8, the character is left
                        // of the edge and goes backward; at x 12 the check falls through to the
                        // attack checks.
                        if (transform.position.x < envManager.BgBound.xMax)
                        {
                            if (goBackwardEvent != null)
                            {
                                Fsm.Event(goBackwardEvent);
                                Finish();
                            }
                            // Returns even when the event is null, so nothing lower is checked
                            // this step and the same test repeats next fixed update.
                            return;
                        }
                    }
                }
            }

            if (meleeAttack != null && meleeAttack.HasTarget)
            {
                // A melee target still sends the character backward rather than attacking while
                // the root is left of the background's right edge.
                if (transform.position.x < envManager.BgBound.xMax)
                {
                    if (goBackwardEvent != null)
                    {
                        Fsm.Event(goBackwardEvent);
                        Finish();
                    }
                    return;
                }
                if (meleeAttack.CanAttack)
                {
                    if (meleeAttackEvent != null)
                    {
                        Fsm.Event(meleeAttackEvent);
                        Finish();
                    }
                    return;
                }
                needCD = false;
            }
            else if (rangedAttack != null && rangedAttack.HasTarget)
            {
                // Ranged is considered only when there is no melee target; if it cannot fire yet,
                // the character steps back instead of entering cooldown.
                if (rangedAttack.CanAttack)
                {
                    if (rangedAttackEvent != null)
                    {
                        Fsm.Event(rangedAttackEvent);
                        Finish();
                    }
                    return;
                }
                if (stepBackwardEvent != null)
                {
                    Fsm.Event(stepBackwardEvent);
                    Finish();
                }
                return;
            }
            if (needCD)
            {
                if (goForwardEvent != null)
                {
                    Fsm.Event(goForwardEvent);
                    Finish();
                }
            }
            else
            {
                if (cooldownEvent != null)
                {
                    Fsm.Event(cooldownEvent);
                    Finish();
                }
            }
        }
    }
}
