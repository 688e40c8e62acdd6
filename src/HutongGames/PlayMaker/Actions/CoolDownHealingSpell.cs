using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Ticks the healing spell cooldown each fixed update while the state is active.
    /// </summary>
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

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            healingSpell = go.GetComponent<HealingSpell>();
        }

        /// <summary>
        /// Unlike the other cooldown actions, this one does not set HandleFixedUpdate, so it relies
        /// on another action in the FSM to enable it.
        /// </summary>
        public override void OnFixedUpdate()
        {
            if (healingSpell != null)
            {
                healingSpell.CoolDown(Time.deltaTime);
            }
            
        }
    }
}
