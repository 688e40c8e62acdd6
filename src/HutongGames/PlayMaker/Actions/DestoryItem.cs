/*
 * On entering the state, gets the Item component of the owner target and calls its DestroyItem;
 * the target must carry an Item, since the result is used unchecked.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Item")]
	[Tooltip("Destory Item")]
	public class DestoryItem : FsmStateAction {

		[RequiredField]
		[CheckForComponent(typeof(Item))]
		[Tooltip("Item that need to destory")]
		public FsmOwnerDefault gameObject;




		public override void Reset() {
			gameObject = null;
		}

		public override void OnEnter() {

			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

			Item item = go.GetComponent<Item>();

			item.DestroyItem();
		}



	}
}
