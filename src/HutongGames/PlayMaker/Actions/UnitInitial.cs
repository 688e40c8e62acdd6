/*
 * PlayMaker action that hides the child named "Shadow" under the root object while its state is
 * active and shows it again on exit. The shadow is looked up on enter and cached for OnExit. When
 * no such child exists, both steps do nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Set unit 初始化.
    /// </summary>
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip(" on a Game Object.")]
    public class UnitInitial : FsmStateAction
    {

        [RequiredField]
        [Tooltip("Character root transform.")]
        public FsmOwnerDefault rootObject;

        // Cache
        private UISprite shadow;
        private GameObject shadowObj;

        public override void Reset()
        {
           this.rootObject = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(this.rootObject);

            var shadowTransform = go.transform.Find("Shadow");
            // Null when there is no such child, so OnExit skips restoring it as well.
            this.shadowObj = shadowTransform != null ? shadowTransform.gameObject : null;
            if (this.shadowObj != null)
            {
                this.shadowObj.SetActive(false);    // 開始迴圈時，先隱藏影子
            }
        }

        public override void OnExit()
        {
            // 恢復影子
            if (this.shadowObj != null)
            {
                this.shadowObj.SetActive(true);
            }
        }
    }
}
