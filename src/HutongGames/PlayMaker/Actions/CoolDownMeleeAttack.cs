/*
 * Advances the MeleeAttack cooldown on the target by Time.deltaTime each fixed update while the
 * state is active. It sends no event and never finishes, so something else must move the FSM on.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownMeleeAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private MeleeAttack meleeAttack;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            // Without this flag the FSM would not call OnFixedUpdate, and no cooldown time would
            // pass.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            meleeAttack = go.GetComponent<MeleeAttack>();
        }

        public override void OnFixedUpdate()
        {
            // Objects without a MeleeAttack are skipped on each step.
            if (meleeAttack != null)
            {
                meleeAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
