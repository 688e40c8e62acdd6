/*
 * Advances the RangedAttack cooldown on the target by Time.deltaTime each fixed update while the
 * state is active. It sends no event and never finishes, so another transition must leave the
 * state.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownRangedAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private RangedAttack rangedAttack;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            // Without this flag the FSM would not call OnFixedUpdate, and the cooldown would never
            // run down.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            rangedAttack = go.GetComponent<RangedAttack>();
        }

        public override void OnFixedUpdate()
        {
            // Objects without a RangedAttack are skipped on each step.
            if (rangedAttack != null)
            {
                rangedAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
