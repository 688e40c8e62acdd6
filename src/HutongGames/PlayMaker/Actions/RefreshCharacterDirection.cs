/*
 * PlayMaker action that mirrors a character's transform horizontally every frame to match its
 * MoveDirection, and can do so once more on exit. OnEnter caches the Character and its
 * UnitTransform, and OnUpdate then rewrites localScale each frame. Facing depends on the owner.
 * For player units, Right uses the unscaled pose and Left is flipped. For every other owner it is
 * the reverse. None always resets to the unscaled pose.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Check if a character need move and send an event.")]
    public class RefreshCharacterDirection : FsmStateAction
    {

        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Reset on exit?")]
        public bool resetOnExit;

        
        private Character character;
        private Transform transform;
        private Transform colliderTransform;

        public override void Reset()
        {
            this.gameObject = null;
            this.resetOnExit = false;

            this.character = null;
            this.transform = null;
            this.colliderTransform = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.character = go.GetComponent<Character>();
            this.transform = this.character.UnitTransform;
            this.colliderTransform = this.transform.Find("Colliders");
        }

        public override void OnUpdate()
        {
            if (character != null && transform != null)
            {
                RefreshDirection();
            }
        }

        public void RefreshDirection()
        {
            switch (this.character.MoveDirection)
            {
                case Character.Direction.Left:
                    // Only the x scale flips; z stays 2 in every branch. For example, a player
                    // unit moving Left gets (-1,1,2).
                    if (this.character.UnitOwner != UnitOwner.Player)
                        this.transform.localScale = new Vector3(1, 1, 2);
                    else
                        this.transform.localScale = new Vector3(-1, 1, 2);
                    break;
                case Character.Direction.Right:
                    if (this.character.UnitOwner == UnitOwner.Player)
                        this.transform.localScale = new Vector3(1, 1, 2);
                    else
                        this.transform.localScale = new Vector3(-1, 1, 2);
                    break;
                case Character.Direction.None:
                    this.transform.localScale = new Vector3(1, 1, 2);
                    break;
            }

            transform.position = transform.position; // Useless code but clean 15px too far left sprite.
        }

        public override void OnExit()
        {
            // On exit, the current MoveDirection is applied once more; no earlier scale is
            // restored.
            if (this.resetOnExit && this.transform != null)
            {
                RefreshDirection();
            }
        }
    }
}
