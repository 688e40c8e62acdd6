/*
 * PlayMaker action that, on entering, spawns a copy of the effect prefab at the owner Unit's
 * UnitTransform position plus the configured offset, at z -100 like ammo hit effects. It never
 * calls Finish, and the spawned instance is not kept.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Update appearance.")]
    public class ShowEffect : FsmStateAction
    {

        [RequiredField]
        [Tooltip("Unit.")]
        public FsmOwnerDefault gameObject;

        public GameObject effect;

        public Vector2 position;

        // Cache
        private Unit unit;

        public override void Reset()
        {
            this.gameObject = null;
            this.position = Vector2.zero;
            // Cache
            this.unit = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            this.unit = go.GetComponent<Unit>();
            DoShowEffect();
        }

        private void DoShowEffect() {
            // A unit at (2,1) with position (0,0.5) spawns the effect at (2,1.5,-100).
            Vector3 effectPosition = new Vector3(unit.UnitTransform.position.x + position.x, unit.UnitTransform.position.y + position.y, -100f);
            GameObject.Instantiate(effect,effectPosition,Quaternion.identity);
        }
    }
}
