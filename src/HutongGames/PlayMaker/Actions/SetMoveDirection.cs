/*
 * PlayMaker action that, on entering, writes the configured direction into the owner Character's
 * MoveDirection and finishes at once. A missing object or Character is skipped without any
 * message. RefreshCharacterDirection reads that property to flip the character's scale.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip(" on a Game Object.")]
    public class SetMoveDirection : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        public FsmOwnerDefault characterObject;

        [RequiredField]
        public Character.Direction moveDirection;

        public override void Reset()
        {
            this.characterObject = null;
            this.moveDirection = Character.Direction.None;
        }

        public override void OnEnter()
        {
            DoSetMoveDirection();
            // The action finishes in the same frame, so the state can move on immediately.
            Finish();
        }

        private void DoSetMoveDirection()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(characterObject);
            if (go != null)
            {
                Character character = go.GetComponent<Character>();
                if (character != null)
                {
                    character.MoveDirection = moveDirection;
                }
            }
        }
    }
}
