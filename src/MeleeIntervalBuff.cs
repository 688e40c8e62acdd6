/*
 * Targets the unit's MeleeAttack, capturing its interval here because action is unset during base
 * Awake.
 */
using UnityEngine;

public class MeleeIntervalBuff : ActionIntervalBuff {

	// Use this for initialization
	protected override void Awake () {
        base.Awake();
	    
        action = kv.GetComponent<MeleeAttack>();
        originalInterval = action.interval;
	}
}
