/*
 * PlayMaker action that caches the owner's Unit on entering. idleGameObject and halfGameObject are
 * exposed as fields, and Reset clears only the owner reference and idleGameObject.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Update appearance.")]
    public class UpdateEnemyPortalAppearance : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Unit.")]
        public FsmOwnerDefault gameObject;

        public GameObject idleGameObject;
        public GameObject halfGameObject;

        // Cache
        private Unit unit;

        public override void Reset()
        {
            this.gameObject = null;
            this.idleGameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.unit = go.GetComponent<Unit>();
        }
    }
}
