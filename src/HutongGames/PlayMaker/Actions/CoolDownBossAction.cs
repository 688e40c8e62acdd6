/*
 * While the state is active, passes each fixed step's Time.deltaTime to CoolDown on the target's
 * BossAction. It sends no event and never finishes, so another action or transition must leave the
 * state.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownBossAction : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private BossAction bossAction;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            // Without this flag the FSM never calls OnFixedUpdate and no cooldown would pass.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            bossAction = go.GetComponent<BossAction>();
        }

        public override void OnFixedUpdate()
        {
            if (bossAction != null)
            {
                // Time.deltaTime read during a fixed update is the fixed timestep, so the cooldown
                // advances by that step on each call.
                bossAction.CoolDown(Time.deltaTime);
            }
        }
    }
}
