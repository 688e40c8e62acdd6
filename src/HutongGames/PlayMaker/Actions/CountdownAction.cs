/*
 * Waits a random time between minTime and maxTime, then sends sendEvent on every frame once the
 * time has run out. After starting, it never calls Finish.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Just go to hell.")]
    public class CountdownAction : FsmStateAction
    {
        [HasFloatSlider(0f, 10f)]
        public FsmFloat minTime;

        [HasFloatSlider(0f, 10f)]
        public FsmFloat maxTime;

        [RequiredField]
        public FsmEvent sendEvent;

        private float remainingTime;

        public override void Reset()
        {
            minTime = 0f;
            maxTime = 0f;
            sendEvent = null;
            remainingTime = 0f;
        }

        public override void OnEnter()
        {
            // With minTime above maxTime, the action finishes at once and sends nothing.
            if(minTime.Value > maxTime.Value)
            {
                Finish();
                return;
            }
            // Example: min 1 and max 3 may pick 2.4, and the event goes out on the first frame
            // where 2.4 seconds of deltaTime have added up.
            remainingTime = UnityEngine.Random.Range(minTime.Value, maxTime.Value);
        }

        public override void OnUpdate()
        {
            remainingTime -= Time.deltaTime;
            // Once the time is used up, this fires again every frame until a transition leaves the
            // state.
            if(remainingTime <= 0f && sendEvent != null)
            {
                Fsm.Event(sendEvent);
            }
        }

    }
}
