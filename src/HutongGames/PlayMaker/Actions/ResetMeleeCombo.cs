/*
 * PlayMaker action that, on entering, resets the combo of the owner's MeleeAttack and then
 * finishes at once. An object without a MeleeAttack is left unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Reset combo of melee attack.")]
    public class ResetMeleeCombo : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            this.gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            MeleeAttack meleeAttack = go.GetComponent<MeleeAttack>();

            if (meleeAttack != null)
            {
                meleeAttack.ResetCombo();
            }

            // Finish is called whether or not a MeleeAttack was found, so the state never waits
            // here.
            Finish();
        }
    }
}
