/*
 * Advances the MightyAttack cooldown on the target by Time.deltaTime each fixed update while the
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
    public class CoolDownMightyAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private MightyAttack mightyAttack;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            // Required for OnFixedUpdate to be called at all, which is the only place the cooldown
            // is advanced.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            mightyAttack = go.GetComponent<MightyAttack>();
        }

        public override void OnFixedUpdate()
        {
            // Objects without a MightyAttack are skipped on each step.
            if (mightyAttack != null)
            {
                mightyAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
