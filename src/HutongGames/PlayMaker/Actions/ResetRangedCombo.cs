/*
 * PlayMaker action that, on entering, resets the combo of the owner's RangedAttack and then
 * finishes at once. An object without a RangedAttack is left unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Reset combo of ranged attack.")]
    public class ResetRangedCombo : FsmStateAction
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
            RangedAttack rangedAttack = go.GetComponent<RangedAttack>();

            if (rangedAttack != null)
            {
                rangedAttack.ResetCombo();
            }

            // Finish is called whether or not a RangedAttack was found, so the state never waits
            // here.
            Finish();
        }
    }
}
