/*
 * Sends sendEvent and finishes once the character's movement state differs from the wanted one.
 * With yesOrNo true it waits for any move direction; with false it waits for Direction.None. It
 * checks on enter and every frame after.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Check if a character need move and send an event.")]
    public class CheckNeedMove : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Character to check.")]
        [CheckForComponent(typeof(Character))]
        public FsmOwnerDefault gameObject;
        
        [Tooltip("Need or not?")]
        public FsmBool yesOrNo;
        [Tooltip("Event to send.")]
        public FsmEvent sendEvent;

        private Character character;
        private SkeletonAnimation charAniamtion;

        public override void Reset()
        {
            gameObject = null;
            yesOrNo = null;
            sendEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            character = go.GetComponent<Character>();

            DoCheckNeedMove();
        }

        public override void OnUpdate()
        {
            DoCheckNeedMove();
        }

        private void DoCheckNeedMove()
        {
            if (character != null)
            {
                // Example: yesOrNo true and MoveDirection None give true != true, which is false,
                // so nothing happens; once a direction is set, the test becomes false != true and
                // the event goes out.
                if ((character.MoveDirection == Character.Direction.None) != yesOrNo.Value)
                {
                    // While the Knockdown animation plays, a wanted move is held back; with
                    // yesOrNo false, the animation is not looked at.
                    if(!character.CharAnimation.animationName.Equals("Knockdown") || !yesOrNo.Value)
                    {
                        Fsm.Event(sendEvent);
                        Finish();
                    }
                }
            }
        }
    }
}
