/*
 * Raises max HP by the summed buff value over the value captured at Awake, restores it on Reset,
 * and in both cases lowers current HP to the new maximum.
 */
using UnityEngine;

public class MaxHpBuff : Buff {
    private float originalMaxHp;
    
	// Use this for initialization
	protected override void Awake () {
	    base.Awake();
	    
	    originalMaxHp = kv.MaxHp;
	}
	
	protected override void Reset () {
	    kv.MaxHp = originalMaxHp;
	    if (kv.Hp > kv.MaxHp) {
	        kv.Hp = kv.MaxHp;
	    }
	}
	
	protected override void UpdateValue (float value)
    {
        kv.MaxHp = originalMaxHp + value;
        if (kv.Hp > kv.MaxHp) {
	        kv.Hp = kv.MaxHp;
	    }
    }
}
