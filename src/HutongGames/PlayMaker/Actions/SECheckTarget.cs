/*
 * Variant of CheckTarget that lets a boss switch to its own action. DoCheckTarget runs on every
 * fixed update. It also runs on enter, but only when no user profile manager exists. If the
 * owner's BossAction has a target, can attack and needs to be used, bossActionEvent is sent and
 * the action finishes. Otherwise the base check runs. A boss that can attack but does not need its
 * action has noTarget cleared before the base check.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class SECheckTarget : CheckTarget
    {
        [Tooltip("Event to send when boss start its action.")]
        public FsmEvent bossActionEvent;

        private BossAction bossAction;

        /// <summary>
        /// Clears only the inherited fields; bossActionEvent keeps its assigned value.
        /// </summary>
        public override void Reset()
        {
            this.gameObject = null;
            this.noTargetsEvent = null;
            this.cooldownEvent = null;
        }

        public override void Awake()
        {
            // HandleFixedUpdate() must be set true in Awake().
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.bossAction = go.GetComponent<BossAction>();
            this.idleAction = go.GetComponent<IdleAction>();

            // When Manager.UserProfileManager is not null, the first check waits for the next
            // fixed update.
            if (Manager.UserProfileManager == null)
            {
                this.DoCheckTarget();
            }

        }

        public override void OnFixedUpdate()
        {
            this.DoCheckTarget();
        }

        protected override void DoCheckTarget()
        {
            if (this.bossAction != null)
            {
                if (this.bossAction.HasTarget && this.bossAction.CanAttack)
                {
                    // boss action
                    if (this.bossAction.NeedToUse)
                    {
                        this.Fsm.Event(bossActionEvent);
                        this.Finish();
                        return;
                    }
                    else
                    {
                        this.noTarget = false;
                    }
                }
            }

            // noTarget is passed to the base overload, including the value cleared above when the
            // boss can attack.
            base.DoCheckTarget(noTarget);
        }
    }
}
