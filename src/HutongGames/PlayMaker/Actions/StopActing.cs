/*
 * Ends a scripted performance on entry. It first has the owner's FSMEnentTransporter trigger its
 * bool event with the inverse of waitForNext. Unless waitForNext is set, it then disables the
 * owner's PlayMakerFSM and hands the character back to its own FSM by clearing its move direction,
 * sending START_IDLE and activating its children.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUIControl)]
	[Tooltip("Check Actor Behavior in Story Telling Mode.")]
	public class StopActing : FsmStateAction
	{
		public FsmOwnerDefault ownerObject; //event receiver
		public FsmGameObject scriptObject; //character
		
		public FsmBool waitForNext=false;

		public FsmInt actionID;

		public StopActing()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			EndPerformance();
			
			if(!waitForNext.Value)
			{
				PlayMakerFSM fsm=Fsm.GetOwnerDefaultTarget(ownerObject).GetComponent<PlayMakerFSM>();
				fsm.enabled = false;

				Character c=scriptObject.Value.GetComponent<Character>();
				c.MoveDirection=Character.Direction.None;

				c.Fsm.enabled=true;
				c.Fsm.SendEvent("START_IDLE");

				Radical.ActivateChildren(c.transform);
			}
		}

		private void EndPerformance()
		{
			FSMEnentTransporter transporter=(FSMEnentTransporter)Fsm.GetOwnerDefaultTarget(ownerObject).GetComponent<FSMEnentTransporter>();
			transporter.trggerBoolEvent(!waitForNext.Value);
		}
	}
}
