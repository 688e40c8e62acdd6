/*
 * When the state is entered, fires the event whose name is held in targetEventName, but only if
 * this FSM defines an event of that name; otherwise it does nothing.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
    [ActionCategory("UIControl")]
    [Tooltip("Transfer Events")]
    public class TransferButtonEvent : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the state name in a string variable.")]
        [RequiredField]
        public FsmString targetEventName;

        public override void OnEnter()
        {
            if (Fsm.HasEvent(targetEventName.Value))
            {
                Fsm.Event(targetEventName.Value);
            }
        }
    }
}
