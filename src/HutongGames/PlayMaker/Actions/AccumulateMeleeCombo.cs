/*
 * On entering the state, finds the owner-default target and, if it carries a MeleeAttack
 * component, calls its AccumulateCombo once; without that component nothing happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics)]
	[Tooltip("Accumulate combo of melee attack.")]
	public class AccumulateMeleeCombo : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;	

		public override void Reset()
		{
			gameObject = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

			MeleeAttack atk = go.GetComponent<MeleeAttack>();
			
			if(atk != null){
				atk.AccumulateCombo();
			}

		}

	}
}
