/*
 * PlayMaker action that, on entering, moves the parent of a unit's object vertically. With
 * toHeroFloor, it takes the main camera's y. Otherwise it goes to y 0, unless useLastStand is set,
 * in which case the position is kept. Both moves set local x to 0 and keep local z. The action
 * never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip("Just go to hell.")]
    public class SetUnitToFloorPosition : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
        [Tooltip("Character ")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("to hero floor?")]
        public FsmBool toHeroFloor;

        [RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("use last stant Position?")]
        public FsmBool useLastStand;

        public override void Reset()
        {
            this.gameObject = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            Unit unit = go.GetComponent<Unit>();
            if (toHeroFloor.Value)
            {
                GameObject gameCore = GameObject.Find("GameCore");
                if (gameCore != null)
                {
                }

                var heroPoint = Camera.main.transform.position;
                // The camera's world y is written as the parent's local y. A camera at y 3 gives a
                // parent local position of (0, 3, z).
                go.transform.parent.localPosition = new Vector3(0, heroPoint.y, go.transform.parent.localPosition.z);
            }
            else
            {
                if (!useLastStand.Value)
                {
                    unit.transform.parent.localPosition = new Vector3(0, 0, unit.transform.parent.localPosition.z);
                }
            }
        }
    }
}
