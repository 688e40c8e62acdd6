/*
 * Advances the PowerAttack cooldown on the target by Time.deltaTime each fixed update while the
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
    public class CoolDownPowerAttack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private PowerAttack powerAttack;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            // OnFixedUpdate, which does all the work, runs only with this flag set.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            powerAttack = go.GetComponent<PowerAttack>();
        }

        public override void OnFixedUpdate()
        {
            // An object without a PowerAttack is skipped on each step.
            if (powerAttack != null)
            {
                powerAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
