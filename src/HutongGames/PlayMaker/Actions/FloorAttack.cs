/*
 * Places a boss on successive floors and counts down a loop over repeated entries of the same
 * state. The first entry, while startLoop is false, parks the boss's parent at resetPos. It can
 * also centre the boss on the summoned hero's floor and set loopCount to the floors above the
 * hero. Each exit lowers loopCount by one. Once it is zero, the next enter or exit clears
 * startLoop, resets the boss cooldown and sends sendIdleEvent. These counters are instance fields,
 * so they persist across entries.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Character)]
    [Tooltip(" on a Game Object.")]
    public class FloorAttack: FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character ")]
        public FsmOwnerDefault gameObject;
        [Tooltip("Event to loop.")]
        public FsmEvent sendEvent;
        [Tooltip("Event to Idle.")]
        public FsmEvent sendIdleEvent;

        private BossAction bossAction;
        private EnvManager envManager;
        private UnitManager unitManager;
        private Unit unit;
        public FsmBool LoopToUpperFloor;
        public FsmBool center;
        public int loopCount = 0;
        public bool startLoop = false;
        private Vector3 resetPos;
        public override void Reset()
        {
			// resetPos gets its value only here; Awake and the first OnEnter both move the parent
			// to it.
			resetPos = new Vector3(-3000.0f, 50.0f, -200.0f);
            
            gameObject = null;
        }

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;

			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

			// Parks the parent at resetPos when the FSM initialises, before any state runs.
			go.transform.parent.localPosition = resetPos;
		}

        public override void OnEnter()
        {
            GameObject core = GameObject.Find("GameCore");
            if(core != null)
            {
                envManager = core.GetComponent<EnvManager>();
                unitManager = core.GetComponent<UnitManager>();
            }
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            bossAction = go.GetComponent<BossAction>();

            if(unit == null)
            {
                unit = go.GetComponent<Unit>();
            }

            if(startLoop == false)
            {
                go.transform.parent.localPosition = resetPos;
                // Hero-based placement happens only when the boss chases the hero's floor and a
                // hero has been summoned; otherwise the boss stays at resetPos and loopCount keeps
                // its last value.
                if(bossAction.ChaseHeroFloor && unitManager.SummonedHero!=null)
                {
                    Vector3 posToUse = unitManager.SummonedHero.transform.parent.localPosition;
                    if(center.Value)
                    {

						go.transform.parent.localPosition = new Vector3(0.0f, posToUse.y, resetPos.z);
                    }

                    if(LoopToUpperFloor.Value)
                    {
                        // Example: with 5 floors and the hero's y mapping to floor 1, loopCount is
                        // 5 - 1 - 1 = 3.
                        loopCount = envManager.NumberOfFloor - 1 - envManager.GetFloorNumberFromPositionY(posToUse.y);
                    }
                }
                startLoop = true;
            }
            else
            {
                // The idle event is sent, but execution continues, so a centred boss is still
                // moved below using floor index NumberOfFloor - 1.
                if(loopCount <=0)
                {
                    startLoop = false;
                    bossAction.ResetCooldown();
                    Fsm.Event(sendIdleEvent);
                }
                if(center.Value)
                {
                    // The target floor index NumberOfFloor - 1 - loopCount climbs as loopCount
                    // drops: with 5 floors, loopCount 3 gives floor 1 and loopCount 0 gives floor
                    // 4. Only y is taken from it; x is 0 and z is resetPos.z.
                    Vector3 pos = envManager.GetPositionOnTargetFloor(go.transform.parent.localPosition, envManager.NumberOfFloor - 1 - loopCount);
					go.transform.parent.localPosition = new Vector3(0.0f, pos.y, resetPos.z);
                }
            }
        }

        public override void OnExit()
        {
            // Decrementing on exit means each pass through the state uses up one floor.
            if(loopCount>0)
            {
                loopCount--;
            }
            else
            {
                startLoop = false;
                bossAction.ResetCooldown();
                Fsm.Event(sendIdleEvent);
            }
        }
    }
}
