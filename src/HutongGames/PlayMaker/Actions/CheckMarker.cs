/*
 * Waits until the SummoningSpell on the target reports ReachedMarker, then sends summoningEvent
 * and finishes. The check runs once on enter and again every fixed update, so a marker that is
 * already reached fires at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckMarker : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(SummoningSpell))]
        public FsmOwnerDefault gameObject;

        public FsmEvent summoningEvent;

        private SummoningSpell summoningSpell;

        public override void Reset()
        {
            gameObject = null;
            summoningEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            summoningSpell = go.GetComponent<SummoningSpell>();

            DoCheckMarker();
        }

        public override void OnFixedUpdate()
        {
            DoCheckMarker();
        }

        private void DoCheckMarker()
        {
            // Until ReachedMarker turns true, the action keeps running and sends nothing.
            if (summoningSpell.ReachedMarker)
            {
                Fsm.Event(summoningEvent);
                Finish();
                
            }
        }
    }
}
