/*
 * Polls every frame for the key being released that frame; on release it first copies
 * nextEventName's value into fsmNextEventName when both variables are set, then sends sendEvent to
 * this FSM, so the copied name is in place before any transition.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Sends an Event when a Key is released.")]
	public class SendEventByKey : FsmStateAction
	{
		[RequiredField]
		public KeyCode key;
		
		public FsmEvent sendEvent;

        public FsmString nextEventName;
        public FsmString fsmNextEventName;
		
		public override void Reset()
		{
			sendEvent = null;
			key = KeyCode.None;
		}
		
		public override void OnUpdate()
		{
			bool success = Input.GetKeyUp(key);
			
			if (success)
			{
                if (nextEventName != null && fsmNextEventName != null)
                {
                    fsmNextEventName.Value = nextEventName.Value;
                }

				Fsm.Event(sendEvent);
			}
		}
	}
}
