/*
 * Adds the summed buff value to a PlayerAction's critical rate, on top of the rate captured at
 * Awake, and restores that rate on Reset; every step does nothing while action is null.
 */
using UnityEngine;

public class ActionCriticalRateBuff : Buff {
    protected float originalCriticalRate;
    protected PlayerAction action;
    
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
		// Subclasses assign action before calling this, so the base rate is captured here.
		if (action != null) {
		    originalCriticalRate = action.CriticalRate;
		}
	}
	
	protected override void Reset () {
	    if (action != null) {
	        action.CriticalRate = originalCriticalRate;
	    }
	}
    
    protected override void UpdateValue (float value)
    {
        if (action != null) {
            action.CriticalRate = originalCriticalRate + value;
        }
    }
}
