/*
 * Ticks the target's HealingSpell cooldown by Time.deltaTime on every fixed update while the state
 * is active, and does nothing else; the action never finishes on its own.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownHealingSpell : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private HealingSpell healingSpell;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            // The component is fetched again on every enter, so a changed target object is picked
            // up the next time the state runs.
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            healingSpell = go.GetComponent<HealingSpell>();
        }

        /// <summary>
        /// Like the other cooldown actions, this one sets HandleFixedUpdate in Awake.
        /// </summary>
        public override void OnFixedUpdate()
        {
            // An object without a HealingSpell is skipped each step rather than raising an error.
            if (healingSpell != null)
            {
                healingSpell.CoolDown(Time.deltaTime);
            }
            
        }
    }
}
