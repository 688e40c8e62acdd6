/*
 * Offsets a PlayerAction's interval by the summed buff value from the interval captured at Awake
 * and restores it on Reset; every step is skipped while action is null.
 */
using UnityEngine;

public class ActionIntervalBuff : Buff {
    protected float originalInterval;
    protected PlayerAction action;
    
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
		// Subclasses that assign action only after calling this capture the interval themselves.
		if (action != null) {
		    originalInterval = action.interval;
		}
	}
	
	protected override void Reset () {
	    if (action != null) {
	        action.interval = originalInterval;
	    }
	}
    
    protected override void UpdateValue (float value)
    {
        if (action != null) {
            action.interval = originalInterval + value;
        }
    }
}
