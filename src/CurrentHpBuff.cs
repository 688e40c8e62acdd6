/*
 * Applies the summed buff value once per second of accumulated time: positive values heal the
 * unit, negative ones damage it by their magnitude, zero does nothing, and Reset restores nothing.
 */
using UnityEngine;

public class CurrentHpBuff : Buff {
    private float timeElapsed;
    private float value;

	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
		kv = GetComponent<Unit>();
	}
	
	void FixedUpdate () {
        timeElapsed += Time.deltaTime;
        
        if (timeElapsed >= 1) {
            // Resetting to zero drops any time past one second.
            timeElapsed = 0;
            
            if (value > 0) {
                kv.HealDamage(value);
            } else if (value < 0) {
                kv.DealDamage(Mathf.Abs(value));
            }
        }
	}

    protected override void Reset ()
    {
    }

    #region implemented abstract members of Buff

    protected override void UpdateValue (float value)
    {
        this.value = value;
    }

    #endregion
}
