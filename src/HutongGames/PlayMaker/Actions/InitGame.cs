/*
 * Sends sendEvent, when one is set, as soon as the state is entered, so the FSM moves straight on.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Control a character.")]
	[ActionCategory(ActionCategory.Enemy)]
	public class InitGame : FsmStateAction {

		public FsmEvent sendEvent;

		public override void Reset() {
			sendEvent = null;
		}

		public override void OnEnter() {
			if (sendEvent != null) { Fsm.Event(sendEvent);}
		}
	}
}
