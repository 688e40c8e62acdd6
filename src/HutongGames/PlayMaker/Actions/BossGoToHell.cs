/*
 * Moves a unit's parent transform to a chosen floor position, then calls GoToHell on its Unit with
 * deadDuration, once, when the state is entered. With dieInHeroFloor set, the parent goes to x 0
 * at the summoned hero's parent's local y. Otherwise, unless useLastStand is set, it goes to x 0,
 * y 0. The z value is kept in every case.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip("Just go to hell.")]
    public class BossGoToHell: FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
        [Tooltip("Character going to hell.")]
        public FsmOwnerDefault gameObject;

		[RequiredField]
		[CheckForComponent(typeof(FsmBool))]
		[Tooltip("die in hero floor?")]
		public FsmBool dieInHeroFloor;

		[RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("use last stant Position?")]
        public FsmBool useLastStand;

		[Tooltip("DestoryAnimation?")]
		public FsmFloat deadDuration;

        private UnitManager unitManager;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            Unit character = go.GetComponent<Unit>();
            if (dieInHeroFloor.Value)
            {
                // The UnitManager is looked up on GameCore each time this branch runs; if GameCore
                // is not found, the field keeps whatever it held before.
                GameObject core = GameObject.Find("GameCore");
                if (core != null)
                {
                    unitManager = core.GetComponent<UnitManager>();
                }

                Vector3 heroPos = unitManager.SummonedHero.transform.parent.localPosition;
                go.transform.parent.localPosition = new Vector3(0, heroPos.y, go.transform.parent.localPosition.z);
            }
            else if(!useLastStand.Value)
            {
                character.transform.parent.localPosition = new Vector3(0, 0, character.transform.parent.localPosition.z);
            }
            // Runs after any repositioning, so the unit starts dying at its new place; when
            // useLastStand is set and dieInHeroFloor is off, its position is left untouched.
            character.GoToHell(deadDuration.Value);
        }

    }
}
