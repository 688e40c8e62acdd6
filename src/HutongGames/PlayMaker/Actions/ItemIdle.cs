/*
 * When autoCollect is true, calls TriggerEffect with null on the target's Item as soon as the
 * state is entered; otherwise the item is left as it is.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Item")]
	[Tooltip("Destory Item")]
	public class ItemIdle : FsmStateAction {

		[RequiredField]
		[CheckForComponent(typeof(Item))]
		[Tooltip("Target item ")]
		public FsmOwnerDefault gameObject;

		public FsmBool autoCollect;

		public override void Reset() {
			gameObject = null;
		}

		public override void OnEnter() {
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

			Item item = go.GetComponent<Item>();

			if(autoCollect.Value)
			{
				item.TriggerEffect(null);
			}
		}


	}
}
