/*
 * On enter, reads the IsVisible flag of the Unit on the target and sends visibleEvent or
 * invisibleEvent to match. It checks only once and never calls Finish, so the state changes only
 * if the sent event has a transition.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CheckUnitVisibility : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when visible.")]
        public FsmEvent visibleEvent;
        [Tooltip("Event to send when invisible.")]
        public FsmEvent invisibleEvent;

        public override void Reset()
        {
            gameObject = null;
            visibleEvent = null;
            invisibleEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing object or a missing Unit sends nothing and leaves the state where it is.
            if (go != null)
            {
                Unit unit = go.GetComponent<Unit>();
                if (unit != null)
                {
                    if (unit.IsVisible)
                    {
                        // A null event for the matching case also sends nothing; the other event
                        // is not used in its place.
                        if (visibleEvent != null)
                        {
                            Fsm.Event(visibleEvent);
                        }
                    }
                    else
                    {
                        if (invisibleEvent != null)
                        {
                            Fsm.Event(invisibleEvent);
                        }
                    }
                }
            }
        }
    }
}
