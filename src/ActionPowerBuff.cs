/*
 * Adds the summed buff value to a PlayerAction's power over the power captured at Awake and
 * restores it on Reset; every step does nothing while action is null.
 */
using UnityEngine;

public class ActionPowerBuff : Buff {
    protected float originalPower;
    protected PlayerAction action;
    
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
		if (action != null) {
	        originalPower = action.Power;
		}
	}
	
	protected override void Reset () {
	    if (action != null) {
	        action.Power = originalPower;
	    }
	}
    
    protected override void UpdateValue (float value)
    {
        if (action != null) {
            action.Power = originalPower + value;
        }
    }
}
