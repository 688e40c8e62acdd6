/*
 * PlayMaker action that checks a Unit's HP every frame and switches its SkeletonAnimation between
 * a looping idle clip and a looping low-HP idle clip. Below 30% of MaxHp the low-HP clip is
 * chosen; otherwise the normal one is. A clip is only set when animationName differs, so the
 * running animation is not restarted every frame. OnEnter caches both components from the owner
 * object.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Update appearance.")]
    public class UpdateAppearance : FsmStateAction
    {
        private const string IDLE_ANIMATION_NAME = "Idle";
        private const string HALF_ANIMATION_NAME = "Idle_LowHP";

        [RequiredField]
        [Tooltip("Unit.")]
        public FsmOwnerDefault gameObject;

        // Cache
        private Unit unit;
        private SkeletonAnimation animation;

        public override void Reset()
        {
            this.gameObject = null;
            // Cache
            this.unit = null;
            this.animation = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.unit = go.GetComponent<Unit>();
            this.animation = go.GetComponent<SkeletonAnimation>();
        }

        public override void OnUpdate()
        {
            // With MaxHp 200 the threshold is 60: HP 59 switches to the low-HP clip, and 60
            // switches back to idle.
            if (unit.Hp < unit.MaxHp * 0.3)
            {
                if (animation.animationName != HALF_ANIMATION_NAME)
                {
                    PlayAnimation(HALF_ANIMATION_NAME, true);
                }
            }
            else if (animation.animationName != IDLE_ANIMATION_NAME)
            {
                PlayAnimation(IDLE_ANIMATION_NAME, true);
            }
        }

        private void PlayAnimation(string animationName, bool loop)
        {
            try
            {
                this.animation.animationName = animationName;
                this.animation.useAnimationName = true;
                this.animation.loop = loop;
                this.animation.state.SetAnimation(this.animation.animationName, this.animation.loop);
            }
            catch (System.Exception e)
            {
                // The warning is prefixed with the name of the owner object's parent.
                Debug.LogWarning(gameObject.GameObject.Value.transform.parent.name + ":" + e.Message);
            }
        }
    }
}
