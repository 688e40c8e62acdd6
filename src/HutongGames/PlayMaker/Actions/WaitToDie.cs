/*
 * PlayMaker action that caches the owner's Unit on enter. On each fixed update it asks the unit's
 * CharAnimation state whether it is complete and sends dieEvent when it is. The action never
 * finishes itself, so dieEvent is sent again on each fixed update while completion holds and the
 * state stays active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    /// <summary>
    /// Wait for animation end.
    /// </summary>
    public class WaitToDie : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Unit.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when die.")]
        public FsmEvent dieEvent;

        // Cache
        private Unit unit;

        public override void Reset()
        {
            this.gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.unit = go.GetComponent<Unit>();
        }

        public override void OnFixedUpdate()
        {
            if (unit.CharAnimation.state.IsComplete())
            {
                this.Fsm.Event(dieEvent);
            }
        }
    }
}
