/*
 * Each fixed update, walks a character's healing, mighty, power, melee and ranged components in
 * that order, plus IdleAction, and sends the first event that applies, then finishes. Components
 * are fetched on enter; any the object lacks stay null and are skipped. If no event fires along
 * the way, the noTarget flag picks between noTargetsEvent and cooldownEvent. Some components clear
 * the flag when they have a target they cannot use yet. Subclasses can override DoCheckTarget and
 * pass their own starting value for the flag.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckTarget : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when no targets.")]
        public FsmEvent noTargetsEvent;

        [Tooltip("Event to send when needs cooldown.")]
        public FsmEvent cooldownEvent;

        [Tooltip("Event to send when needs healing.")]
        public FsmEvent healingEvent;

        [Tooltip("Event to send when needs melee attack.")]
        public FsmEvent meleeAttackEvent;

        /// <summary>
        /// When a mighty target is skipped (air unit or not needed), true sets noTarget to false so
        /// the pass ends in cooldown; false sets noTarget to true, overriding an earlier false from
        /// healing.
        /// </summary>
        public bool strictMightAttack;
        [Tooltip("Event to send when needs mighty attack.")]
        public FsmEvent mightyAttackEvent;

        [Tooltip("Event to send when needs power attack.")]
        public FsmEvent powerAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

        private HealingSpell healingSpell;
        private MeleeAttack meleeAttack;
        private MightyAttack mightyAttack;
        private PowerAttack powerAttack;
        private RangedAttack rangedAttack;
        protected IdleAction idleAction;

        /// <summary>
        /// Working flag for one pass, set from the argument at the start of each check; protected
        /// so subclasses can read it.
        /// </summary>
        protected bool noTarget =true ;
        public override void Reset()
        {
            gameObject = null;
            noTargetsEvent = null;
            cooldownEvent = null;
            meleeAttackEvent = null;
            mightyAttack = null;
            powerAttackEvent = null;
            rangedAttackEvent = null;
        }

        public override void Awake()
        {
            // The FSM calls OnFixedUpdate only when this flag is set, and the per-step check
            // depends on it.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            healingSpell = go.GetComponent<HealingSpell>();
            meleeAttack = go.GetComponent<MeleeAttack>();
            mightyAttack = go.GetComponent<MightyAttack>();
            powerAttack = go.GetComponent<PowerAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();
            idleAction = go.GetComponent<IdleAction>();
            // An immediate check on enter happens only when there is no user profile manager or
            // the selected profile is in PVE mode; otherwise the first check waits for the next
            // fixed update.
            if (Manager.UserProfileManager == null || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
            {
                DoCheckTarget();
            }
        }

        public override void OnFixedUpdate()
        {
            DoCheckTarget();
        }

        protected virtual void DoCheckTarget()
        {
            // The default pass starts out assuming there is no target.
            DoCheckTarget(true);
        }

        protected virtual void DoCheckTarget(bool isNoTarget)
        {
            noTarget = isNoTarget;
            // Healing comes first: a target that needs healing and can be cast sends healingEvent.
            // A needed cast that is not ready, or a watched spell, counts as a target, so the pass
            // leans toward cooldown.
            if (healingSpell != null)
            {
                if (healingSpell.HasTarget)
                {
                    if (healingSpell.NeedToUse)
                    {
                        if (healingSpell.CanAttack)
                        {
                            Fsm.Event(healingEvent);
                            Finish();
                            return;
                        }
                        else
                        {
                            noTarget = false;
                        }
                    }
                    else if (healingSpell.IsBeingWatched)
                    {
                        noTarget = false;
                    }
                }
                else
                {
                    if (healingSpell.IsBeingWatched)
                    {
                        noTarget = false;
                    }
                }
            }

            if (mightyAttack != null)
            {
                if (mightyAttack.HasTarget)
                {
                    if (mightyAttack.CheckAirUnit || !mightyAttack.NeedToUse)
                    {
                        noTarget = !strictMightAttack;
                    }
                    else
                    {
                        Fsm.Event(mightyAttackEvent);
                        Finish();
                        return;
                    }
                }
            }

            if (powerAttack != null)
            {
                if (powerAttack.HasTarget)
                {
                    if (powerAttack.NeedToUse)
                    {
                        Fsm.Event(powerAttackEvent);
                        Finish();
                        return;
                    }
                }
            }

            // Melee and ranged exclude each other: ranged is checked only when melee has no
            // target. A missing event returns without finishing, so the check repeats next fixed
            // update.
            if (meleeAttack != null && meleeAttack.HasTarget)
            {
                if (meleeAttack.CanAttack)
                {
                    if (meleeAttackEvent != null)
                    {
                        Fsm.Event(meleeAttackEvent);
                        Finish();
                    }
                    return;
                }
                else
                {
                    noTarget = false;
                }
            }
            else if (rangedAttack != null && rangedAttack.HasTarget)
            {
                if (rangedAttack.CanAttack)
                {
                    if (rangedAttackEvent != null)
                    {
                        Fsm.Event(rangedAttackEvent);
                        Finish();
                    }
                    return;
                }
                else
                {
                    noTarget = false;
                }
            }

            // IdleAction only affects the flag; it never sends an event itself.
            if (idleAction != null)
            {
                if (idleAction.HasTarget)
                {
                    noTarget = false;
                }
            }

            // Example: healing has no target and is not watched, and melee has a target but
            // CanAttack is false, so noTarget becomes false and cooldownEvent is sent.
            if (noTarget)
            {
                if (noTargetsEvent != null)
                {
                    Fsm.Event(noTargetsEvent);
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
