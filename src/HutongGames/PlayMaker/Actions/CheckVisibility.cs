/*
 * On enter, treats the target as visible when its renderer is enabled and sends visibleEvent,
 * otherwise invisibleEvent. It checks once and never calls Finish.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class CheckVisibility : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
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
            if (go != null)
            {
                // An object with no renderer sends neither event, so it counts as neither visible
                // nor invisible.
                if (go.renderer != null)
                {
                    // Only the enabled flag is read; whether the renderer is in any camera's view
                    // plays no part.
                    if (go.renderer.enabled)
                    {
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
